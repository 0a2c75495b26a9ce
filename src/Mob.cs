/*
 * Scales an enemy by level when it is initialised, rolls its loot up front and releases that loot
 * on death. Init clamps and raises lvl and grows health, damage, price, loot cap, size and XP from
 * it. It then calls the base Init and GenerateLoot, which spends mobPrice on coins, items, trash
 * and rare equipment held as inactive objects in dropedGo. Death awards XP, passes that list to
 * GM.CreateLoot, notifies the boss or regular AI controller and reports to GM before destroying
 * the mob. GetUpper makes a mob elite, doubling its price and XP.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Mob.
/// </summary>
public class Mob : Creature
{
    public AudioClip SeeTargetSound;

    [Header("Mob's")]
    public int XP_price;

    /// <summary>
    /// Coin prefabs chosen by price thresholds in GenerateLoot; each needs an ItemDrop, whose
    /// PricePerUnit times Value counts toward mobPrice.
    /// </summary>
    public GameObject Coin1;
    public GameObject Coin2;
    public GameObject Coin3;
    public GameObject Coin4;
    public GameObject Coin5;

    public GameObject[] drop;
    public GameObject[] dropTrash;
    /// <summary>
    /// Extra drop list for rare drop
    /// </summary>
    public List<GameObject> dropItems;

    public MobClassess mobClass;
    public MobPriority mobPriority;
    /// <summary>
    /// Cap on loot slots; Init adds one per 15 levels and multiplies it for elite and boss mobs.
    /// </summary>
    public int maxLoot = 6;

    // List of GO that mob dropped
    List<GameObject> dropedGo = new List<GameObject>();


    /// <summary>
    /// Initializes the ctrl.
    /// </summary>
    public override void Init()
    {
        // Level determine mob power and price
        {
			// Levels below 1 become 1; otherwise a level under normalLvl is raised to it 85% of
			// the time, so some mobs keep the lower level.
			if (lvl < 1)
			{
				lvl = 1;
			}
			else if (lvl < normalLvl && Random.value < 0.85f)
			{
				lvl = normalLvl;
			}
		}
        

        // At lvl 10 HP_max grows 1.45x, attackDamage 1.4x and mobPrice 1.6x (truncated to int);
        // maxLoot gains lvl/15 in integer steps, so nothing below level 15.
        HP_max *= 1 + 0.045f * lvl;
        attackDamage *= 1 + 0.04f * lvl;
        mobPrice = (int)(mobPrice * (1 + 0.06f * lvl));
        maxLoot += lvl/15;

        if (mobPriority == MobPriority.elite)
        {
            // With the default 6, an elite's loot cap rounds to 11 and a boss's to 21.
            maxLoot = Mathf.RoundToInt(maxLoot * 1.8f);
        }
        else if (mobPriority == MobPriority.boss)
        {
            maxLoot = Mathf.RoundToInt(maxLoot * 3.5f);
        }

        // Size of mob increasing with lvl
        if (mobPriority != MobPriority.boss)
        {
            // The level-grown x scale is clamped to a band that rises with level, jittered by 0.93
            // to 1.03 and applied to all three axes; lvl 50 on scale 1 gives 1.2 before jitter.
            transform.localScale = transform.localScale * (1 + 0.004f * lvl);
            float sc = transform.localScale.x;
            if (lvl < 40)
            {
                sc = Mathf.Clamp(sc, 0.8f, 1.4f);
            }
            else if (lvl < 120)
            {
                sc = Mathf.Clamp(sc, 1f, 2f);
            }
            else
            {
                sc = Mathf.Clamp(sc, 1.2f, 2.3f);
            }
            sc *= Random.Range(0.93f, 1.03f);
            transform.localScale = new Vector3(sc, sc, sc);
        }
        

        XP_price = (int)(XP_price * (1 + 0.04f * lvl));

        // GenerateLoot runs last, so it sees the final mobPrice and maxLoot.
        base.Init();
        GenerateLoot();
    }

    /// <summary>
    /// Generates the loot.
    /// </summary>
    void GenerateLoot()
    { 
        // Get mob price
        int currPrice = 0;
        // Loot slots used; a rare item counts as two.
        int count = 0; 

        // Some mobs has rare items
        while (currPrice < mobPrice && count < maxLoot)
        {
			// Incrementing on every pass, even when nothing drops, makes the loop end once
			// currPrice reaches mobPrice.
			currPrice++;
            // For bosses the item band ends at 0.66 and trash covers 0.66 to 0.7, so the rare-item
            // branch is reached 30% of the time instead of 10% when trash exists.
            float dropChance = Random.value;

            // 86% drop
            if (dropChance < 0.86f - (mobPriority == MobPriority.boss ? 0.2f : 0.0f))
            {
                // 70% choose from COIN, 30% - loot
                if (Random.value < 0.70f)
                {
                    // Generate money 
                    float dropCoins = Random.value;
                    // The higher the price, the likelier the larger piles: a price of 150 gives
                    // Coin5 25%, Coin4 12.5%, Coin3 25% and Coin2 the rest.
                    if (dropCoins < mobPrice/600f && Coin5 != null)
                    {
                        currPrice += (Coin5.GetComponent<ItemDrop>().PricePerUnit * Coin5.GetComponent<ItemDrop>().Value);
                        dropedGo.Add(Instantiate(Coin5, transform.position, Quaternion.identity));
                    }
                    else if (dropCoins < mobPrice/400f && Coin4 != null)
                    {
                        currPrice += (Coin4.GetComponent<ItemDrop>().PricePerUnit * Coin4.GetComponent<ItemDrop>().Value);
                        dropedGo.Add(Instantiate(Coin4, transform.position, Quaternion.identity));
                    }
                    else if (dropCoins < mobPrice/240f && Coin3 != null)
                    {
                        currPrice += (Coin3.GetComponent<ItemDrop>().PricePerUnit * Coin3.GetComponent<ItemDrop>().Value);
                        dropedGo.Add(Instantiate(Coin3, transform.position, Quaternion.identity));
                    }
                    else if (dropCoins < mobPrice/115f && Coin2 != null)
                    {
                        currPrice += (Coin2.GetComponent<ItemDrop>().PricePerUnit * Coin2.GetComponent<ItemDrop>().Value);
                        dropedGo.Add(Instantiate(Coin2, transform.position, Quaternion.identity));
                    }
                    else if (Coin1 != null)
                    {
                        currPrice += (Coin1.GetComponent<ItemDrop>().PricePerUnit * Coin1.GetComponent<ItemDrop>().Value);
                        dropedGo.Add(Instantiate(Coin1, transform.position, Quaternion.identity));
                    }
                    else continue;

                    // Drops are created inactive at the mob's position and handed over only in
                    // Death.
                    dropedGo[dropedGo.Count-1].SetActive(false);
                }
                else if (drop.Length > 0)
                {
                    int rand = Random.Range(0, drop.Length);
                    currPrice += (drop[rand].GetComponent<ItemDrop>().PricePerUnit * drop[rand].GetComponent<ItemDrop>().Value);
                    dropedGo.Add(Instantiate(drop[rand], transform.position, Quaternion.identity));
                    dropedGo[dropedGo.Count-1].SetActive(false);
                }
                else continue;

                // Paths that create nothing use continue, so they spend no loot slot.
                count++;
            }
            // TRASH
            else if (dropChance < 0.9f - (mobPriority == MobPriority.boss ? 0.2f : 0.0f) && dropTrash.Length > 0)
            {
                int rand = Random.Range(0, dropTrash.Length);
                currPrice += (dropTrash[rand].GetComponent<ItemDrop>().PricePerUnit * dropTrash[rand].GetComponent<ItemDrop>().Value);
                dropedGo.Add(Instantiate(dropTrash[rand], transform.position, Quaternion.identity));
                dropedGo[dropedGo.Count - 1].SetActive(false);
                count++;
            }
            // Select random item from list
            else if (dropItems.Count > 0)
            {
                // Up to 50 candidates are tested. A candidate is rejected if a quarter of its
                // price exceeds mobPrice, or if the player character already carries or wears it;
                // after 50 rejections this pass yields nothing.
                int trys = 0;
                int rand;

                Character c = FindObjectOfType<Character>();

                do
                {
                    rand = Random.Range(0, dropItems.Count);
                    trys += 1;
                    if (trys > 50){break;};
                }
                while (  dropItems[rand].GetComponent<ItemDrop>().equipItem.Price/4 > mobPrice 
                       || c.inventory.Contains(dropItems[rand].GetComponent<ItemDrop>().equipItem) 
                       || c.equiped.Contains(dropItems[rand].GetComponent<ItemDrop>().equipItem));

                if (trys > 50){continue;};

                if (dropItems[rand].GetComponent<ItemDrop>().equipItem.CanGenerateItem())
                {
                    // Price/3 is integer division before multiplying by Quality: price 100 at
                    // quality 2 adds 66.
                    currPrice += dropItems[rand].GetComponent<ItemDrop>().equipItem.Price/3 * (int)dropItems[rand].GetComponent<ItemDrop>().equipItem.Quality;
                    dropedGo.Add(Instantiate(dropItems[rand], transform.position, Quaternion.identity));
                    dropedGo[dropedGo.Count - 1].SetActive(false);
                    // Removing the entry keeps the same rare item from dropping twice from this
                    // mob.
                    dropItems.RemoveAt(rand);
                    count += 2;
                }
            }
		}
    }

    /// <summary>
    /// Make mob elite. Method called by generator
    /// </summary>
    protected void GetUpper()
    {
        // Random.Range with int arguments excludes the upper bound, so one of the three buffs is
        // picked.
        int buff = Random.Range(0, 3);
        switch (buff)
        {
            case 0:
                // Faster
                ctrl.speed_move = ctrl.speed_move * 1.8f;
                GetComponentInChildren<SpriteRenderer>().color = Color.green;
                break;
            case 1:
                // Ghost
                GetComponent<CircleCollider2D>().radius = GetComponent<CircleCollider2D>().radius * 0.2f;
                GetComponentInChildren<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
                break;
            case 2:
                // HP double
                HP_max = HP_max * 2;
                GetComponentInChildren<SpriteRenderer>().color = Color.red;
                break;
        }
        // The doubled mobPrice affects loot, and the elite priority affects the loot cap, only if
        // GetUpper runs before Init, which generates the loot.
        mobPrice *= 2;
        XP_price *= 2;

        mobPriority = MobPriority.elite;
    }

    /// <summary>
    /// Execute death routine
    /// </summary>
    public override void Death()
    {
        if (GM.playerChar && GM.playerChar.GetComponent<PlayerController>().playerTarget == this)
        {
            GM.playerChar.GetComponent<PlayerController>().playerTarget = null;
        }

        int rand = Random.Range(3, 6);
        if (dead.Length > 0) 
        {
            for (int i = 0; i < dead.Length; i++) 
            {
                // Each corpse piece is thrown in a random direction with an impulse of 28 and
                // removed after 25 seconds.
                GameObject deadGO =  Instantiate(dead[i], transform.position, transform.rotation);
                deadGO.GetComponent<Rigidbody2D>().AddForce(
                                new Vector2(Random.Range(-15, 15), Random.Range(-15, 15)).normalized * 28, ForceMode2D.Impulse);
                Destroy(deadGO, 25);
            }
        }

        if (GM.playerChar)
        {
            GM.playerChar.AddXP(XP_price);
        }

        GM.CreateLoot(dropedGo, this);

        CreateBlood();

        if (mobPriority == MobPriority.boss)
        {
            (ctrl as BossAI).OnDeath();
        }
        else
        {
            (ctrl as AIController).OnDeath();
        }
        
		// Reported to GM while the object still exists, since Destroy takes effect only at the end
		// of the frame.
		GM.CheckMobsOnFloor(gameObject);

        Destroy(gameObject);
    }

    /// <summary>
    /// Matched against ArrowController.doubleDamage for extra arrow damage.
    /// </summary>
    public enum MobClassess
	{
		animal,
		undead,
		humanoid,
		mutant,
		elemental,
        demon,
        OTHER
	}

    /// <summary>
    /// Init and GenerateLoot treat only elite and boss specially, and Death picks BossAI for boss.
    /// </summary>
    public enum MobPriority
    {
        trash,
        normal,
        elite,
        miniBoss,
        boss
    }
}
