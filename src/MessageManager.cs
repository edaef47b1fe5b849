/*
 * Picks a random start-message sprite; integer Random.Range excludes Length, keeping the index in
 * bounds.
 */
using UnityEngine;

public class MessageManager : MonoBehaviour
{
    public Sprite[] startMessages;

    public Sprite getMessage()
    {
        return startMessages[Random.Range(0, startMessages.Length)];
    }

}
