/*
 * Runs a helicopter arrival. Run, which is also bound to the R key, places the helicopter at the
 * right and starts its sound. FixedUpdate then flies it left to about x 0.1 and lowers it toward y
 * -0.52 while slowing the propeller and rotor. Finally it fades the sound to a quarter. Update
 * spins both parts every frame by their current speeds, in degrees per frame rather than per
 * second.
 */
using UnityEngine;

public class coptorScript : MonoBehaviour
{
    public AudioSource asrc;
    public GameObject rotor, prop;
    int animStep;
    float propSpeed = 35f;
    float rotorSpeed = 45f;
	// Use this for initialization
	void Start ()
	{

	}
	public void Run()
	{
		animStep = 0;
		propSpeed = 35f;
		rotorSpeed = 45f;
		transform.position = new Vector3(8.25f, 0.48f, -5f);
		// animStep becomes 1, which starts the horizontal leg in FixedUpdate.
		animStep ++;
		asrc.Play();
		TweenVolume.Begin(asrc.gameObject, 0.25f, 1f);
	}
	// Update is called once per frame
	void Update ()
	{
        if (Input.GetKeyDown(KeyCode.R))
        {
            Run();
        }
        Vector3 propRot = prop.transform.eulerAngles;
        propRot.z += propSpeed;
        prop.transform.eulerAngles = propRot;
        Vector3 rotorRot = rotor.transform.eulerAngles;
        rotorRot.y += rotorSpeed;
        rotor.transform.eulerAngles = rotorRot;
	}
    void FixedUpdate()
    {
        if (animStep == 1)
        {
            Vector3 coptorPos = transform.position;
            if (coptorPos.x > 0.12f)
            {
                coptorPos.x -= Time.deltaTime*7;
                transform.position = coptorPos;
                if (coptorPos.x < 0.1f)
                {
                    animStep = 2;
                }
            }
        }
        if (animStep == 2)
        {
            Vector3 coptorPos = transform.position;
            if (coptorPos.y > -0.54f)
            {
                coptorPos.y -= Time.deltaTime;
                transform.position = coptorPos;
                propSpeed -= 0.35f;
                rotorSpeed -= 0.6f;
                if (coptorPos.y < -0.52f)
                {
                    animStep = 3;
                }
            }
        }
        if (animStep == 3)
        {
            TweenVolume.Begin(asrc.gameObject, 0.65f, 0.25f);
            // Moving to 4 leaves every branch, so the fade starts only once per Run.
            animStep ++;
        }
    }
}
