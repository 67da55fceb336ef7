/*
 * Drives a pooled floating decoy. DropDecoy places it and sets the reset state. Update then runs
 * the state machine, while FixedUpdate grows the sprite during the fall and pushes it with a
 * random force once the pop has started. The decoy splashes, settles at y -2.25 and bobs there
 * with hearts showing. It pops after a level-dependent delay, on reaching a cap on floating time,
 * or when NeedlePopDecoy is called; shark hits lengthen the delay. The endOfLife state clears
 * isAlive so the decoy can be dropped again.
 */
using UnityEngine;
using System.Collections;

public class decoyScript : MonoBehaviour
{
    private enum DecoyState
    {
        reset,
        falling,
        floating,
        popping,
        endOfLife
    }
    /// <summary>
    /// Cap in seconds on floating time before a forced pop; maxFloatingTime is reset to this value
    /// on each drop and reset.
    /// </summary>
    const float maxFloatConst = 7.5f;
    public Sprite fallingDecoy;
    public Sprite floatingDecoy;
    public GameObject splashSystem;
    public GameObject heartSystem;
    public GameObject popSystem1, popSystem2;
    public float maxFloatingTime, maxFloatTimer;
    public GameObject secondaryCollider;
    DecoyState curState;
    float scale;
    Vector3 pos;
    bool splashPlayed = false;
    /// <summary>
    /// floatCounter is the bob phase that flips floatDir at ±0.15, and floatTimer counts time
    /// afloat toward floatingDelay.
    /// </summary>
    float floatCounter, floatTimer;
    /// <summary>
    /// Seconds afloat before the pop. It is set from GetDownTime in reset and raised by one on each
    /// SharkHit before the pop.
    /// </summary>
    float floatingDelay;
    bool isAlive = false;
    public AudioClip splashSound;
    public AudioClip decoyPop;
    bool popPlayed = false;
    SpriteRenderer sr;
    private gamePlayScript gpcScript;
    /// <summary>
    /// The force is applied each physics step only once popPlayed is set.
    /// </summary>
    float leftForce = 0, upForce = 0;
    int floatDir = 1;
    float gravity = 1f;
    /// <summary>
    /// Off-screen spot used at Start; a popped decoy is not moved back here.
    /// </summary>
    Vector3 idlePos = new Vector3(-15f, 12f, 4.35f);
    // Use this for initialization
    void Start()
    {
        gpcScript = FindObjectOfType<gamePlayScript>();
        isAlive = false;
        sr = GetComponent<SpriteRenderer>();
        transform.position = idlePos;
        splashSystem.gameObject.SetActive(false);
        heartSystem.gameObject.SetActive(false);
        maxFloatingTime = maxFloatConst;
        maxFloatTimer = 0f;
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
    /// Only positions and flags the decoy; the reset work runs on the next Update. z is forced to
    /// 1.35 whatever the caller passes.
    /// </summary>
    public void DropDecoy(Vector3 pos)
    {
        pos.z = 1.35f;
        transform.position = pos;
        curState = DecoyState.reset;
        isAlive = true;
        maxFloatingTime = maxFloatConst;
        maxFloatTimer = 0f;
    }

    /// <summary>
    /// Turns off the main collider and, if the pop has not started, adds one second to
    /// floatingDelay so the decoy stays afloat longer.
    /// </summary>
    public void SharkHit()
    {
        GetComponent<Collider2D>().enabled = false;
        if ( !popPlayed)
        {
            floatingDelay++;
        }
    }

    /// <summary>
    /// Adds a level term to a random time: level / 10, clamped to 0.25 to 4. For example, level 1
    /// adds 0.25, level 20 adds 2 and level 60 adds 4.
    /// </summary>
    float GetDownTime(float min, float max)
    {
        float randomTime = helpers.RandomBetween(min, max);
        float levSlow = gpcScript.GetGameLevel()/10f;
        levSlow = Mathf.Clamp(levSlow, 0.25f, 4f);
        randomTime += levSlow;
        return randomTime;
    }

    void FixedUpdate()
    {
        if (isAlive)
        {
            switch (curState)
            {
                case DecoyState.falling:
                    scale += (Time.deltaTime/2);
                    scale = Mathf.Clamp(scale, 0f, 1f);
                    transform.localScale = new Vector3(scale, scale, scale);
                    break;

                case DecoyState.floating:
                    // With gravity off and velocity zeroed on landing, the decoy holds still while
                    // bobbing and only drifts once the pop begins.
                    if (popPlayed)
                    {
                        GetComponent<Rigidbody2D>().AddForce(new Vector2(leftForce, upForce));
                    }
                    break;

                case DecoyState.popping:
                    if (popPlayed)
                    {
                        GetComponent<Rigidbody2D>().AddForce(new Vector2(leftForce, upForce));
                    }
                    break;

            }
        }
    }

	// Update is called once per frame
	void Update ()
    {
        if (isAlive)
        {
            switch (curState)
            {
                case DecoyState.reset:
                    // Runs once per drop. It restores full opacity, the falling sprite, 0.35 scale
                    // and a 90-degree tilt, turns gravity on, and draws a new delay and pop force
                    // before moving to falling.
                    GetComponent<Collider2D>().enabled = false;
                    gameObject.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
                    popPlayed = false;
                    splashSystem.GetComponent<ParticleSystem>().time = 0;
                    splashSystem.gameObject.SetActive(false);
                    heartSystem.gameObject.SetActive(false);
                    scale = 0.35f;
                    transform.localScale = new Vector3(scale, scale, scale);
                    sr.sprite = fallingDecoy;
                    splashPlayed = false;
                    floatDir = 1;
                    floatCounter = 0;
                    floatTimer = 0;
                    transform.eulerAngles = new Vector3(0, 0, 90);
                    GetComponent<Rigidbody2D>().gravityScale = 1f;
                    curState = DecoyState.falling;
                    floatingDelay = GetDownTime(3f, 5.25f);
                    leftForce = helpers.RandomBetween(-4f, -7f);
                    upForce = helpers.RandomBetween(-0.4f, 0.4f);
                    maxFloatingTime = maxFloatConst;
                    maxFloatTimer = 0f;
                    break;

                case DecoyState.falling:
                    secondaryCollider.SetActive(false);
                    // The splash triggers once, at y -1.85, before the decoy stops at -2.25.
                    if (transform.position.y < -1.85 && !splashPlayed)
                    {
                        pos = transform.position;
                        splashPlayed = true;
                        splashSystem.gameObject.SetActive(true);
                        if (!gpcScript.IsMuted())
                        {
                            GetComponent<AudioSource>().PlayOneShot(splashSound);
                        }
                    }
                    // At the water line, gravity and velocity are zeroed and the decoy is pinned
                    // to y -2.25. It switches to the floating sprite at 65% opacity and its
                    // collider is enabled.
                    if (transform.position.y < -2.25f)
                    {
                        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                        GetComponent<Rigidbody2D>().gravityScale = 0;
                        pos = transform.position;
                        pos.y = -2.25f;
                        transform.position = pos;
                        scale = 1f;
                        transform.localScale = new Vector3(scale, scale, scale);
                        sr.sprite = floatingDecoy;
                        gameObject.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0.65f);
                        curState = DecoyState.floating;
                        transform.eulerAngles = new Vector3(0, 0, 0);
                        maxFloatTimer = 0f;
                        GetComponent<Collider2D>().enabled = true;
                    }

                    break;

                case DecoyState.floating:
                    secondaryCollider.SetActive(true);
                    maxFloatTimer += Time.deltaTime;
                    heartSystem.gameObject.SetActive(true);
                    // floatCounter moves 0.015 per frame and flips direction past ±0.15, so after
                    // the first leg each half bob spans about 22 frames, with y moving 0.0015 per
                    // frame. The bob speed therefore depends on frame rate.
                    floatCounter += 0.015f * floatDir;
                    if (floatCounter > 0.15f || floatCounter < -0.15f)
                    {
                        floatDir *= -1;
                    }
                    pos = transform.position;
                    pos.y += 0.0015f * floatDir;
                    transform.position = pos;
                    floatTimer += Time.deltaTime;
                    // The pop sound and collider shutdown start 1.1 seconds before floatingDelay,
                    // so the decoy shrinks at a third of a unit per second, floored at 0.5, before
                    // entering popping.
                    if (floatTimer > (floatingDelay - 1.1f) && !popPlayed)
                    {
                        GetComponent<Collider2D>().enabled = false;
                        if (!gpcScript.IsMuted())
                        {
                            GetComponent<AudioSource>().PlayOneShot(decoyPop);
                        }
                        popPlayed = true;
                    }
                    if (popPlayed)
                    {
                        scale -= Time.deltaTime / 3f;
                        if (scale < 0.5f)
                        {
                            scale = 0.5f;
                        }
                        transform.localScale = new Vector3(scale, scale, scale);
                    }
                    if (floatTimer > floatingDelay)
                    {
                        curState = DecoyState.popping;
                    }
                    // Setting floatTimer to 180, far beyond any delay from GetDownTime, makes the
                    // next frame play the pop and enter popping together, skipping the gradual
                    // shrink.
                    if (maxFloatTimer > maxFloatingTime && !popPlayed)
                    {
                        GetComponent<Collider2D>().enabled = false;
                        floatTimer = 180f;
                    }
                    break;

                // Popping lasts one frame: Pop runs as a coroutine while the state moves straight
                // to endOfLife.
                case DecoyState.popping:
                    secondaryCollider.SetActive(false);
                    GetComponent<Collider2D>().enabled = false;
                    heartSystem.gameObject.SetActive(false);
                    StartCoroutine(Pop());
                    curState = DecoyState.endOfLife;
                    break;

                case DecoyState.endOfLife:
                    secondaryCollider.SetActive(false);
                    // Clearing isAlive stops both update loops and lets IsInUse report the decoy
                    // as free.
                    isAlive = false;
                    GetComponent<Collider2D>().enabled = false;
                    break;
            }
        }
    }

    /// <summary>
    /// The next Update handles the pop, so this works from the falling and floating states too.
    /// </summary>
    public void NeedlePopDecoy()
    {
        curState = DecoyState.popping;
    }

    /// <summary>
    /// Stops the body and spawns the first burst at the decoy. After 0.125 seconds it hides the
    /// sprite, restores unit scale and spawns the second burst at the current position.
    /// </summary>
    IEnumerator Pop()
    {
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        GameObject tmp = Instantiate(popSystem1);
        tmp.transform.position = transform.position;
        yield return new WaitForSeconds(0.125f);
        gameObject.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0f);
        transform.localScale = new Vector3(1f, 1f, 1f);
        GameObject tmp2 = Instantiate(popSystem2);
        tmp2.transform.position = transform.position;
    }

    /// <summary>
    /// True in every state but popping, which lasts only one frame before endOfLife.
    /// </summary>
    public bool IsNotPopping()
    {
        if (curState != DecoyState.popping)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Plays the pop sound alone, without changing state, unless audio is muted.
    /// </summary>
    public void PlayPop()
    {
        if (!gpcScript.IsMuted())
        {
            GetComponent<AudioSource>().PlayOneShot(decoyPop);
        }
    }
}
