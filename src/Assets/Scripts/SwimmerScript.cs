/*
 * Swimmer that heads for an island near (0, -1). Each physics step turns it to face the origin and
 * pushes it toward the island. Each frame it checks whether it is close enough to land, shrinks
 * slightly and steps through a six-frame swim animation. Landing reports its headColor to
 * gamePlayScript and deactivates the swimmer. KillSwimmer instead requests a blood splatter and
 * deactivates it.
 */
using UnityEngine;

public class SwimmerScript : MonoBehaviour
{
    gamePlayScript gpcScript;
    SpriteRenderer swimmerBodySR;
    public Sprite[] swimmerBodies;

    float frameDelay;
    float frameTimer;
    int curFrame;
    public float dist;

    public bool SwimmerAlive;

    float dest;
    public float scale;
    public float origScale;
    public float mod;

    public int headColor;

    void Start()
    {
        gpcScript = FindObjectOfType<gamePlayScript>();
        // The first child holds the animated body sprite.
        swimmerBodySR = transform.GetChild(0).GetComponent<SpriteRenderer>();

        frameDelay = 0.125f;

        SwimmerAlive = true;
        origScale = 1;
    }

    void FixedUpdate()
    {

        if (SwimmerAlive)
        {
        
            // Atan2 of the negated position gives the angle toward the origin; subtracting 90
            // degrees turns the sprite's up axis to face it.
            transform.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(-transform.position.y, -transform.position.x) * Mathf.Rad2Deg - 90);


            Vector2 toIsland = (new Vector3(0, -0.95f, 0) - transform.position).normalized;
            // A constant-size force of 8 pulls it toward a point just above (0, -1).
            this.GetComponent<Rigidbody2D>().AddForce(toIsland * 8);

        }

    }

    void Update()
    {

       
        if (SwimmerAlive)
        {

            dist = Vector2.Distance(transform.position, new Vector2(0, -1));

            // Landing is counted once, because SwimmerAlive is cleared and the object is hidden
            // right away.
            if (dist < 0.265f && SwimmerAlive)
            {
                gpcScript.AddSwimmerToIsland(headColor);
                SwimmerAlive = false;
                gameObject.SetActive(false);


            }

            dest = -1;

 
            float curScale = transform.localScale.x;
            float baseScale = 0.5f;
            
            // Example: at scale 1, mod is 0.5 and the scale drops by 0.001; at scale 0.6 it drops
            // by about 0.00167. The clamp then holds it at 0.6.
            mod = baseScale / curScale;
            
            curScale -= mod / 500;

            curScale = Mathf.Clamp(curScale, 0.6f, 1.0f);
            transform.localScale = new Vector3(curScale, curScale, curScale);

            frameTimer += Time.deltaTime;
            // Frames 0 to 5 advance every 0.125 s, so swimmerBodies needs at least six sprites.
            if (frameTimer > frameDelay)
            {
                frameTimer = 0;
                curFrame++;
                if (curFrame > 5) curFrame = 0;


                swimmerBodySR.sprite = swimmerBodies[curFrame];
                swimmerBodySR.color = new Color(1, 1, 1, 1);
            }
            
        }
    }

    /// <summary>
    /// Piranha death shows blood and hides the swimmer without adding it to the island count.
    /// </summary>
    public void KillSwimmer()
    {
        SwimmerAlive = false;
        gpcScript.BloodSplatterByPiranha(transform.position);
        gameObject.SetActive(false);
    }
}
