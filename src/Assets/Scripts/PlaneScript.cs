/*
 * Runs a plane that crosses the sky from one side to the other. It animates its sprite, fades its
 * engine sound in and out with stereo panning, and drops a bomb, a stream of dynamite or one decoy
 * through gamePlayScript. ResetPlane picks side, height, speed and drop type from the game level.
 * Update drives the pass and, once the plane is beyond |x| 9, waits a random delay before calling
 * ResetPlane again.
 */
using UnityEngine;

public class PlaneScript : MonoBehaviour {

    /// <summary>
    /// Each pass has one kind of drop; none flies over without dropping.
    /// </summary>
    private enum DropType
    {
        bomb = 0,
        dynamite = 1,
        decoy = 2,
        none = 3
    }

    private gamePlayScript gpcScript;
    /// <summary>
    /// +1 flies right, -1 flies left.
    /// </summary>
    private float dir;
    private float speed = 5.0f;
    private bool killPlaneAudio;
    private float volume;
    /// <summary>
    /// Seconds left before the next pass; it is counted down only while not alive.
    /// </summary>
    private float planeDelay;
    private bool alive;
    private bool bombDropped;
    private float dropPosition;
    private int dynamiteDrops;
    /// <summary>
    /// distTracker is the absolute x travel inside -6.7 to 6.7 since the last dynamite drop or
    /// reset. distBetweenDrops is the spacing it must exceed.
    /// </summary>
    public float distBetweenDrops;
    public float distTracker;
    private float decoyDropDist;
    private bool droppedDecoy;

    private float delayMin;
    private float delayMax;

    private Vector2 curPos;
    private Vector2 oldPos;

    public SpriteRenderer sr;
    public Sprite[] planeSprites;
    private float frameTimer;
    private int curFrame;
    private float frameDelay = 0.0125f;

    private DropType dType;

	void Awake()
    {
        gpcScript = FindObjectOfType<gamePlayScript>();
        // Audio starts silent and is faded in by Update.
        GetComponent<AudioSource>().volume = 0;        
	}

    void Start()
    {
        ResetPlane();
        alive = true;
    }

	public void ResetPlane()
    {
        // Velocity is cleared here because the force in FixedUpdate keeps adding speed during a
        // pass.
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        int tmp = (int)helpers.RandomBetween(-100, 100);
        if (tmp < 0) { dir = -1; }
        else { dir = 1; }

        // Starts on the side opposite its heading, at x -7.8 when flying right or 7.8 when flying
        // left, at a height from 2.7 to 3.45.
        transform.position = new Vector3(7.80f * dir * -1, helpers.RandomBetween(2.7f, 3.45f),0);

        if (dir == 1)
        {
            transform.eulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            // A plane flying left is turned 180 degrees about y, which mirrors the sprite.
            transform.eulerAngles = new Vector3(0, 180, 0);
        }

        speed = helpers.RandomBetween(3.5f, 5.0f);

        GetComponent<AudioSource>().volume = 0;
        killPlaneAudio = false;
        dropPosition = helpers.RandomBetween(-4.5f, 4.5f);
        bombDropped = false;

        tmp = (int)helpers.RandomBetween(0, 100);
        dType = DropType.none;
        // Higher levels add decoys from level 4 and bombs from level 8, and shorten the pause
        // between passes; from level 12 every pass drops something.
        if (gpcScript.GetGameLevel() < 4)
        {
            if (tmp < 55)
            {
                dType = DropType.dynamite;
            }
            else
            {
                dType = DropType.none;
            }

            delayMin = 9;
            delayMax = 13;
        }
        else if (gpcScript.GetGameLevel() < 8)
        {
            if (tmp < 40)
            {
                dType = DropType.dynamite;
            }
            else if (tmp < 80)
            {
              dType = DropType.decoy;
            }
            else
            {
                dType = DropType.none;
            }

            delayMin = 7;
            delayMax = 11;
        }
        else if (gpcScript.GetGameLevel() < 12)
        {
            if (tmp < 30)
            {
                dType = DropType.dynamite;
            }
            else if (tmp < 60)
            {
                dType = DropType.decoy;
            }
            else if (tmp < 90)
            {
                dType = DropType.bomb;
            }
            else
            {
                dType = DropType.none;
            }

            delayMin = 5;
            delayMax = 9;
        }
        else
        {
            if (tmp < 33)
            {
                dType = DropType.dynamite;
            }
            else if (tmp < 66)
            {
                dType = DropType.decoy;
            }
            else
            {
                dType = DropType.bomb;
            }

            delayMin = 4;
            delayMax = 6;
        }

        dynamiteDrops = (int)helpers.RandomBetween(5, 11);

        // 13.4 matches the -6.7 to 6.7 span where travel is tracked, so drops spread across the
        // screen. For example, 8 drops give a spacing of 1.675 units.
        distBetweenDrops = 13.4f / dynamiteDrops;
        distTracker = 0.0f;

        // The decoy drops once, after 2 to 10 units of tracked travel.
        decoyDropDist = helpers.RandomBetween(2.0f, 10.0f);
        droppedDecoy = false;


        alive = true;
	}

