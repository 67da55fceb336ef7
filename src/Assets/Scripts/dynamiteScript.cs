/*
 * Drives a pooled stick of dynamite. Drop places it and sets the reset state, Update runs the
 * state machine, and FixedUpdate grows and spins the stick while falling. Reset draws a random
 * gravity, spin and target height, so each stick stops at a different y and explodes there.
 * Setting the public ate flag instead sends the stick to endOfLife hidden and silent. Clearing
 * isAlive at endOfLife frees it for the next Drop.
 */
using UnityEngine;

public class dynamiteScript : MonoBehaviour
{
    private enum DynamiteState
    {
        reset,
        falling,
        exploding,
        endOfLife
    }
    // Dynamite animation vars
    public gamePlayScript gpcScript;
    DynamiteState curState;
    float rotateSpeed;
    int rotateDir;
    bool isAlive;
    /// <summary>
    /// scale grows from 0.2 toward 1 while falling; yDest is the height at which the stick stops
    /// and explodes.
    /// </summary>
    float scale, yDest;
    Vector3 pos;
    public AudioClip[] fallingSounds;
    public AudioClip explodeSound;
    AudioSource explodeAudio;
    AudioSource fallingAudio;
    public GameObject explodeSystem;
    public GameObject sparkSystem;
    /// <summary>
    /// Set by other code when eaten and checked at the top of every Update, before the state
    /// switch.
    /// </summary>
    public bool ate;
    float gravity = 1f;
    Vector3 idlePos = new Vector3(-15f, 12f, 4.35f);
    // Use this for initialization

    void Awake()
    {
        gpcScript = FindObjectOfType<gamePlayScript>();
    }

    void Start()
    {
        explodeSystem.gameObject.SetActive(false);
        // Needs at least two AudioSource components: index 0 plays the falling clip and index 1
        // the explosion.
        AudioSource[] audioSources = GetComponents<AudioSource>();
        fallingAudio = audioSources[0];
        explodeAudio = audioSources[1];

        rotateSpeed = helpers.RandomBetween(3.5f, 6.5f);
        int rnd = (int)helpers.RandomBetween(0, 100);
        rotateDir = 1;
        if (rnd > 50)
        {
            rotateDir = -1;
        }

        transform.position = idlePos;
        isAlive = false;

        

    }

    public bool IsInUse()
    {
        if (isAlive)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only positions and flags the stick; the reset work happens on the next Update, with z forced
    /// to 1.35.
    /// </summary>
    public void Drop(Vector3 pos)
    {
        pos.z = 1.35f;
        transform.position = pos;
        curState = DynamiteState.reset;
        isAlive = true;
    }

    

    void FixedUpdate()
    {
        if (isAlive)
        {
            switch (curState)
            {
                case DynamiteState.falling:
                    scale += (Time.deltaTime / 2);
                    scale = Mathf.Clamp(scale, 0f, 1f);
                    transform.localScale = new Vector3(scale, scale, scale);
                    Vector3 rot = transform.eulerAngles;
                    // Rotation is added per physics step, in degrees, not scaled by time.
                    rot.z += (rotateSpeed * rotateDir);
                    transform.eulerAngles = rot;
                    break;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isAlive)
        {
            // Being eaten overrides any state: the stick is hidden, sparks and the falling sound
            // stop, and the switch below runs endOfLife in the same frame.
            if (ate)
            {
                Debug.LogError("Shark got it");
                curState = DynamiteState.endOfLife;
                sparkSystem.gameObject.SetActive(false);
                gameObject.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0f);
                fallingAudio.Stop();
            }
            switch (curState)
            {
                case DynamiteState.reset:
                    GetComponent<Collider2D>().enabled = true;
                    // Clears an ate flag left from the previous life.
                    ate = false;
                    GetComponent<Rigidbody2D>().gravityScale = helpers.RandomBetween(0.65f, 0.9f);
                    gameObject.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
                    rotateSpeed = helpers.RandomBetween(5.5f, 8.5f);
                    int rnd = (int)helpers.RandomBetween(0, 100);
                    rotateDir = 1;
                    if (rnd > 50)
                    {
                        rotateDir = -1;
                    }
                    scale = 0.2f;
                    transform.localScale = new Vector3(scale, scale, scale);
                    yDest = helpers.RandomBetween(-1.15f, -2.8f);
                    if (!gpcScript.gameSettingsObject.fxMuted)
                    {
                        fallingAudio.clip = fallingSounds[(int)helpers.RandomBetween(0, 2)];
                        fallingAudio.Play();
                    }
                    explodeSystem.GetComponent<ParticleSystem>().time = 0;
                    explodeSystem.gameObject.SetActive(false);
                    sparkSystem.gameObject.SetActive(true);

                    curState = DynamiteState.falling;
                    break;

                case DynamiteState.falling:
                    // Physics pulls the stick down until it passes yDest. It is then pinned there
                    // and stopped, and the explosion sound is panned by its x.
                    if (transform.position.y < yDest)
                    {
                        Vector3 curPos = transform.position;
                        GetComponent<Rigidbody2D>().gravityScale = 0f;
                        curPos.y = yDest;
                        transform.position = curPos;
                        GetComponent<Rigidbody2D>().velocity = Vector2.zero;

                        fallingAudio.Stop();
                        if (!gpcScript.gameSettingsObject.fxMuted)
                        {
                            // panStereo is limited to -1 to 1, so any x beyond ±1 pans fully to
                            // one side.
                            explodeAudio.panStereo = transform.position.x;
                            explodeAudio.Play();
                        }
                        
                        curState = DynamiteState.exploding;
                    }

                    break;

                // Exploding lasts one frame: it swaps the sparks for the explosion particles and
                // hides the sprite.
                case DynamiteState.exploding:
                    sparkSystem.gameObject.SetActive(false);
                    explodeSystem.gameObject.SetActive(true);
                    gameObject.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0f);
                    
                    curState = DynamiteState.endOfLife;
                    break;

                case DynamiteState.endOfLife:
                    GetComponent<Collider2D>().enabled = false;
                    isAlive = false;
                    ate = false;
                    break;
            }
        }
    }
}
