/*
 * Drives one shark jump from start to finish. InitShark places and orients the shark, then
 * FixedUpdate steps through the jump sprites on a fixed delay and moves the circle collider so it
 * follows the body. The 2D collision callbacks only record what was hit, in the flags
 * ateSomething, ateSomethingBad with badItemType, and disregardCollisions. FixedUpdate turns those
 * flags into outcomes: score bubbles, splashes and sounds, indigestion, an explosion, infatuation
 * with a decoy, or a snubbed fall after a cage or spear. inUse stays true until the chosen outcome
 * finishes, and MutateDNA with Update separately doubles the shark's scale for 15 seconds.
 */
using UnityEngine;
using System.Collections;

public class PlayerSharkScript : MonoBehaviour {

	/// <summary>
	/// Jumper type codes compared with JumperScript.jumperType in OnCollisionEnter2D. Types 15 and
	/// 16 count as bad food, and 9 through 11 are treated as one range.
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
	public GameObject indigestionEffect;
	public GameObject sharkExplosionSystem;
	public GameObject sharkInfatuatedObject;
	public GameObject sharkEmotes;
	/// <summary>
	/// Seconds between jump frames. One frame advances per step once sharkTimer exceeds this, so
	/// the 24 advances of a full jump take at least 24 × 0.0325 = 0.78 s.
	/// </summary>
	float sharkDelay = 0.0325f;
	/// <summary>
	/// Last jump frame index. The jump ends once curSharkFrame passes it, and explosion frames are
	/// clamped to it.
	/// </summary>
	int maxSharkFrame = 23;
	GameObject sharkExplode;
	public GameObject sharkSplash;
	public Sprite[] sharkSprites;
	public Sprite[] snubShark;
	SpriteRenderer sr;
	Vector3 sharkPosition =  Vector3.zero;
	bool sharkJumping;
	float sharkTimer;
	int curSharkFrame;
	int sharkDir;
	bool endSplashPlayed;
	public bool inUse;
	bool ateSomething;
	bool ateSomethingAdded;
	int jumpersAte;
	gamePlayScript gpcScript;
	CircleCollider2D boundingSphere;
	
	/// <summary>
	/// One collider offset per jump frame, indexed by curSharkFrame, so its 24 entries must cover
	/// frames 0 to 23.
	/// </summary>
	Vector2[] boundingSphereCenter = new Vector2[24];

	bool ateSomethingBad;
	/// <summary>
	/// -1 means no bad item. Otherwise 1 is veggie, 2 and 3 are dynamite with different delays, 4
	/// is a decoy and 90 is a laser, as dispatched in FixedUpdate.
	/// </summary>
	int badItemType = -1;
	bool indigestion;
	float indigestionDelay = 0.3f;
	float indigestionCounter; 
	float indigestionTimer;
	int curIndigestionFrame;
	bool sharkExploded;
	float explodeTimer;
	int frameBeforeExplode;
	float indigestionTime;
	float explodingTime;
	float infatuatedTimer;
	float infatuatedTime;
	bool sharkInfatuated;
	float floatCounter;
	int floatDir = 1;
	float floatTimer;
	bool infatSet;
	Vector3 infatuatedPosition;

	/// <summary>
	/// Set by a cage or spear hit. It stops the normal frame advance and all further trigger and
	/// collision handling until InitShark clears it.
	/// </summary>
	bool disregardCollisions;
	int snubFrame;
	int typeAte = -1;
	Vector3 collisionPoint = Vector3.zero;
	Vector3 originalJumpPos = Vector3.zero;
	/// <summary>
	/// Read from the x scale only, then reused for all three axes when the scale is restored or
	/// doubled.
	/// </summary>
	float initScale;
	bool mutated;
	float mutateTimer;

