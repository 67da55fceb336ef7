/*
 * Drives one pooled parachute jumper. It falls toward a random landing height while swaying, and
 * when it reaches that height it becomes a swimmer, explodes or squishes, depending on its type.
 * If it is flagged as eaten first, it is flung sideways, shrinks and fades instead. Start creates
 * the companion shadow and swimmer and parks the jumper inactive; ResetJumper then picks a type
 * for the current game level and drops it from the top. FixedUpdate runs the fall, scoring and
 * harpoon fire while the game is playing, and settles shark-cage hits on every physics step.
 */
using UnityEngine;
using System.Collections;

public class JumperScript : MonoBehaviour {

    /// <summary>
    /// Type codes shared by headColor and jumperType. Codes 0 to 7 are plain jumpers with no
    /// constant. Each code indexes jumperBodies, and codes up to harpooner also index swimmerHeads.
    /// </summary>
    private const int crew = 8;
    private const int star1 = 9;
    private const int star2 = 10;
    private const int star3 = 11;
    private const int medic = 12;
    private const int priest = 13;
    private const int harpooner = 14;
    private const int veggieJumper = 15;
    private const int dynamiteJumper = 16;

    /// <summary>
    /// True from ResetJumper until the step that deactivates the jumper after alive goes false.
    /// </summary>
    public bool jumperInUse;

    private gamePlayScript gpcScript;

    public GameObject jumperExplodePreFab;
    public GameObject vegExplodePreFab;

    public GameObject sharkCage;

    public Sprite[] jumperChutes;
    public Sprite[] jumperBodies;
    public Sprite[] swimmerHeads;

    public GameObject jChute;
    public GameObject jBody;

    public GameObject shadowPreFab;
    public GameObject jumperSplashPreFab;
    public GameObject swimmerPreFab;
    public GameObject bloodSplatter;
    public GameObject veggieVomit;    

    public GameObject sparkObjects;
    public GameObject starObjects;
    public GameObject crossObjects;
    public GameObject veggieObjects;

    public GameObject spearFab;

    public GameObject heavyBlood1;
    public GameObject heavyBlood2;
    public GameObject heavyBlood3;

    public GameObject vomit1;
    public GameObject vomit2;
    
    
    /// <summary>
    /// Horizontal sign of the fling force once eaten; it is recomputed from the jumper's side of
    /// the screen before use.
    /// </summary>
    private float chuteDir = 13;

    /// <summary>
    /// Chute opacity while fading after being eaten. It drops by 1/5 per second, so a full fade
    /// from 1 takes five seconds.
    /// </summary>
    private float objectAlpha = 1.0f;

    private GameObject shadow;
    private GameObject swimmer;
    private SpriteRenderer shadowSR;
    private SpriteRenderer swimmerHeadSR;
    private SpriteRenderer swimmerBodySR;

    /// <summary>
    /// Sway angle in degrees, bouncing between about -2.5 and 2.5. curRotDir flips sign at each
    /// limit, and rotMulti sets the degrees per second.
    /// </summary>
    public float curRotAmt;
    public int curRotDir;
    private float rotMulti;

    public bool alive = true;

    /// <summary>
    /// Equals headColor once ResetJumper finishes; it is -1 before the first reset.
    /// </summary>
    public int jumperType = -1;

    public int headColor;

    /// <summary>
    /// Uniform scale chosen from the landing height. It is handed to the swimmer and shrunk while
    /// an eaten jumper flies off.
    /// </summary>
    private float scale;
    private int speed;
    /// <summary>
    /// World y at which the fall ends, drawn between -3 and -1.15.
    /// </summary>
    private float dest;
    public int chute;
    public int guy;
    /// <summary>
    /// ate is set from outside; ateBad makes the score bubble negative. atePlayed lets the eaten
    /// effects and score run only once per life.
    /// </summary>
    public bool ate;
    public bool ateBad;
    private bool atePlayed;
    /// <summary>
    /// Set while eaten, so a jumper carried below dest does not also land and spawn a swimmer.
    /// </summary>
    private bool noSwimmer;


    private bool isSwimming;
    
    private float bloodFxTimer;