    void FixedUpdate()
    {
        if (alive)
        {
            // A constant force rather than a set velocity, so the plane speeds up over the pass.
            GetComponent<Rigidbody2D>().AddForce(new Vector2(speed * dir, 0));
        }
    }

	// Update is called once per frame
	void Update ()
    {
        // The last two frame positions, used for the travel measure.
        oldPos = curPos;
        curPos = transform.position;

        if (alive)
        {
            frameTimer += Time.deltaTime;
            // Frames 0 to 4 cycle every 0.0125 s, so planeSprites needs at least five entries.
            if (frameTimer > frameDelay)
            {
                frameTimer = 0;
                curFrame++;
                if (curFrame > 4) { curFrame = 0; }
                sr.sprite = planeSprites[curFrame];
            }

            if (transform.position.x > -6.7f)
            {
                if (transform.position.x < 6.7f)
                {
                    // The step is made absolute, so travel counts the same in either direction.
                    float d = curPos.x - oldPos.x;
                    if (d < 0) { d *= -1; }
                    distTracker += d;
                }
            }


            // When effects are muted, the volume is left untouched here.
            if (!gpcScript.gameSettingsObject.fxMuted)
            {
                volume = GetComponent<AudioSource>().volume;
                if (!killPlaneAudio)
                {
                    if (volume < 1.0f)
                    {
                        volume += Time.deltaTime;
                        if (volume > 1.0f) { volume = 1.0f; }
                        GetComponent<AudioSource>().volume = volume;
                    }
                }
            }

            // Pan comes from the normalized position. At (6, 3) the x part is 6 / sqrt(45), about
            // 0.89, well right of center.
            float panning = transform.position.normalized.x;
            GetComponent<AudioSource>().panStereo = panning;




            // The fade starts past |x| 8 and the pass ends past 9, leaving one unit of fade.
            if (transform.position.x > 8 || transform.position.x < -8)
            {
                killPlaneAudio = true;
            }

            if (killPlaneAudio)
            {
                volume -= Time.deltaTime;
                if (volume < 0) { volume = 0; }
                if (!gpcScript.gameSettingsObject.fxMuted)
                {
                    GetComponent<AudioSource>().volume = volume;
                }
            }

            if (transform.position.x > 9 || transform.position.x < -9)
            {
                planeDelay = helpers.RandomBetween(delayMin, delayMax);
                alive = false;
            }

            if (dType == DropType.bomb && bombDropped == false)
            {
                // The bomb falls once, when the plane crosses dropPosition in its direction of
                // travel.
                if (dir == 1.0f && transform.position.x > dropPosition)
                {
                    gpcScript.DropPlaneBomb(transform.position);
                    bombDropped = true;
                }
                else if (dir == -1.0f && transform.position.x < dropPosition)
                {
                    gpcScript.DropPlaneBomb(transform.position);
                    bombDropped = true;
                }
            }

            if (dType == DropType.dynamite)
            {
                if (distTracker > distBetweenDrops)
                {
                    // The tracker resets to 0 at each drop, so travel beyond the spacing is not
                    // carried over.
                    distTracker = 0;
                    gpcScript.DropPlaneDynamite(transform.position);
                }
            }

            if (dType == DropType.decoy)
            {
                if (!droppedDecoy)
                {
                    // The decoy drops only once per pass.
                    if (distTracker > decoyDropDist)
                    {
                        droppedDecoy = true;
                        gpcScript.DropPlaneDecoy(transform.position);
                        Debug.LogError("Dropped decoy!!");
                    }
                }
            }
        }
        else
        {
            // While parked, any remaining volume fades to zero.
            if (GetComponent<AudioSource>().volume > 0.0f)
            {
                volume -= Time.deltaTime;
                if (volume < 0) { volume = 0; }
                GetComponent<AudioSource>().volume = volume;
            }
            if (planeDelay > 0)
            {
                // When the delay runs out, the plane resets and starts a new pass.
                planeDelay -= Time.deltaTime;
                if (planeDelay <= 0)
                {
                    planeDelay = 0;
                    ResetPlane();
                }
            }
        }
    }
}