	// Use this for initialization
	void Start () {
		// Emission starts off and is switched on only while indigestion runs.
		indigestionEffect.GetComponent<ParticleSystem>().enableEmission = false;
		sharkInfatuatedObject.SetActive(false);
		gpcScript = FindObjectOfType<gamePlayScript>();
		sr = gameObject.GetComponent<SpriteRenderer>();
		boundingSphere = transform.GetComponent<CircleCollider2D>();
		// In local space these offsets trace the body along the arc: y rises from 0.2 to a peak of
		// 2.15 around frames 6 to 8 and is back to 0 by frame 20, while x drifts from -0.4 to
		// -2.1.
		boundingSphereCenter[0] = new Vector2(-0.4f, 0.2f);
		boundingSphereCenter[1] = new Vector2(-0.4f, 0.35f);
		boundingSphereCenter[2] = new Vector2(-0.4f, 0.6f);
		boundingSphereCenter[3] = new Vector2(-0.4f, 1.1f);
		boundingSphereCenter[4] = new Vector2(-0.5f, 1.65f);
		boundingSphereCenter[5] = new Vector2(-0.75f, 2f);
		boundingSphereCenter[6] = new Vector2(-0.95f, 2.15f);
		boundingSphereCenter[7] = new Vector2(-1.15f, 2.15f);
		boundingSphereCenter[8] = new Vector2(-1.35f, 2.15f);
		boundingSphereCenter[9] = new Vector2(-1.45f, 2.05f);
		boundingSphereCenter[10] = new Vector2(-1.65f, 2.05f);
		boundingSphereCenter[11] = new Vector2(-1.75f, 2f);
		boundingSphereCenter[12] = new Vector2(-1.85f, 1.9f);
		boundingSphereCenter[13] = new Vector2(-2f, 1.75f);
		boundingSphereCenter[14] = new Vector2(-2.1f, 1.45f);
		boundingSphereCenter[15] = new Vector2(-2.1f, 1.25f);
		boundingSphereCenter[16] = new Vector2(-2.1f, 0.85f);
		boundingSphereCenter[17] = new Vector2(-2.1f, 0.6f);
		boundingSphereCenter[18] = new Vector2(-2.1f, 0.4f);
		boundingSphereCenter[19] = new Vector2(-2.1f, 0.15f);
		boundingSphereCenter[20] = new Vector2(-2.1f, 0.0f);
		boundingSphereCenter[21] = new Vector2(-2.1f, 0.0f);
		boundingSphereCenter[22] = new Vector2(-2.1f, 0.0f);
		boundingSphereCenter[23] = new Vector2(-2.1f, 0.0f);
		initScale = gameObject.transform.localScale.x;
	}

	void Update(){
		// After 15 seconds of mutation the scale tweens back to initScale over 0.25 s.
		if(mutated){
			mutateTimer += Time.deltaTime;
			if(mutateTimer > 15f){
				TweenScale.Begin(gameObject, 0.25f, new Vector3(initScale, initScale, initScale));				
				mutated = false;
			}
		}
	}

	public void MutateDNA(){
		mutated = true;
		mutateTimer = 0f;
		TweenScale.Begin(gameObject, 0.20f, new Vector3(initScale * 2.0f, initScale * 2.0f, initScale * 2.0f));
	}

	public bool IsMutated(){
		return mutated;
	}

	/// <summary>
	/// The result is truncated toward zero; for example, mutateTimer 3.4 gives (int)12.6 = 12.
	/// </summary>
	public int GetMutateTimeLeft(){
		return (int)(16f - mutateTimer);
	}