    /// <summary>
    /// Hits the cage can still take; it is rerolled in ResetJumper whenever the jumper is caged.
    /// </summary>
    private int cageHP = 1;

    private bool caged;
    private bool noSway;
    private Quaternion initRotation;

    /// <summary>
    /// Seconds until a harpooner's next spear. After each shot it is reloaded with 1.7 to 3.7
    /// seconds.
    /// </summary>
    private float harpoonTimer = 1.0f;

    void Start()
    {
        gpcScript = FindObjectOfType<gamePlayScript>();

        // Shadow and swimmer are parented under miscParentObject rather than under the jumper, so
        // switching the jumper off does not hide them.
        shadow = Instantiate(shadowPreFab) ;
        shadowSR = shadow.GetComponent<SpriteRenderer>();
        shadow.transform.parent = gpcScript.miscParentObject.transform;

        swimmer = Instantiate(swimmerPreFab);
        // Child index 1 of the swimmer prefab must hold the head renderer whose sprite is swapped
        // per type.
        swimmerHeadSR = swimmer.transform.GetChild(1).GetComponent<SpriteRenderer>();
        swimmer.transform.parent = gpcScript.miscParentObject.transform;
        swimmer.SetActive(false);

        // Everything starts hidden, and the object deactivates itself. ResetJumper relies on
        // gpcScript, shadow and swimmer being set here.
        jumperInUse = false;
        alive = false;
        sparkObjects.SetActive(false);
        starObjects.SetActive(false);
        crossObjects.SetActive(false);
        veggieObjects.SetActive(false);
        sharkCage.SetActive(false);

        shadow.SetActive(false);
        gameObject.SetActive(false);
    }

