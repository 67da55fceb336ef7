/*
 * Drives one reusable sea mine through a state machine. DropMine places it and selects the reset
 * state; Update then reinitialises effects and sound, lets physics drop it with a random gravity
 * until it splashes and settles at y -2.25, bobs it for a random delay, lights five sparks at
 * random intervals, explodes, and finally marks itself free. FixedUpdate grows the sprite while it
 * falls, and IsInUse tells a caller whether this mine is mid-cycle. Every sound is skipped while
 * gameSettingsObject.fxMuted is set.
 */
using UnityEngine;

public class mineScript : MonoBehaviour {

#region enums
	/// <summary>
	/// States are visited in declared order, and each drop starts again at reset.
	/// </summary>
	private enum MineState
	{
		reset,
		falling,
		floating,
		exploding,
		endOfLife
	}
#endregion
	
#region private_vars
	gamePlayScript gpcScript = null;
	
public Sprite fallingMine = null;
public Sprite landedMine = null;

public GameObject electricalSystem = null;
public GameObject explodeSystem = null;
public GameObject splashSystem = null;
public GameObject splashSystem2 = null;
public GameObject[] sparks;

public AudioClip[] sparkSounds;
public AudioClip[] fallingSounds;
public AudioClip splashSound;
public AudioClip explodeSound;
public AudioClip arcing;
	
SpriteRenderer sr = null;
Vector3 pos;
/// <summary>
/// Position the mine waits at before its first DropMine.
/// </summary>
Vector3 idlePos = new Vector3(0f,12f,4.35f);
int floatDir = 1;
float scale = 0f;
bool splashPlayed = false;
float floatCounter = 0f;
float floatTimer = 0f;
float explodeDelay = 4f;
float sparkTimer = 0f;
int sparkCount = 0;
float sparkDelay = 0f;
bool exploded = false;

bool isAlive = false;
MineState curState = MineState.reset;
#endregion
	
#region audio
AudioSource arcAudio;
AudioSource fallingAudio;
#endregion
	
#region start_loop
	void Awake()
	{
		gpcScript = FindObjectOfType<gamePlayScript> ();
	}
	void Start () {
		
		sr = GetComponent<SpriteRenderer>();
		
		electricalSystem.gameObject.SetActive(false);
		explodeSystem.gameObject.SetActive(false);
		splashSystem.gameObject.SetActive(false);
		splashSystem2.gameObject.SetActive(false);
		// Requires at least five entries in sparks; the spark sequence uses the same five.
		for(int i = 0;i<5;i++)
		{
			sparks[i].gameObject.SetActive(false);
		}
		
		// Needs at least three AudioSources: the first plays one-shot effects through
		// GetComponent, the second the arcing sound and the third the falling clips.
		AudioSource[] arr = GetComponents<AudioSource>();
		
		arcAudio = arr[1];
		fallingAudio = arr[2];
		
		isAlive = false;
		
		transform.position = idlePos;
	}
	
#endregion
	
#region public_methods
	public bool IsInUse()
	{
		if(isAlive)
		{
			return true;
		}
		return false;
	}
	
