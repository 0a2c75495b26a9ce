/*
 * Links a trigger area to an IUO component on this object or its children. When the player enters
 * and the IUO's Condition accepts them, it registers with GameManager and sets the IUO's target.
 * OnUse plays a sound and forwards to the IUO, while leaving or being destroyed passes it to
 * GameManager.CheckIUO.
 */
using UnityEngine;

public class UsableObject : MonoBehaviour
{

    public Sprite Icon;
    public AudioClip SFX_OnUse;
    public AudioClip SFX_OnTriggerEnter;

    GameManager GM;
    SFXController SFX;

    [HideInInspector]
    public IUO _IUO;

    public bool disableButtonOnUse=true;

    void Awake()
    {
        GM = FindObjectOfType<GameManager>();
        _IUO = GetComponentInChildren<IUO>();
        SFX = FindObjectOfType<SFXController>();
    }

    void Start()
    {
        // Start runs after every Awake, so the IUO has been found before it is initialised and
        // given this back-reference.
        _IUO.Initialize();
        _IUO.UO = this;
    }


    public void OnUse()
    {
        // Use is refused while the target has no HP left. This reads target, so a trigger enter
        // must have set it first.
        if (_IUO.target.HP_cur <= 0)
            return;

        if (!SFX && GM.SFX)
        {
            SFX = GM.SFX;
        }
        if (SFX && SFX_OnUse)
        {
            SFX.PlaySFX(SFX_OnUse, transform.position);
        }
        _IUO.OnUse();
    }



    void OnTriggerEnter2D(Collider2D collision)
    {
        

        if (collision.tag == "Player" && _IUO.Condition(collision.GetComponent<Creature>()))
        {
            if (SFX && SFX_OnTriggerEnter)
            {
                SFX.PlaySFX(SFX_OnTriggerEnter, SFX.transform.position);
            }
            GM.SetIUO(this);
            _IUO.target = collision.GetComponent<Creature>();
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        // Only the creature that became the target clears it, so another player collider leaving
        // has no effect.
        if (collision.tag == "Player" && collision.GetComponent<Creature>()==_IUO.target)
        {
            _IUO.target = null;
            GM.CheckIUO(this);
            _IUO.OnExit();
        }
    }
    void OnDestroy()
    {
        GM.CheckIUO(this);
    }
}