    void FixedUpdate()
    {
        // The fall, landing and eaten logic only advance while the game reports it is playing; the
        // cage block at the end runs regardless.
        if (gpcScript.IsPlaying())
        {
            if (alive)
            {
                // Example: rotMulti 6 over a 0.02 s step adds 0.12 degrees. Once the angle passes
                // 2.5 the direction reverses, giving a pendulum swing.
                curRotAmt += rotMulti * Time.deltaTime * curRotDir;
                if (curRotAmt > 2.5f && curRotDir == 1) { curRotDir = -1; }
                if (curRotAmt < -2.5f && curRotDir == -1) { curRotDir = 1; }

                jChute.transform.eulerAngles = new Vector3(0, 0, curRotAmt);

                // A caged jumper's body keeps its angle; otherwise it swings opposite the chute so
                // the pair looks hinged.
                if (!caged)
                {
                    jBody.transform.eulerAngles = new Vector3(0, 0, -curRotAmt);
                }

                // Landing. alive goes false here, the rest of this step still runs, and the dead
                // branch below cleans up on the next step.
                if (transform.position.y < dest && !noSwimmer)
                {
                    alive = false;

                    // Codes below veggieJumper splash down and swim. Veggie and dynamite jumpers
                    // get no swimmer and end in an effect.
                    if (headColor < veggieJumper)
                    {
                        PlaySplashAndCreateSwimmer(headColor);

                    }
                    else
                    {
                        if (headColor == dynamiteJumper)
                        {
                            GameObject tmp = Instantiate(jumperExplodePreFab);
                            tmp.transform.position = transform.position;
                            gpcScript.PlayExplosion(transform.position);
                        }

                        if (headColor == veggieJumper)
                        {
                            GameObject tmp = Instantiate(vegExplodePreFab);
                            tmp.transform.position = transform.position;
                            gpcScript.PlaySquish(transform.position);
                        }
                    }
                }

                // The shadow fades in as the jumper nears it: at 7 units or more it is invisible,
                // at 3.5 units its alpha is 0.5, and directly on it the alpha is 1.
                float d = Vector2.Distance(transform.position, shadow.transform.position);
                float amt = Mathf.Clamp(1.0f - d / 7.0f, 0.0f, 1.0f);
                shadowSR.color = new Color(1, 1, 1, amt);

                if (ate && !atePlayed)
                {
                    jBody.SetActive(false);
                    shadow.SetActive(false);
                
                    // Jumpers on the right half (x >= 0) are flung right and the rest left, so
                    // they leave by the nearer edge.
                    if (transform.position.x >= 0)
                    {
                        chuteDir = 1;
                    }
                    else
                    {
                        chuteDir = -1;
                    }

                    // Blood for people (codes below veggieJumper) and vomit for the veggie jumper;
                    // a dynamite jumper gets neither.
                    if (jumperType < veggieJumper) 
                    { 
                        gpcScript.SplatterBlood();
                        StartCoroutine(BloodEffects(transform.position));
                    }

                    if (jumperType == veggieJumper)
                    {
                        gpcScript.SplatterVomit();
                        StartCoroutine(VomitEffects(transform.position));
                    }

                    // Gravity drops to 1 so the upward force in the eaten block below can lift the
                    // body away.
                    gameObject.GetComponent<Rigidbody2D>().gravityScale = 1.0f;
                    atePlayed = true;
                    // Score is 50 per game level plus a bonus by type. Example: a level 3 medic
                    // gives 150 + 500 = 650, or -650 when ateBad is set. Plain codes 0 to 7 get
                    // only the level part.
                    int plusOrMinus = 50;
                    plusOrMinus *= gpcScript.GetGameLevel();
                    if (headColor == crew) { plusOrMinus += 150; }
                    if (headColor >= star1 && headColor <= star3) { plusOrMinus += 350; }
                    if (headColor == medic) { plusOrMinus += 500; }
                    if (headColor == priest) { plusOrMinus += 1000; }
                    if (ateBad) { plusOrMinus *= -1;  }
                    gpcScript.AddScoreBubble(plusOrMinus, transform.position);

                    // Only human jumpers reduce the jumper count; veggie and dynamite jumpers do
                    // not.
                    if (jumperType < veggieJumper)
                    {
                        gpcScript.SubtractJumper();
                    }
                }

                // Harpooners start shooting only once below y 3.3, and stop when eaten or landed.
                if (jumperType == harpooner)
                {
                    if (transform.position.y < 3.3f && alive && !ate)
                    {
                        harpoonTimer -= Time.deltaTime;
                        if (harpoonTimer <= 0)
                        {
                            harpoonTimer = helpers.RandomBetween(1.7f, 3.7f);
                            StartCoroutine(FireSpear());
                        }
                    }
                }
            }
            else if (!alive)
            {
                // Dead branch: hides the jumper and shadow, makes the chute transparent and frees
                // the jumper for reuse; an active swimmer is left running.
                gameObject.SetActive(false);
                objectAlpha = 1.0f;
                jChute.gameObject.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
                jumperInUse = false;
                shadow.SetActive(false);
            }

            // Runs every playing step after being eaten, even after alive has gone false, until
            // the dead branch deactivates the object.
            if (ate)
            {
                GetComponent<Rigidbody2D>().AddForce(new Vector2(23.0f * chuteDir, 19.0f));

                // Shrinks by 1/15 per second. From 0.9, reaching the 0.05 cutoff would take 12.75
                // seconds, so the five-second alpha fade ends the life first unless the jumper
                // leaves the screen.
                scale -= Time.deltaTime / 15.0f;
                scale = Mathf.Clamp(scale, 0.0f, 1.0f);

                objectAlpha -= Time.deltaTime / 5.0f;
                if (objectAlpha <= 0) { objectAlpha = 0.0f; }
                transform.localScale = new Vector3(scale, scale, scale);
                GetComponent<Collider2D>().enabled = false;
                noSwimmer = true;

                jChute.gameObject.GetComponent<Renderer>().material.color = new Color(1, 1, 1, objectAlpha);

                // Passing |x| 7, shrinking to 0.05 or fading out all end the life.
                if (transform.position.x > 7 || transform.position.x < -7 || scale <= 0.05f || objectAlpha <= 0.0f)
                {
                    alive = false;
                }
            }
        }


        // Cage rotation is pinned to zero on every physics step, whether or not the game is
        // playing, so hits never spin it.
        sharkCage.GetComponent<Rigidbody2D>().angularVelocity = 0;
        sharkCage.GetComponent<Rigidbody2D>().fixedAngle = true;
        sharkCage.GetComponent<Rigidbody2D>().rotation = 0;
        
        if (caged)
        {
            // The tag acts as a message: cageBroken means one hit landed. If HP remains, the tag
            // goes back to cage so the next hit can be seen; at zero the cage is removed and the
            // achievement is recorded.
            if (sharkCage.transform.tag == "cageBroken")
            {
                cageHP--;
                if (cageHP > 0)
                {
                    gpcScript.PlayCageHit(false, sharkCage.transform.position);
                    sharkCage.transform.tag = "cage";
                    Debug.Log("Cage HP left: " + cageHP.ToString());
                }

                if (cageHP < 1)
                {
                    gpcScript.sollavoAchievements.BrokeCage();
                    gpcScript.PlayCageHit(true, sharkCage.transform.position);
                    sharkCage.SetActive(false);
                    caged = false;
                }
            }

            // A shark hit breaks the cage outright, whatever HP remains.
            if (sharkCage.transform.tag == "cageBrokenByShark")
            {
                cageHP = 0;
                gpcScript.PlayCageHit(true, sharkCage.transform.position);
                sharkCage.SetActive(false);
                caged = false;
            }
        }
    }