	public void DropMine(Vector3 pos)
	{
		// A fixed depth replaces the caller's z.
		pos.z = 1.35f;
		transform.position = pos;
		// The actual setup happens on the next Update, in the reset case.
		curState = MineState.reset;
		isAlive = true;
	}
#endregion
	
#region fixed_loop
	void FixedUpdate()
	{
		if(isAlive)
		{
			switch(curState)
			{
				case MineState.falling:
				// Grows from 0.2 by a third per second, so full size takes about 2.4 s of falling
				// unless landing sets it to 1 first.
				scale+= (Time.deltaTime/3f);
				scale = Mathf.Clamp(scale,0f,1f);
				transform.localScale = new Vector3(scale,scale,scale);
				break;
			}
		}
	}
#endregion
	
#region update_loop
	void Update()
	{
		if(isAlive)
		{
			switch(curState)
			{
				case MineState.reset:
				arcAudio.Stop();
				GetComponent<Collider2D>().enabled = false;
				// Landing sets gravity to 0, so it has to be restored on every drop; the random
				// value varies the fall speed.
				GetComponent<Rigidbody2D>().gravityScale = helpers.RandomBetween(0.85f,1f);
				gameObject.GetComponent<Renderer>().material.color = new Color(1f,1f,1f,1f);
				splashSystem.GetComponent<ParticleSystem>().time = 0f;
				splashSystem.gameObject.SetActive(false);
				splashSystem2.GetComponent<ParticleSystem>().time = 0f;
				splashSystem2.gameObject.SetActive(false);
				explodeSystem.GetComponent<ParticleSystem>().time = 0f;
				explodeSystem.gameObject.SetActive(false);
				electricalSystem.GetComponent<ParticleSystem>().time = 0f;
				electricalSystem.gameObject.SetActive(false);
				for(int i = 0;i<5;i++)
				{
					sparks[i].GetComponent<ParticleSystem>().time = 0f;
					sparks[i].gameObject.SetActive(false);
				}
				scale = 0.2f;
				transform.localScale = new Vector3(scale,scale,scale);
				sr.sprite = fallingMine;
				splashPlayed = false;
				floatDir = 1;
				floatCounter = 0f;
				floatTimer = 0f;
				// Bobbing time before the sparks begin, drawn between 2.5 and 5.
				explodeDelay = helpers.RandomBetween(2.5f,5f);
				sparkTimer = 0f;
				sparkCount = 0;
				exploded = false;
				sparkDelay = helpers.RandomBetween(0.1f,0.3f);
				
				if(!gpcScript.gameSettingsObject.fxMuted)
				{
					// The random float is truncated to an int to index fallingSounds.
					fallingAudio.clip = fallingSounds[(int)(helpers.RandomBetween(0f,2f))];
					fallingAudio.Play();
				}
				
				curState = MineState.falling;
				break;
				
				case MineState.falling:
				// splashPlayed makes the splash fire once while the mine sinks between -1.85 and
				// -2.25.
				if(transform.position.y<-1.85&&!splashPlayed)
				{
					fallingAudio.Stop();
					splashPlayed = true;
					splashSystem.gameObject.SetActive(true);
					
					splashSystem2.gameObject.SetActive(true);
					if(!gpcScript.gameSettingsObject.fxMuted)
					{
						GetComponent<AudioSource>().PlayOneShot(splashSound);
					}
				}
				// Landing stops physics, pins the mine at -2.25 and shows it full size and
				// translucent with the electrical effect on.
				if(transform.position.y<-2.25f)
				{
					GetComponent<Rigidbody2D>().gravityScale = 0f;
					GetComponent<Rigidbody2D>().velocity = Vector2.zero;
					
					pos = transform.position;
					pos.y = -2.25f;
					transform.position = pos;
					
					scale = 1f;
					transform.localScale = new Vector3(scale,scale,scale);
					sr.sprite = landedMine;
					gameObject.GetComponent<Renderer>().material.color = new Color(1f,1f,1f,0.35f);
					curState = MineState.floating;
					
					electricalSystem.gameObject.SetActive(true);
					if(!gpcScript.gameSettingsObject.fxMuted)
					{
						arcAudio.Play();
					}
				}
				
				break;
				
				case MineState.floating:
				// The collider is on only while floating or exploding; reset and endOfLife turn it
				// off.
				GetComponent<Collider2D>().enabled = true;
				// Steps 0.015 per frame and reverses past ±0.15: from 0 it flips after 11 frames,
				// then about every 22. Both this and the 0.0015 bob are counted per frame, not per
				// second.
				floatCounter+= (0.015f*floatDir);
				if(floatCounter>0.15f){floatDir*=-1;}
				if(floatCounter<-0.15f){floatDir*=-1;}
				
				pos = transform.position;
				pos.y+= (0.0015f*floatDir);
				transform.position = pos;
				
				floatTimer+=Time.deltaTime;
				if(floatTimer>explodeDelay)
				{
					curState = MineState.exploding;
				}
				
				break;
				
				case MineState.exploding:
				sparkTimer+=Time.deltaTime;
				// Each spark waits its own random delay, and sparks are lit in order from
				// sparks[0].
				if(sparkTimer>sparkDelay)
				{
					sparkTimer = 0f;
					if(sparkCount<5)
					{
						int randomClip = (int)(helpers.RandomBetween(0f,2f));
						if(!gpcScript.gameSettingsObject.fxMuted)
						{
							GetComponent<AudioSource>().PlayOneShot(sparkSounds[randomClip]);
						}
						
						sparks[sparkCount].gameObject.SetActive(true);
						
						sparkDelay = helpers.RandomBetween(0.1f,0.35f);	
						sparkCount+=1;	}
				}
				// After the fifth spark the explosion effect plays and the mine turns fully
				// transparent.
				if((sparkCount>4)&&!exploded)
				{
					
					arcAudio.Stop();
					
					explodeSystem.gameObject.SetActive(true);
					if(!gpcScript.gameSettingsObject.fxMuted)
					{
						GetComponent<AudioSource>().PlayOneShot(explodeSound);
					}
					
					gameObject.GetComponent<Renderer>().material.color = new Color(1f,1f,1f,0f);
					electricalSystem.gameObject.SetActive(false);
					curState = MineState.endOfLife;
				}
				break;
				
				case MineState.endOfLife:
				// Clearing isAlive stops both update loops and makes IsInUse false, so the mine
				// can be dropped again.
				isAlive = false;
				GetComponent<Collider2D>().enabled = false;
				break;
			}
		}
	}
#endregion
}
