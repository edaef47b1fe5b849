/*
 * Returns a random sprite from flowerSprites.
 */
using UnityEngine;

public class FlowerManager : MonoBehaviour {
	public Sprite[] flowerSprites;


	public Sprite getFlowerSprite(){
		return flowerSprites[Random.Range(0,flowerSprites.Length)];
	}
}