    /// <summary>
    /// Three splatter prefabs appear at the bite point at once, and a fourth follows 0.3 s later,
    /// one unit lower.
    /// </summary>
    IEnumerator BloodEffects(Vector3 pos)
    {
        bloodFxTimer += Time.deltaTime;
        GameObject bloodSplatterSys = Instantiate(bloodSplatter);
        bloodSplatterSys.transform.position = pos;

        bloodSplatterSys = Instantiate(heavyBlood1);
        bloodSplatterSys.transform.position = pos;

        bloodSplatterSys = Instantiate(heavyBlood2);
        bloodSplatterSys.transform.position = pos;
        yield return new WaitForSeconds(0.3f);
        bloodSplatterSys = Instantiate(heavyBlood3);
        bloodSplatterSys.transform.position = pos + new Vector3(0, -1.0f, 0);
    }

    /// <summary>
    /// Same timing as BloodEffects, using the vomit prefabs.
    /// </summary>
    IEnumerator VomitEffects(Vector3 pos)
    {
        bloodFxTimer += Time.deltaTime;
        GameObject vomitSys = Instantiate(veggieVomit);
        vomitSys.transform.position = pos;

        vomitSys = Instantiate(vomit1);
        vomitSys.transform.position = pos;

    

        yield return new WaitForSeconds(0.3f);
        vomitSys = Instantiate(vomit2);
        vomitSys.transform.position = pos + new Vector3(0, -1.0f, 0);
    }

