/*
 * A pickup lying in the world. On Start it plays its drop sound, shows either the item icon or, by
 * chance, a recipe frame, jitters its Value and is pushed off in a random direction. Stop freezes
 * it in place and loops an idle animation while the scene's loot count and frame rate allow. When
 * the player touches it, OnTriggerEnter2D applies its effect (gold, crystal, health, stamina, an
 * item or recipe, or an event item) and destroys it, unless an item does not fit into the
 * inventory. Every drop shares GameManager's activeLoot counter, and isActiveLoot keeps that
 * counter balanced.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;

public class ItemDrop : MonoBehaviour
{

    /// <summary>
    /// The effect decides what a pickup does. Value is the amount given for gold, HP and stamina;
    /// the item fields are used by ADD_ITEM and EVENT.
    /// </summary>
    public enum dropEffect { NONE, ADD_HP, ADD_ST, ADD_GOLD, ADD_ITEM, EXPLOSION, EVENT, ADD_CRYSTALL }

    public dropEffect effect;
    public int Value;

    [Space(10)]
    public ItemEquip equipItem;
    public ItemTrash trashItem;
    public ItemUsable usableItem;
    public GameObject RecipeBackground;
    public bool CanBeRecipe;
    /// <summary>
    /// Set by Init when this drop turned into a recipe. Picking it up then unlocks the item instead
    /// of adding it to the inventory.
    /// </summary>
    bool recipe = false;

    public bool isPlayerDrop;

    [Space(10)]
    public AudioClip SFX_OnDrop;
    public AudioClip SFX_OnGet;

    Rigidbody2D rigid;
    SFXController SFX;
    GameManager GM;
    PopupTextManager Popup;
    Animation anim;
    /// <summary>
    /// True only while this drop is counted in GM.activeLoot, so the count is lowered once on
    /// pickup.
    /// </summary>
    bool isActiveLoot = false;

    public int PricePerUnit=1;
    /// <summary>
    /// Cleared for a moment after Start (see NotActive) and set again by Stop.
    /// </summary>
    bool canGet = true;

    void Awake()
    {

        rigid = GetComponent<Rigidbody2D>();
        SFX = FindObjectOfType<SFXController>();
        // Awake needs an object tagged "GameController" that carries both GameManager and
        // PopupTextManager.
        GM = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
        Popup = GM.GetComponent<PopupTextManager>();
        anim = GetComponent<Animation>();
        
        
    }

    void Start()
    {
        // Init runs before Value is jittered. When Value is above 1 it moves by a floored random
        // offset between −Value/2 and Value/2: Value 10 ends up between 5 and 15, and Value 3
        // between 1 and 4. A Value of 1 or less is left as it is.
        Init(1f);
        if (Value > 1)
            Value += Mathf.FloorToInt(Random.Range((float)-Value / 2, Value / 2f));

        // Pickup stays blocked for the first 0.05 seconds after spawning.
        StartCoroutine(NotActive());
    }


    /// <summary>
    /// str scales the random push given in RigidUp. Only the first non-null field among equipItem,
    /// trashItem and usableItem is shown, checked in that order.
    /// </summary>
    public void Init(float str)
    {
        if (!SFX)
        {
            SFX = FindObjectOfType<SFXController>();
        }
       
            SFX.PlaySFX(SFX_OnDrop, transform.position);
        
        
        if (equipItem != null)
        {
            // Cheap equipment (base price below 450) lowers the roll and expensive equipment
            // (above 800) raises it. Against the 0.08 threshold this gives chances of about 10.5%,
            // 8% and 6% for cheap, middle and expensive items.
            float rnd = Random.value;
            if (equipItem.PriceNormal < 450)
                rnd -= 0.025f;
            else
            if (equipItem.PriceNormal > 800)
                rnd += 0.020f;

            // A recipe needs a drop that did not come from the player, and an item whose name key
            // in PlayerPrefs is still 0, which is also what GetInt returns for a key that was
            // never saved.
            if (rnd < 0.08f && !isPlayerDrop && PlayerPrefs.GetInt(equipItem.Name) == 0)
            {
                // The frame is created under the first SpriteRenderer. The indices below assume
                // the drop's first child holds that renderer, that the frame becomes its first
                // child, and that the icon renderer sits two levels inside the frame. The holder's
                // own sprite is cleared and made transparent.
                Instantiate(RecipeBackground, GetComponentInChildren<SpriteRenderer>().transform);
                transform.GetChild(0).localPosition = Vector2.zero;
                transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = null;
                transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.clear;
                transform.GetChild(0).GetChild(0).localPosition = Vector2.zero;
                transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = equipItem.Icon;
                recipe = true;
                // Usable items check this value to keep 300 seconds between recipes; the equipment
                // branch sets it but does not check it.
                PlayerPrefs.SetFloat("lastRecipeTime", Time.time);
            }
            else
            {
                
                GetComponentInChildren<SpriteRenderer>().sprite = equipItem.Icon;
                
            }
        }
        else if (trashItem != null)
        {
            GetComponentInChildren<SpriteRenderer>().sprite = trashItem.Icon;
        }
        else if (usableItem != null)
        {
            float rnd = Random.value;
            // Usable items use a flat 8% roll with no price adjustment. They also need CanBeRecipe
            // and at least 300 seconds of Time.time since lastRecipeTime.
            if (rnd < 0.08f && !isPlayerDrop && CanBeRecipe && (PlayerPrefs.GetInt(usableItem.Name) ==0)  && ((Time.time - PlayerPrefs.GetFloat("lastRecipeTime"))>300f))
            {
                Instantiate(RecipeBackground, GetComponentInChildren<SpriteRenderer>().transform);
                transform.GetChild(0).localPosition = Vector2.zero;
                transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = null;
                transform.GetChild(0).GetComponent<SpriteRenderer>().color = Color.clear;
                transform.GetChild(0).GetChild(0).localPosition = Vector2.zero;
                transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = usableItem.Icon;
                recipe = true;
                PlayerPrefs.SetFloat("lastRecipeTime", Time.time);
            }
            else
            {
                GetComponentInChildren<SpriteRenderer>().sprite = usableItem.Icon;
            }
        }

        // Every drop gets the push, including drops that have no item.
        RigidUp(str);
        
    }


    public void RigidUp(float str)
    {
        // Each axis is drawn between −0.8 and 0.8 before scaling, so a push can be almost zero and
        // is strongest along the diagonals. With str 2 it reaches up to 1.6 per axis.
        Vector2 dir = new Vector2(Random.Range(-0.8f, 0.8f), Random.Range(-0.8f, 0.8f));
        dir *= str;
        rigid.AddForce(dir,ForceMode2D.Impulse);
    }

    public void Stop()
    {
       
        // This check lets the body run once per freeze; later calls while the drop is frozen do
        // nothing.
        if (rigid.constraints != (RigidbodyConstraints2D.FreezePosition | RigidbodyConstraints2D.FreezeRotation))
        {
            rigid.constraints = (RigidbodyConstraints2D.FreezePosition | RigidbodyConstraints2D.FreezeRotation);

            canGet = true;

            
            // The idle loop is skipped when more than 28 drops are already counted or the frame
            // rate is below 25. Because a drop is only counted at 28 or fewer, no more than 29 are
            // counted through this path.
            if (GM.activeLoot > 28 || GM.fps<25)
            {
                anim.Stop();
                
            }           
            else
            {
                GM.activeLoot++;
                isActiveLoot = true;
                anim.clip = anim.GetClip("drop_idle");
                anim.wrapMode = WrapMode.Loop;
                anim.Play();
            }
        }
        
    }

    public IEnumerator NotActive()
    {
        canGet = false;
        yield return new WaitForSeconds(0.05f);
        canGet = true;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        // Colliders not tagged Player are ignored, and so is any touch made before pickup is
        // allowed.
        if (coll.tag == "Player" && canGet)
        {
            Character chr = coll.GetComponent<Character>();
            switch (effect)
            {
                case dropEffect.ADD_GOLD:
                    GM.AddMoney(Value);
                    SFX.PlaySFX(SFX_OnGet, transform.position);
                    Popup.CreatePopupText(Camera.main.WorldToScreenPoint(transform.position), "+" + Value.ToString(), Color.white);
                    break;
                case dropEffect.ADD_CRYSTALL:
                    // A crystal always adds 1, whatever Value holds. It is also counted in
                    // GM.curGems and in the saved crystallsCounter.
                    GM.AddCrystall(1);
                    SFX.PlaySFX(SFX_OnGet, transform.position);
                    GM.curGems++;
                    PlayerPrefs.SetInt("crystallsCounter", PlayerPrefs.GetInt("crystallsCounter") + 1);
                    Popup.CreatePopupText(Camera.main.WorldToScreenPoint(transform.position), LanguageManager.Instance.GetTextValue("crystal"), new Color(0.1f,1f,0.2f,1f),1.5f);
                    break;
                case dropEffect.ADD_HP:
                    // HP HEAL
                    SFX.PlaySFX(SFX_OnGet, transform.position);
                    // Adds the jittered Value to the character's current HP.
                    chr.HP_cur += Value;
                    Popup.CreatePopupText(Camera.main.WorldToScreenPoint(transform.position), "+" + Value.ToString()+"HP", Color.green);
                    break;
                case dropEffect.ADD_ST:
                    // MP HEAL
                    SFX.PlaySFX(SFX_OnGet, transform.position);
                    chr.ST_cur += Value;
                    Popup.CreatePopupText(Camera.main.WorldToScreenPoint(transform.position), "+" + Value.ToString() + "MP", Color.cyan);
                    break;
                case dropEffect.ADD_ITEM:
                    // For a recipe, the item's name key is set to 1 in PlayerPrefs. The "found"
                    // message and the "New..." flag appear only while that key is still 0; weapons
                    // and shields keep a separate flag for each character class.
                    if (recipe)
                    {
                        if (equipItem != null)
                        {
                            if (PlayerPrefs.GetInt(equipItem.Name) == 0)
                            {
                                GM.ShowMessage(LanguageManager.Instance.GetTextValue("ui_itemFounded")+":\n"+LanguageManager.Instance.GetTextValue("item_" + equipItem.Name), null);
                                if (equipItem is ItemHead)
                                    PlayerPrefs.SetInt("NewHead", 1);
                                else if (equipItem is ItemBody)
                                    PlayerPrefs.SetInt("NewBody", 1);
                                else if (equipItem is ItemWeapon)
                                    PlayerPrefs.SetInt("NewWeapon" + (int)(equipItem as ItemWeapon).characterClass, 1);
                                else if (equipItem is ItemShield)
                                    PlayerPrefs.SetInt("NewShield" + (int)(equipItem as ItemShield).characterClass, 1);


                            }
                            PlayerPrefs.SetInt(equipItem.Name, 1);
                            // Equipment recipes are also passed to Character.AddRecipe; usable
                            // recipes only set their key.
                            chr.AddRecipe(equipItem,SFX_OnGet);
                        }
                        else if (usableItem != null)
                        {
                            if (PlayerPrefs.GetInt(usableItem.Name) == 0)
                            {
                                GM.ShowMessage(LanguageManager.Instance.GetTextValue("ui_itemFounded") + ":\n" + LanguageManager.Instance.GetTextValue("trash_" + usableItem.Name), null);
                                PlayerPrefs.SetInt("NewUsable", 1);
                            }
                            PlayerPrefs.SetInt(usableItem.Name, 1);
                        }
                    }
                    else if (chr.inventory.Count < (int)chr.invSize)
                    {
                        if (equipItem != null)
                        {
                            if (!isPlayerDrop)
                            {
                                GM.QM.SendCondition(QuestTypes.FIND_ITEM, equipItem.Name);
                            }


                            chr.AddItem(equipItem, SFX_OnGet);
                            
                        }
                        else if (trashItem != null)
                        {
                            if (!isPlayerDrop)
                            {
                                GM.QM.SendCondition(QuestTypes.FIND_ITEM, trashItem.Name);
                            }

                            chr.AddItem(trashItem, SFX_OnGet);
                            
                            
                        }
                        else if (usableItem != null)
                        {
                            if (!isPlayerDrop)
                            {
                                GM.QM.SendCondition(QuestTypes.FIND_ITEM, usableItem.Name);
                            }

                            chr.AddItem(usableItem, SFX_OnGet);
                            
                        }
                    }
                    else
                    {
                        // With a full inventory, position is unfrozen while rotation stays frozen.
                        // Returning here skips the activeLoot decrement and Destroy, so the drop
                        // stays in the world and can be picked up later.
                        rigid.constraints = RigidbodyConstraints2D.None;
                        rigid.constraints = RigidbodyConstraints2D.FreezeRotation;
                        return;
                    }
                    break;
                case dropEffect.EVENT:
                    SFX.PlaySFX(SFX_OnGet, transform.position);
                    // An EVENT drop sets its trash item's name key to 1 and adds the item without
                    // playing a sound of its own. When the inventory is full, the drop is still
                    // destroyed without adding the item.
                    if (chr.inventory.Count < (int)chr.invSize)
                    {
                        if (!isPlayerDrop)
                        {
                            GM.QM.SendCondition(QuestTypes.FIND_ITEM, trashItem.Name);
                        }
                        PlayerPrefs.SetInt(trashItem.Name, 1);
                        chr.AddItem(trashItem,null);
                    }
                    break;
                default:
                    break;
            }
            // Every path except the full-inventory return reaches here, so the loot count is
            // released before the object is destroyed.
            if (isActiveLoot) GM.activeLoot--;
            Destroy(gameObject);
        }
    }
}
