using UnityEngine;

public class ParticleTrigger : MonoBehaviour {

	private c.Factions parent;
	private float damage;

	public void Init(c.Factions parent, float damage){
		this.parent = parent;
		this.damage = damage;
	}
}