    /// <summary>
    /// Clears every flag and effect from the previous life and picks a type by game level. It then
    /// sets sway, spawn point, gravity, landing height, scale, shadow and cage. headColor must be
    /// final before the body sprite and jumperType are set from it.
    /// </summary>
    public void ResetJumper(bool isBad)
    {
        gameObject.SetActive(true);
        shadow.SetActive(false);
        bloodFxTimer = 0;
        sparkObjects.SetActive(false);
        starObjects.SetActive(false);
        crossObjects.SetActive(false);
        veggieObjects.SetActive(false);
        sharkCage.SetActive(false);
        caged = false;
        noSway = false;

        jumperInUse = true;

        // The cast truncates, so any draw below 3 gives chute sprite 0, 1 or 2.
        int chuteColor = (int)helpers.RandomBetween(0, 3);
        jChute.GetComponent<SpriteRenderer>().sprite = jumperChutes[chuteColor];

        int r;
        // One roll of r decides between a regular and a hazard jumper in most tiers; deeper
        // branches reroll r for sub-choices.
        r = (int)helpers.RandomBetween(0, 100);

        // Level tiers widen the pool: below level 2 only codes 0 to 2 appear, and below level 4
        // codes 0 to 7.
        if (gpcScript.GetGameLevel() < 2)
        {
            headColor = (int)helpers.RandomBetween(0, 3);
        }
        else if (gpcScript.GetGameLevel() < 4)
        {
            // Subtracting 0.01 keeps the truncated value under the named constant, here at most 7,
            // so crew is left out of this tier.
            headColor = (int)helpers.RandomBetween(0, crew - 0.01f);
        
        }
        else if (gpcScript.GetGameLevel() < 6)
        {
            // Rolls below 90 give codes 0 to 8; the rest give the veggie jumper.
            if (r < 90)
            {
                headColor = (int)helpers.RandomBetween(0, star1 - 0.01f);
            }
            else
            {
                headColor = veggieJumper;
            }
        }
        else if (gpcScript.GetGameLevel() < 7)
        {
            if (r < 85)
            {
                headColor = (int)helpers.RandomBetween(0, star1 - 0.01f);
            }
            else
            {
                // The hazard case is split by a fresh roll: above 50 gives dynamite, otherwise
                // veggie.
                r = (int)helpers.RandomBetween(0, 100);
                headColor = veggieJumper;
                if (r > 50)
                {
                    headColor = dynamiteJumper;
                }
            }
        }
        else if (gpcScript.GetGameLevel() < 9)
        {
            // From level 7, a second roll of 70 or more turns a regular jumper into one of the
            // stars, 9 to 11.
            if (r < 85)
            {
                r = (int)helpers.RandomBetween(0, 100);
                if (r < 70)
                {
                    headColor = (int)helpers.RandomBetween(0, star1 - 0.01f);
                }
                else
                {
                    headColor = (int)helpers.RandomBetween(star1, medic - 0.01f);
                }
            }
            else
            {
                r = (int)helpers.RandomBetween(0, 100);
                headColor = veggieJumper;
                if (r > 50)
                {
                    headColor = dynamiteJumper;
                }
            }
        }
        else if (gpcScript.GetGameLevel() < 11)
        {
            // From level 9, a non-plain regular is a star below 60 and otherwise a medic. A hazard
            // is veggie below 40, dynamite below 80, else harpooner.
            if (r < 85)
            {
                r = (int)helpers.RandomBetween(0, 100);
                if (r < 70)
                {
                    headColor = (int)helpers.RandomBetween(0, star1 - 0.01f);
                }
                else
                {
                    r = (int)helpers.RandomBetween(0, 100);
                    if (r < 60)
                    {
                        headColor = (int)helpers.RandomBetween(star1, medic - 0.01f);
                    }
                    else
                    {
                        headColor = medic;
                    }
                }
            }
            else
            {
                r = (int)helpers.RandomBetween(0, 100);
                if (r < 40)
                {
                    headColor = veggieJumper;
                }
                else
                {
                    if (r < 80)
                    {
                        headColor = dynamiteJumper;
                    }
                    else
                    {
                        headColor = harpooner;
                    }
                }
            }
        }
        else if (gpcScript.GetGameLevel() < 13)
        {
            // From level 11, priests join: the non-plain roll gives stars below 33, a medic below
            // 55, else a priest. Hazards split in thirds.
            if (r < 85)
            {
                r = (int)helpers.RandomBetween(0, 100);
                if (r < 60)
                {
                    headColor = (int)helpers.RandomBetween(0, star1 - 0.01f);
                }
                else
                {
                    r = (int)helpers.RandomBetween(0, 100);
                    if (r < 33)
                    {
                        headColor = (int)helpers.RandomBetween(star1, medic - 0.01f);
                    }
                    else if (r < 55)
                    {
                        headColor = medic;
                    }
                    else
                    {
                        headColor = priest;
                    }
                }
            }
            else
            {
                r = (int)helpers.RandomBetween(0, 100);
                if (r < 33)
                {
                    headColor = veggieJumper;
                }
                else
                {
                    if (r < 66)
                    {
                        headColor = dynamiteJumper;
                    }
                    else
                    {
                        headColor = harpooner;
                    }
                }
            }
        }
        else if (gpcScript.GetGameLevel() < 15)
        {
            // The hazard threshold falls with level using integer halves. Level 14 gives 85 - 7 =
            // 78, so rolls above 78 become hazards; the cap of 20 stops it at 65.
            if (r > 85 - Mathf.Min(gpcScript.GetGameLevel() / 2, 20))
            {
                r = (int)helpers.RandomBetween(0, 100);
                if (r < 33)
                {
                    headColor = veggieJumper;
                }
                else if (r < 66)
                {
                    headColor = dynamiteJumper;
                }
                else
                {
                    headColor = harpooner;
                    // The harpooner is caged when this extra roll exceeds 70.
                    r = (int)helpers.RandomBetween(0, 100); 
                    if (r > 70){ caged = true;}
                }
            }
            else
            {
                // Regular jumpers here are caged above 70 and drawn from codes 0 to 13.
                r = (int)helpers.RandomBetween(0, 100);
                if (r > 70) { caged = true;}
                headColor = (int)helpers.RandomBetween(0, harpooner - 0.01f);
            }
        }
        else 
        {
            // From level 15 the same threshold applies with higher cage odds: harpooners are caged
            // above 40 and regulars above 60.
            if (r > 85 - Mathf.Min(gpcScript.GetGameLevel() / 2, 20))
            {
                r = (int)helpers.RandomBetween(0, 100);
                if (r < 33)
                {
                    headColor = veggieJumper;
                }
                else if (r < 66)
                {
                    headColor = dynamiteJumper;
                }
                else
                {
                    r = (int)helpers.RandomBetween(0, 100);
                    if (r > 40) { caged = true; }
                    headColor = harpooner;
                }
            }
            else
            {
                headColor = (int)helpers.RandomBetween(0, harpooner - 0.01f);
                r = (int)helpers.RandomBetween(0, 100);
                if (r > 60) { caged = true; }
            }
        }


        // The body sprite and chute alpha are set once the type is final; the dead branch left the
        // chute transparent.
        jBody.GetComponent<SpriteRenderer>().sprite = jumperBodies[headColor];
        jChute.gameObject.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);

