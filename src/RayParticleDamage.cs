using UnityEngine;

/// <summary>
/// Deals a fixed damage to any Creature or Container hit by this object's particles.
/// </summary>
public class RayParticleDamage : MonoBehaviour {
	public C.Factions targets;
	public float damage;
	
	void OnParticleCollision(GameObject other)
    {
        if (other.GetComponent<Creature>() || other.GetComponent<Container>())
        {
            // SendMessage calls a method named SetDamage on the hit object's components, passing
            // the float damage.
            other.SendMessage("SetDamage", damage);
        }
    }
}