	void FixedUpdate () {
	
		if(inUse){
			// The collider is on only for frames 3 through 17, so hits count only in the middle of
			// the arc, and it is always off when the shark is not in use.
			if(curSharkFrame > 2 && curSharkFrame <= 17){
				boundingSphere.enabled = true;
			}
			else{
				boundingSphere.enabled = false;
			}
		}
		else{ //not in use
			boundingSphere.enabled = false;
		}
		
		//if in use is on, then move the shark sprite
		if(inUse){
			// Frames advance only while jumping and not snubbed, because a cage or spear hit hands
			// the sprite over to the snub frames below.
			if(sharkJumping && !disregardCollisions){
				sharkTimer += Time.deltaTime;
				if(sharkTimer > sharkDelay){
					sharkTimer = 0f;
					curSharkFrame++;
					// The guard keeps the index inside the 24 sprites and offsets. The counter
					// reaches 24 once so that the end checks below can fire.
					if(curSharkFrame < 24){
						sr.sprite = sharkSprites[curSharkFrame];
						boundingSphere.offset = boundingSphereCenter[curSharkFrame];
					}
					
					//check if we have jumper and play jumper noise and spawn water splash, end shark anim
					if(curSharkFrame == 15 && endSplashPlayed == false){
						GameObject newSplash1 = Instantiate(sharkSplash);
						if(!mutated){
							newSplash1.transform.position = sharkPosition + new Vector3(sharkDir * 1.5f, -0.15f, 0);
						}
						else{
							newSplash1.transform.position = sharkPosition + new Vector3(sharkDir * 3.0f, -0.15f, 0);
						}
						gpcScript.PlayLandingSplash();
						endSplashPlayed = true;
						if(jumpersAte > 1){
							gpcScript.sollavoAchievements.AteCombo();
							gpcScript.PlayComboMunch(jumpersAte); //make sound and display on screen a 'combo!' if we ate 2 or more
						}
					}

					// There are three ways to end: a normal jump frees the shark; indigestion
					// stops the animation but keeps inUse until its timer runs out; infatuation
					// shows the decoy image once, guarded by infatSet.
					if(curSharkFrame > maxSharkFrame && !indigestion && !sharkInfatuated){
						inUse = false;
						sharkJumping = false;
						endSplashPlayed = false;
						curSharkFrame = 0;
						sr.sprite = null;
					}
					if(curSharkFrame > maxSharkFrame && indigestion){
						sharkJumping = false;
						endSplashPlayed = false;
						curSharkFrame = 0;
						sr.sprite = null;
					}
					if(curSharkFrame > maxSharkFrame && sharkInfatuated && !infatSet){
						infatSet = true;
						sharkJumping = false;
						curSharkFrame = 0;
						SetInfatuationImage();
					}

					//show the negative points when you ate nothing
					if(curSharkFrame > 17 && !ateSomething && !ateSomethingAdded && !ateSomethingBad){
						ateSomethingAdded = true;
						int missPenalty = -15 * gpcScript.GetGameLevel();
						gpcScript.AddScoreBubble(missPenalty, transform.position + new Vector3(0.75f * sharkDir, 0, 0));
						gpcScript.sollavoAchievements.BadJump();
					}
					//award a tooth if we ate something
					else if(curSharkFrame >= maxSharkFrame && ateSomething){
						gpcScript.AwardTooth();
					}
				}
			}	
					
			//go to indigestion, explode, or infatuated anims and play a sound - veggie and dynamite
			if(ateSomethingBad && badItemType != -1 && ateSomethingAdded == false){
				ateSomethingAdded = true;
				if(badItemType == 1){ //indigestion - veggie jumpers
					gpcScript.sollavoAchievements.AteVeggie();
					if(!gpcScript.InstantRespawn()){
						indigestion = true;
						indigestionEffect.GetComponent<ParticleSystem>().enableEmission = true;
						indigestionTimer = 0f;
						// The shark tints green for the indigestion period.
						indigestionTime = GetDownTime(1.5f, 3.0f);
						sr.color = new Color(0f, 1f, 0f, 1.0f);
					}
				}
				if(badItemType == 2){ //explode - regular dynamite
					gpcScript.sollavoAchievements.AteDynamite();
					if(!gpcScript.InstantRespawn()){
						endSplashPlayed = true;
						sharkExploded = true;
						// The explosion is delayed: eaten at frame 10, it goes off at frame 14.
						// The clamp keeps the target at or below 23 so the equality check further
						// down can still match while frames keep advancing.
						frameBeforeExplode = curSharkFrame + 4;
						frameBeforeExplode = Mathf.Clamp(frameBeforeExplode, 0, maxSharkFrame);
					}
				}
				if(badItemType == 3){ //explode again
					gpcScript.sollavoAchievements.AteDynamite();
					if(!gpcScript.InstantRespawn()){
						endSplashPlayed = true;
						sharkExploded = true;
						frameBeforeExplode = curSharkFrame + 6;
						frameBeforeExplode = Mathf.Clamp(frameBeforeExplode, 0, maxSharkFrame);
					}
				}
				if(badItemType == 4){ //decoy - fish decoy bubbles
					if(!gpcScript.InstantRespawn()){
						infatuatedTime = helpers.RandomBetween(3.5f, 4.5f);
						sharkInfatuated = true;
					}
				}
				if(badItemType == 90){ //ufo animal laser
					if(!gpcScript.InstantRespawn()){
						endSplashPlayed = true;
						sharkExploded = true;
						// A laser hit explodes on the frame it lands.
						frameBeforeExplode = curSharkFrame;
						frameBeforeExplode = Mathf.Clamp(frameBeforeExplode, 0, maxSharkFrame);
					}
				}
			}
			
			if(indigestion){
				indigestionTimer += Time.deltaTime;
				// Particles stop 2.25 s before the shark is freed, which gives them time to die
				// out first.
				if(indigestionTimer > indigestionTime - 2.25f){
					indigestionEffect.GetComponent<ParticleSystem>().enableEmission = false;
				}
				if(indigestionTimer > indigestionTime){
					indigestion = false;
					inUse = false;
				}
			}

			if(sharkInfatuated){ //shark decoy bubbles
				infatuatedTimer += Time.deltaTime;
				// The decoy wears off: the image fades out through the coroutine and the shark is
				// freed and reset to frame 0.
				if(infatuatedTimer > infatuatedTime){
					sharkInfatuated = false;
					StartCoroutine("InfatuateFadeOut");
					infatuatedTimer = 0f;
					inUse = false;
					sharkJumping = false;
					endSplashPlayed = false;
					curSharkFrame = 0;
					sr.sprite = null;
				}
			}

			// The explosion sits at the current collider offset. Its x is multiplied by -sharkDir
			// because the shark is yawed 180° when sharkDir is 1; at frame 8 facing +1, offset
			// (-1.35, 2.15) becomes (+1.35, 2.15).
			if(sharkExploded && curSharkFrame == frameBeforeExplode){
				sharkExplode = Instantiate(sharkExplosionSystem);
				Vector3 explosionPosition = transform.position + new Vector3(boundingSphereCenter[curSharkFrame].x * (-1 * sharkDir), boundingSphereCenter[curSharkFrame].y, 0);
				sharkExplode.transform.position = explosionPosition;
                gpcScript.PlayKaboom(explosionPosition);
				explodeTimer = GetDownTime(2.5f, 3.5f);
				sr.sprite = null;
				sharkJumping = false;
				curSharkFrame = 0;
			}
			// The countdown runs only after an explosion sets it above 0. When it hits 0, the
			// shark is released.
			if(explodeTimer > 0){
				explodeTimer -= Time.deltaTime;
				if(explodeTimer <= 0f){
					explodeTimer = 0f;
					sharkExploded = false;
					inUse = false;
				}
			}			
		}
		
		// While the decoy image shows, floatCounter swings between about ±0.15 in steps of 0.015,
		// and the shark bobs 0.0015 units per step in the same direction.
		if(sharkInfatuated && sharkInfatuatedObject.activeInHierarchy){
			floatCounter += 0.015f * floatDir;
			if(floatCounter > 0.15f || floatCounter < -0.15f){
				floatDir *= -1;
			}

			Vector3 curPos = transform.position;
			curPos.y += 0.0015f * floatDir;
			transform.position = curPos;

		}

		//when player gets hit, don't allow collisions to matter, reset snub frame
		//move shark sprite down at resonable speed until cliff bottom
		if(disregardCollisions){
			// The hit penalty is given once: at level 2 it is -150 × 2 = -300. Because it sets
			// ateSomethingAdded, it also suppresses the miss penalty and any bad-item outcome.
			if(!ateSomethingAdded){
				int hitPenalty = -150 * gpcScript.GetGameLevel();
				gpcScript.AddScoreBubble(hitPenalty, transform.position + new Vector3(0.75f * sharkDir, 0, 0));
				ateSomethingAdded = true;
			}

			// The offset moves the collider far from the body, so a re-enabled collider still
			// overlaps nothing nearby.
			boundingSphere.offset = new Vector2(150f, 150f);

			Vector3 curPos = transform.position;
			// While the snub frames show, the shark slides down at 3.5 units per second.
			if(snubFrame < 6){
				sr.sprite = snubShark[snubFrame];
				curPos.y -= (Time.deltaTime * 3.5f);
				transform.position = curPos;
			}

			// The splash plays once the shark drops within 0.45 units above where the jump began.
			if(curPos.y < originalJumpPos.y + 0.45f && endSplashPlayed == false){
				endSplashPlayed = true;
				GameObject newSplash2 = Instantiate(sharkSplash);
				newSplash2.transform.position = transform.position + new Vector3(0, -0.6f, 0);
				gpcScript.PlayLandingSplash();
			}

			// Snub frames advance only after the splash; once past frame 5, the shark is cleared
			// and freed.
			if(endSplashPlayed){
				sharkTimer += Time.deltaTime;
				if(sharkTimer > sharkDelay){
					sharkTimer = 0f;
					snubFrame++;
					if(snubFrame > 5){
						sr.sprite = null;
						sharkJumping = false;
						curSharkFrame = 0;
						inUse = false;
					}
				}
			}				
		}
	}