        if (helpers.RandomBool())
        {
            curRotDir = 1;
        }
        else
        {
            curRotDir = -1;
        }

        // Sway speed of 5 to 8.5 degrees per second.
        rotMulti = helpers.RandomBetween(5.0f, 8.5f);

        Vector3 orig = transform.position;
        // Spawns at y 4.8, with x anywhere from -5.6 to 5.6.
        orig.y = 4.8f;
        orig.x = helpers.RandomBetween(-5.6f, 5.6f);
        transform.position = orig;

        // Gravity grows one step per seven levels by integer division. Level 14 gives 1.7 + 2 =
        // 3.7, plus up to 0.5 either way, then clamped to 1.7 to 5.5.
        float gravity = 1.7f;
        gravity += gpcScript.GetGameLevel() / 7;
        gravity += helpers.RandomBetween(-0.5f, 0.5f);
        gravity = Mathf.Clamp(gravity, 1.7f, 5.5f);
        gameObject.GetComponent<Rigidbody2D>().gravityScale = gravity;
        dest = helpers.RandomBetween(-1.15f, -3f);

        // A lower landing means a larger jumper: dest -3 gives ratio 0 and scale 1, while dest
        // -1.15 gives ratio 0.23125 and scale 0.76875.
        float ratio = (3.0f - (-dest)) * 0.125f;
        scale = 1.0f - ratio;
        transform.localScale = new Vector3(scale, scale, scale);

        shadow.SetActive(true);
        Vector3 shadowPos = shadow.transform.position;
        shadowPos.x = transform.position.x;
        // The shadow sits 0.2 below the landing point, directly under the spawn x. The swimmer
        // later appears at this spot.
        shadowPos.y = dest - 0.2f;

        shadow.transform.position = shadowPos;
        jumperType = headColor;

        // Accessory objects mark the type with stars, a cross, veggies or sparks.
        if (jumperType >= star1 && jumperType <= star3)
        {
            starObjects.SetActive(true);
        }

        if (jumperType == priest)
        {
            crossObjects.SetActive(true);
        }

        if (jumperType == veggieJumper)
        {
            veggieObjects.SetActive(true);
        }
        if (jumperType == dynamiteJumper)
        {
            sparkObjects.SetActive(true);
        }

