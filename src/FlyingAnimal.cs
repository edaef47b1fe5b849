/*
 * Controls an ambient flying creature that stays put until the player comes near, then flies off
 * sideways and mostly upward, destroying itself once it is far from where it started. Start sets
 * its parent, its facing side, a random size and its spawn point, and Update then either checks
 * how near the player is or moves it.
 */
using UnityEngine;

public class FlyingAnimal : MonoBehaviour
{
    private GameObject player;
    private Vector3 initialPosition;
    private int side = 1;
    private bool isMoving;
    private int deleteWhenPlayerFurtherThan = 400;
    private int startWhenPlayerIsCloserThan = 70;
    private float speedX = 100;
    private float speedY = 200;
    public float minScale = 0.3f;
    public float maxScale = 0.8f;
    public float upP = 0.2f;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("player");
        transform.SetParent(GameObject.FindGameObjectWithTag("foreground").transform);
        // A positive average X gives +1 (right), otherwise -1 (left), and the same sign mirrors
        // the sprite through the X scale below.
        side = FindObjectOfType<SpawnTileManager>().getAverageX() > 0 ? 1 : -1;
        float scale = Random.Range(minScale, maxScale);
        transform.localScale = new Vector2(side * scale, 1 * scale) ;
        initialPosition = transform.position;

    }

    // Update is called once per frame
    void Update()
    {

        if (isMoving)
        {
            transform.position += (Vector3.right * side)  * Time.deltaTime * speedX; //si muove lateralmente
            
            // A fresh roll each frame picks the vertical step: with upP 0.2, values above 0.2
            // (about 80% of frames) climb at full speedY and the rest drop at 80% of it, so the
            // net drift is upward.
            float random = Random.value;
            if (random > upP)
            {
                transform.position += Vector3.up * Time.deltaTime * speedY; //sale in verticale

            }
            else if (random > 0)
            {
                transform.position += Vector3.down * Time.deltaTime * speedY * 0.8f; //scende in verticale sporadicamente

            }

            // Both conditions must hold before removal: at least 400 units sideways from the spawn
            // point and at least 400 above it.
            if (transform.position.x >= initialPosition.x + deleteWhenPlayerFurtherThan || transform.position.x <= initialPosition.x - deleteWhenPlayerFurtherThan)
                if (transform.position.y >= initialPosition.y + deleteWhenPlayerFurtherThan)
                {
                    DestroyObject(this.gameObject);
                }
        }
        else
        {
            // Both axes must be within 70, so the trigger area is a square. Once isMoving is set
            // this branch is not entered again, so each animal adds one to the scared counter at
            // most once.
            if (player != null)
                if(Mathf.Abs(transform.position.y - player.transform.position.y) < startWhenPlayerIsCloserThan)
                    if (Mathf.Abs(transform.position.x - player.transform.position.x) < startWhenPlayerIsCloserThan)
                {
                        isMoving = true;
                        FindObjectOfType<PreferenceManager>().increaseTotalFlyingAnimalsScared(1);

                }
        }

    }
}