	/// <summary>
	/// The decoy image fades in from alpha 0 over 0.35 s, offset from the decoy's position.
	/// Rotation is zeroed so the image is never mirrored.
	/// </summary>
	void SetInfatuationImage(){
		sr.sprite = null;
		transform.eulerAngles = new Vector3(0, 0, 0);		
		TweenAlpha.Begin(sharkInfatuatedObject, 0f, 0f);
		sharkInfatuatedObject.SetActive(true);
		sharkInfatuatedObject.transform.position = infatuatedPosition + new Vector3(-1.25f, -0.15f, 0f);		
		TweenAlpha.Begin(sharkInfatuatedObject, 0.35f, 1f);
		sharkEmotes.SetActive(true);
	}

	/// <summary>
	/// It waits 0.5 s so the 0.35 s fade finishes before the object is deactivated.
	/// </summary>
	IEnumerator InfatuateFadeOut(){
		sharkEmotes.SetActive(false);
		TweenAlpha.Begin(sharkInfatuatedObject, 0.35f, 0f);
		yield return new WaitForSeconds(0.5f);		
		sharkInfatuatedObject.SetActive(false);
	}

	/// <summary>
	/// The added delay grows with level, as level / 10 clamped to the range 0.25 to 4. At level 5,
	/// the range 1.5 to 3.0 becomes 2.0 to 3.5; level 1 adds 0.25 and level 50 adds 4.
	/// </summary>
	float GetDownTime(float min, float max){
		float timer = helpers.RandomBetween(min, max);
		float levSlow = gpcScript.GetGameLevel() / 10.0f;		
		levSlow = Mathf.Clamp(levSlow, 0.25f, 4.0f);
		timer += levSlow;
		return timer;
	}

