using UnityEngine;

public class RayParticleDamage : MonoBehaviour {
	public c.Factions targets;
	public float damage;
	
	void OnParticleCollision(GameObject other)
    {
        if (other.GetComponent<Creature>() || other.GetComponent<Container>())
        {
            // SendMessage reaches every SetDamage(float) on the object, and by default it logs an
            // error if there is no receiver.
            other.SendMessage("SetDamage", damage);
        }
    }
}
