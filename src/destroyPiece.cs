/*
 * Flings a debris piece with a random impulse and spin, and destroys it once it is more than 300
 * units below the player. If no player was found at start, the camera is used in place of the
 * player.
 */
using UnityEngine;

public class destroyPiece : MonoBehaviour {
	public int forcePower = 12000;
	// Use this for initialization

	private GameObject player;

	private float verticalForce;
	private float horizontalForce;
	private float rotatingSpeed;
	public int maxRotatingSpeed = 100;
	private float deleteWhenPlayerFurtherThan = 300f;

	private Camera cam;
	void Start () {
		player = GameObject.FindGameObjectWithTag ("player");
		// The camera is looked up only when no player exists, and then it serves as the distance
		// reference.
		if (player == null) {
			cam = FindObjectOfType<Camera>();
		}
		verticalForce = Random.Range (-1f, 1f);
		horizontalForce = Random.Range (-1f, 1f);
		rotatingSpeed = Random.Range (-maxRotatingSpeed, maxRotatingSpeed);
		if (GetComponent<Rigidbody2D> () != null) {
			// Each axis gets a factor in [-1, 1] times forcePower, so with the default one impulse
			// component can reach 12000.
			GetComponent<Rigidbody2D> ().AddForce (new Vector2 (horizontalForce*forcePower, verticalForce*forcePower), ForceMode2D.Impulse);
		}
	}

	// Update is called once per frame
	void Update () {
		// Spin is in degrees per scaled second around the world z axis.
		transform.Rotate (Vector3.forward * Time.deltaTime * rotatingSpeed, Space.World);
		if (player != null) {
			if (player.transform.position.y - transform.position.y > deleteWhenPlayerFurtherThan) {
				Destroy (gameObject);
			}
		} else if(cam != null){
			if (cam.transform.position.y - transform.position.y > deleteWhenPlayerFurtherThan) {
				Destroy (gameObject);
			}
		}
	}
}
