/*
 * Moves a projectile along its local right axis every physics step. On a trigger contact it
 * damages a Creature (with optional half-damage splash) or a Container, spawns short-lived
 * particles, plays a sound and deactivates itself. OnEnable plays the launch sound each time the
 * object is activated.
 */
using UnityEngine;

public class ArrowForTrap : MonoBehaviour {

	public bool exploration;
	public GameObject DestroyParticles;
	Rigidbody2D rigid;
	public int damage = 1;
	public float speed = 1;

	public AudioClip initSound, destroySound;

	SFXController SFX;

	void Awake()
	{
		rigid = GetComponent<Rigidbody2D> ();
		SFX = FindObjectOfType<SFXController>();
	}

	void OnEnable () {
        if (SFX && initSound)
        {
            SFX.PlaySFX(initSound, transform.position);
        }
    }

    void FixedUpdate () {
		// Speed is scaled by fixedDeltaTime, so speed 50 with a 0.02 step gives a velocity of 1
		// unit per second.
		rigid.velocity = transform.right * speed * Time.fixedDeltaTime;
	}

	void OnTriggerEnter2D (Collider2D coll) {		
		if (coll.GetComponent <Creature> ()) {
			coll.GetComponent<Creature> ().SetDamage (damage, 1, true);

			if (exploration) {
				// Splash reaches 1 unit. damage/2 is integer division, so damage 3 splashes 1 and
				// damage 1 splashes 0.
				Collider2D[] colls = Physics2D.OverlapCircleAll (transform.position, 1f);
				foreach (Collider2D col in colls) {
					if (col.GetComponent<Creature> () && col != coll) {
						col.GetComponent<Creature> ().SetDamage (damage/2, 1, true);
					}

				}
			}

		} else if (coll.GetComponent<Container> ()) {
			coll.GetComponent<Container> ().SetDamage (1, true);
		}
		else if (coll.GetComponent<ArrowForTrap>()){
			// Arrows ignore each other, and this return skips the effects and deactivation below.
			return;
		}


		// Any other collider also reaches this point and ends the arrow.
		if (DestroyParticles) {
			Destroy(Instantiate(DestroyParticles, transform.position, Quaternion.identity), 2);
		}

        if (SFX && destroySound)
        {
            SFX.PlaySFX(destroySound, transform.position);
        }

        gameObject.SetActive (false);
	}
}