	/// <summary>
	/// Call this to start each jump; it clears the per-jump flags. Indigestion, explosion and
	/// mutation state are left as they are.
	/// </summary>
	public void InitShark(Vector3 pos){
		typeAte = -1;
		infatSet = false;
		sr.color = new Color(1f, 1f, 1f, 1f);
		ateSomethingBad = false;
		badItemType = -1;
		sharkPosition = pos;
		originalJumpPos = pos;
		gameObject.transform.position = sharkPosition;
		inUse = true;
		sharkJumping = true;
		endSplashPlayed = false;
		curSharkFrame = 0;
		ateSomething = false;
		ateSomethingAdded = false;
		curSharkFrame = 0;
		jumpersAte = 0;
		sharkInfatuated = false;
		disregardCollisions = false;
		// On the right side (x ≥ 0) the shark faces left with no rotation and is nudged 0.25 right
		// and down. Otherwise it is yawed 180° to mirror the sprite and collider offsets, and
		// nudged left and down.
		if(pos.x >= 0){
			sharkDir = -1;
			gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
			Vector3 temp = gameObject.transform.position;
			temp.x += 0.25f;
			temp.y -= 0.25f;
			transform.position = temp;
		}
		else{
			sharkDir = 1;
			gameObject.transform.eulerAngles = new Vector3(0, 180, 0);
			Vector3 temp = gameObject.transform.position;
			temp.x -= 0.25f;
			temp.y -= 0.25f;
			transform.position = temp;
		}
	}

	public int GetSharkDir(){
		return sharkDir;
	}

	public bool IsIndigested(){
		return indigestion;
	}

	public bool IsExploded(){
		if(sharkExploded){
			return true;
		}
		return false;
	}

	public bool IsInfatuated(){
		if(sharkInfatuated){
			return true;
		}
		return false;
	}