        // From level 4 there is an extra 1.25 percent cage chance; veggie and dynamite jumpers are
        // never caged this way.
        if (!caged && jumperType != veggieJumper && jumperType != dynamiteJumper && gpcScript.GetGameLevel() > 3)
        {
            float cageChance = helpers.RandomBetween(0, 100);
            if (cageChance > 98.75f)
            {
                caged = true;
            }
        }

        if (caged)
        {
            sharkCage.SetActive(true);
            sharkCage.tag = "cage";
            noSway = true;
            // The truncated draw sets how many cageBroken hits the cage absorbs before it breaks.
            cageHP = (int)helpers.RandomBetween(1, 4);

        }

        // Rewinds the blood particle system to its start.
        bloodSplatter.GetComponent<ParticleSystem>().time = 0;


        jBody.transform.eulerAngles = new Vector3(0, 0, 0);
        jChute.transform.eulerAngles = new Vector3(0, 0, 0);
        sharkCage.transform.eulerAngles = new Vector3(0, 0, 0);
        // Clears the eaten state from the previous life and re-enables the collider the eaten
        // block turned off; alive goes true last.
        noSwimmer = false;
        atePlayed = false;
        ate = false;
        ateBad = false;
        GetComponent<Collider2D>().enabled = true;
        jBody.SetActive(true);
        gameObject.SetActive(true);
        alive = true;
        isSwimming = false;
    }


    /// <summary>
    /// The splash is placed 0.2 below the shadow at depth 4.25. The pooled swimmer moves to the
    /// shadow, takes the jumper's scale and head sprite, and gets its starting state set here.
    /// Accessory icons are hidden because the jumper is deactivated on the next step.
    /// </summary>
    private void PlaySplashAndCreateSwimmer(int headCol)
    {
        isSwimming = true;

        // The only caller passes codes below veggieJumper, so this check holds for every landing
        // jumper.
        if (headColor <= harpooner)
        {
            GameObject tmp = Instantiate(jumperSplashPreFab);
            Vector3 pos = shadow.transform.position;
            pos.y += -0.2f;
            pos.z = 4.25f;
            tmp.transform.position = pos;
            tmp.transform.parent = gpcScript.miscParentObject.transform;

            Vector3 pos2 = shadow.transform.position;
            pos2.z = 4.25f;

            swimmer.transform.position = pos2;
            swimmerHeadSR.sprite = swimmerHeads[headColor];

            swimmer.transform.localScale = new Vector3(scale, scale, scale);
            swimmer.GetComponent<SwimmerScript>().SwimmerAlive = true;
            swimmer.GetComponent<SwimmerScript>().origScale = scale;
            swimmer.GetComponent<SwimmerScript>().headColor = headCol;
            swimmer.SetActive(true);

            starObjects.SetActive(false);
            crossObjects.SetActive(false);
            veggieObjects.SetActive(false);
        }
    }

    /// <summary>
    /// Uses activeInHierarchy, so it also returns false while the misc parent object is inactive.
    /// </summary>
    public bool IsJumperSwimming()
    {
        if (swimmer.activeInHierarchy)
        {
            return true;
        }

        return false;
    }

    public void KillSwimmer()
    {
        // Passes the kill on to this jumper's own pooled swimmer.
        swimmer.GetComponent<SwimmerScript>().KillSwimmer();
    }

    /// <summary>
    /// A grunt plays, then after 0.125 s a spear spawns at the harpooner and is pushed left or
    /// right with equal odds. Its script receives the same sign. The spear is destroyed two seconds
    /// later.
    /// </summary>
    private IEnumerator FireSpear()
    {
        gpcScript.PlayGrunt();
        yield return new WaitForSeconds(0.125f);
        GameObject tmp = Instantiate(spearFab);
        tmp.transform.position = transform.position;

        int forceDir = 1;
        float r = helpers.RandomBetween(0, 100);
        if (r < 50) { forceDir = 1; }
        else{forceDir = -1; }
        tmp.GetComponent<Rigidbody2D>().AddForce(new Vector2(75.0f * forceDir, 0.0f));
        tmp.GetComponent<spearScript>().SetDirection(forceDir);
        gpcScript.PlaySpearWhoosh();
        yield return new WaitForSeconds(2.0f);
        Destroy(tmp);
        yield return null;


    }


}
