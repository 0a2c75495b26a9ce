using UnityEngine;

/// <summary>
/// Stores a C.Factions value and a damage amount passed in through Init.
/// </summary>
public class ParticleTrigger : MonoBehaviour {

	private C.Factions parent;
	private float damage;

	public void Init(C.Factions parent, float damage){
		this.parent = parent;
		this.damage = damage;
	}
}
