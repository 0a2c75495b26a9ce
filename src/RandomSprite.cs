using UnityEngine;

/// <summary>
/// Gives the first child SpriteRenderer a random sprite from spriteList on Awake, and again on each
/// enable when randomOnEnable is set.
/// </summary>
public class RandomSprite : MonoBehaviour {

	public Sprite[] spriteList;
    public bool randomOnEnable;
	SpriteRenderer SR;

    void OnEnable()
    {
        if (randomOnEnable)
        {
            // The int overload of Random.Range excludes its maximum, so with 3 sprites the index
            // is 0, 1 or 2.
            SR.sprite = spriteList[Random.Range(0, spriteList.Length)];
        }
    }

    void Awake () {
		// Awake runs before the first OnEnable, so SR is set by the time OnEnable reads it.
		SR = GetComponentInChildren<SpriteRenderer> ();
		SR.sprite = spriteList [Random.Range (0, spriteList.Length)];
	}
	
}
