/*
 * Destroys its own game object one second after it starts, using a coroutine that waits and then
 * calls Destroy.
 */
using System.Collections;
using UnityEngine;

public class BlinkDestroyer : MonoBehaviour
{
    void Start()
    {
        destroy(1.0f);
    }

    private void destroy(float time)
    {
        StartCoroutine(destroyCoroutine(time));
    }

    private IEnumerator destroyCoroutine(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }
}
