/*
 * Runs a UFO that waits for a random delay with its rigidbody asleep, then flies across the screen
 * while bobbing up and down, animating its sprite, firing pooled lasers and fading its sound in
 * and out. Start builds the laser pool and finds the gameplay object before calling ResetUFO,
 * because ResetUFO reads the game level from that object. Update handles the timers, animation,
 * firing and audio. FixedUpdate pushes the body and caps its speed. Reaching the far edge calls
 * ResetUFO, which puts the UFO back into its waiting state.
 */
using UnityEngine;

public class ufoScript : MonoBehaviour {

    private gamePlayScript gpcScript;
    public SpriteRenderer sr;
    public Sprite[] ufoSprites;
    private float frameDelay = .035f;
    private float frameTimer = 0;
    private int curFrame = 0;
    private int maxFrames = 0;
    float gravityScale = .05f;
    int gravDir = 1;

    float maxSpeed = 0;

    public GameObject laserPrefab;
    private const int maxLasers = 20;
    GameObject[] lasers = new GameObject[maxLasers];
    float fireDelay;
    float fireTimer = 0;

    int ufoDir = 1;

    float ufoDelay;
    float ufoTimer = 0;

    bool alive;

    private bool killUfoAudio = false;
    private float volume = 0;
    void Awake(){
        gameObject.GetComponent<AudioSource>().volume = 0;
    }
    void Start() {
        // maxFrames holds the last valid index, so the wrap check in Update uses > rather than >=.
        // An empty sprite array gives -1.
        maxFrames = ufoSprites.Length - 1;
        for (int i = 0; i < maxLasers; i++){
            GameObject g = Instantiate(laserPrefab);
            g.GetComponent<ufoLaserScript>().Initialize();
            lasers[i] = g;
        }
        gpcScript = FindObjectOfType<gamePlayScript>();
        ResetUFO();
    }
    void ResetUFO(){
        gravDir = 1;
        gravityScale = .05f;
        gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        gameObject.GetComponent<AudioSource>().volume = 0;
        killUfoAudio = false;
        // Values above 50 send the UFO leftward from x = 9. All other values send it rightward
        // from x = -9.
        int r = (int)helpers.RandomBetween(0,100);
        ufoDir = 1;
        if (r > 50){
            ufoDir = -1;
        }
        if (ufoDir == 1){
		    gameObject.transform.position = new Vector3(-9,helpers.RandomBetween(2.65f,3.15f),-20);
        } else {
		    gameObject.transform.position = new Vector3(9,helpers.RandomBetween(2.65f,3.15f),-20);
        }

        float scale = helpers.RandomBetween(1f,1.45f);
        transform.localScale = new Vector3(scale,scale,scale);

        maxSpeed = helpers.RandomBetween(3f,4.5f);
        fireDelay = helpers.RandomBetween(.2f,.6f);
        fireTimer = 0;
        // Higher levels shorten the wait by 2 seconds per level. At level 5 the raw range is 10 to
        // 30 seconds. At level 12 it is -4 to 16, and the clamp raises anything below 10 to 10.
        ufoDelay = helpers.RandomBetween(20f,40f) - (gpcScript.GetGameLevel() * 2);
        ufoDelay = Mathf.Clamp(ufoDelay,10f,40f);
        ufoTimer = 0;
        // While alive is false, Update only counts ufoTimer up toward ufoDelay.
        alive = false;
    }
    void FireLaser(){
        int selLaser = -1;
        // The first ready laser is chosen. If none is ready, the shot is skipped and no sound
        // plays.
        for (int i = 0; i < maxLasers;i++){
            if (lasers[i].GetComponent<ufoLaserScript>().IsReady() && selLaser == -1){
                selLaser = i;
            }
        }
        if (selLaser != -1){
            gpcScript.PlayUFOLaser(transform.position.x);
            lasers[selLaser].GetComponent<ufoLaserScript>().Fire(transform.position,ufoDir);
        }
    }
    // Update is called once per frame
    void Update() {
        if (alive){
            if (gameObject.GetComponent<Rigidbody2D>().IsSleeping()){
                gameObject.GetComponent<Rigidbody2D>().WakeUp();
            }
            frameTimer += Time.deltaTime;
            if (frameTimer > frameDelay) {
                frameTimer = 0;
                curFrame++;
                if (curFrame > maxFrames) {
                    curFrame = 0;
                }
                sr.sprite = ufoSprites[curFrame];
            }
            // The UFO spawns at ±9, but this check only looks at the side it is heading toward, so
            // the spawn side does not trigger an immediate reset.
            if ((ufoDir == 1 && gameObject.transform.position.x > 8.35f) ||
                (ufoDir == -1 && gameObject.transform.position.x < -8.35f)){
                ResetUFO();
            }

            // Shots are only fired while the UFO is within ±6.5 of the centre.
            if (transform.position.x > -6.5f && transform.position.x < 6.5f){
                fireTimer += Time.deltaTime;
                if (fireTimer > fireDelay){
                   FireLaser();
                   fireTimer = 0;
                }
            }

            if (!gpcScript.IsMuted()){
                volume = GetComponent<AudioSource>().volume;
                // Volume rises by one unit per second up to 1, but only until the fade-out starts.
                if (!killUfoAudio){
                    if (volume < 1){
                        Debug.Log("Hit ufo vol: " + volume);
                        volume += Time.deltaTime;
                        if (volume > 1){
                            volume =1;
                        }
                        GetComponent<AudioSource>().volume = volume;
                    }
                }
            }

            // Normalising includes y, so the pan is smaller than the x sign alone would give. For
            // example, position (3,4) gives a pan of 0.6.
            float horz = ((Vector2)transform.position).normalized.x;
            GetComponent<AudioSource>().panStereo = horz;

            // Past ±7 in the direction of travel, the sound fades out before the reset at ±8.35.
            if ((transform.position.x > 7 && ufoDir == 1)|| (transform.position.x < -7 && ufoDir == -1)){
                killUfoAudio = true;
            }

            if (killUfoAudio){
                volume -= Time.deltaTime;
                if (volume < 0){
                    volume = 0;
                }
                if (!gpcScript.gameSettingsObject.fxMuted){
                    GetComponent<AudioSource>().volume = volume;
                }

            }
        } else {
            if (gameObject.GetComponent<Rigidbody2D>().IsAwake()){
                gameObject.GetComponent<Rigidbody2D>().Sleep();
            }
            ufoTimer += Time.deltaTime;
            if (ufoTimer > ufoDelay){
                alive = true;
            }
            // A volume still left over when the UFO goes back to waiting keeps fading to zero.
            if (GetComponent<AudioSource>().volume > 0){
                volume -= Time.deltaTime;
                if (volume < 0){
                    volume = 0;
                }
                GetComponent<AudioSource>().volume = volume;
            }
        }
    }
    void FixedUpdate(){
        if (alive){
            // Gravity swings between about -0.05 and 0.05 in steps of 0.00125. Each swing takes 80
            // physics steps, which makes the UFO bob.
            gravityScale += .00125f * gravDir;
            if (gravDir == 1 && gravityScale >= .05f){
                gravDir *= -1;
            }
           if (gravDir == -1 && gravityScale <= -.05f){
                gravDir *= -1;
            }
            gameObject.GetComponent<Rigidbody2D>().gravityScale = gravityScale;
            // A constant sideways force of 1 pushes along ufoDir. The clamp below caps horizontal
            // speed at maxSpeed.
            gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(1 * ufoDir,0));

            Vector2 v = gameObject.GetComponent<Rigidbody2D>().velocity;
            v.x = Mathf.Clamp(v.x,-maxSpeed,maxSpeed);
            gameObject.GetComponent<Rigidbody2D>().velocity = v;
        }
    }
}