	void OnTriggerEnter2D(Collider2D otherCollider){
		// A decoy counts only if it is not already popping. Its position is stored for the
		// infatuation image.
		if(!disregardCollisions){ //make sure shark and other collider have not already hit something... prevents multi hits
			//possibility to hit, not just when in use
			if (otherCollider.gameObject.tag == "decoyCollider") {
				if(otherCollider.gameObject.GetComponent<decoyScript>().IsNotPopping()){
					ateSomethingBad = true;
					otherCollider.gameObject.GetComponent<decoyScript>().SharkHit();
					badItemType = 4; //decoy
					sharkInfatuated = true;
					infatuatedPosition = otherCollider.transform.position;
				}
			}
			if(otherCollider.gameObject.tag == "dynamiteCollider"){ //dynamite jumper
				ateSomethingBad = true;
				otherCollider.gameObject.GetComponent<dynamiteScript> ().ate = true;
				badItemType = 3;
			}
			if(otherCollider.gameObject.tag == "ufoLaser"){ //ufo laser
				ateSomethingBad = true;
				// This is the same mirrored-offset position used for explosions in FixedUpdate.
				Vector3 explosionPosition = transform.position + new Vector3(boundingSphereCenter[curSharkFrame].x * (-1 * sharkDir), boundingSphereCenter[curSharkFrame].y, 0);				
				otherCollider.gameObject.GetComponent<ufoLaserScript>().HitPlayer(explosionPosition);
				badItemType = 90;
			}
			
			// Cage and spear hits snap the shark just short of the object and start the snub fall.
			// Retagging the cage stops it from matching this check again.
			if(otherCollider.gameObject.tag == "cage"){
				disregardCollisions = true;
				collisionPoint = otherCollider.gameObject.transform.position;
				transform.position = collisionPoint + new Vector3(-0.35f * sharkDir, 0f, 0f);
				boundingSphere.enabled = false;
				snubFrame = 0;
				otherCollider.gameObject.tag = "cageBrokenByShark";
				gpcScript.sollavoAchievements.NoseBrokeCage();
			}
			if(otherCollider.gameObject.tag == "spear"){ //spear
				gpcScript.PlaySpearHit();
				disregardCollisions = true;
				collisionPoint = otherCollider.gameObject.transform.position;
				transform.position = collisionPoint + new Vector3(-0.35f * sharkDir, 0f, 0f);
				boundingSphere.enabled = false;
				snubFrame = 0;
				otherCollider.gameObject.GetComponent<spearScript>().KillSpear();
			}
		}
	}

	void OnCollisionEnter2D(Collision2D otherCollider){
		// Bad jumpers set badItemType for FixedUpdate. Good ones count toward the combo and pick
		// an achievement by type code. The munch sound plays for both.
		if(!disregardCollisions){
			if(otherCollider.gameObject.tag == "Jumper"){ //normal jumper
				int jumperType = otherCollider.gameObject.GetComponent<JumperScript>().jumperType;
				if(jumperType == veggieJumper || jumperType == dynamiteJumper){ //dynamite and veggie jumper
					ateSomethingBad = true;
					otherCollider.gameObject.GetComponent<JumperScript> ().ate = true;
					otherCollider.gameObject.GetComponent<JumperScript> ().ateBad = true;
					if(jumperType == veggieJumper){
						badItemType = 1;
					}
					if(jumperType == dynamiteJumper){
						badItemType = 2;
					}
				}
				else{ //normals jumpers and crew
					otherCollider.gameObject.GetComponent<JumperScript>().ate = true;
					jumpersAte++;
					ateSomething = true;
					typeAte = jumperType;
					if (jumperType == crew) {
						gpcScript.sollavoAchievements.AteCrew();
					} else if (jumperType == medic) {
						gpcScript.sollavoAchievements.AteMedic();
					} else if (jumperType == priest) {
						gpcScript.sollavoAchievements.AtePriest();
					} else if (jumperType == harpooner) {
						gpcScript.sollavoAchievements.AteHarpooner();
					} else if (star1 <= jumperType && jumperType <= star3) {
						gpcScript.sollavoAchievements.AteStar();
					} else {
						gpcScript.sollavoAchievements.AteJumper();
					}
				}
				gpcScript.PlayMunch();
			}
		}
	}
}
