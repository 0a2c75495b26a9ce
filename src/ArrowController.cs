/*
 * Drives a fired projectile: Init sets its velocity, facing and hit parameters, and
 * OnTriggerEnter2D decides what each contact does. Obstacle layers stop it. Creatures of another
 * faction take damage and stun, and may get a debuff. When the shooter is a Controller, containers
 * take one point of damage unless the barricade rule lets the arrow pass. After the last allowed
 * hit, or on an obstacle, an exploding arrow damages every eligible creature within explRadius. A
 * neighbour-finding arrow instead re-aims, or clones itself, at the nearest such creature with 80%
 * damage. All sound goes through one SFXController that is passed in or found in the scene.
 */
using UnityEngine;

/// <summary>
/// Arrow controller
/// </summary>
public class ArrowController : MonoBehaviour 
{
    // Obstacles
	public LayerMask obstacles;
    /// <summary>
    /// When set, reaching the hit limit or an obstacle damages every eligible creature inside
    /// explRadius; in the search loops it takes precedence over findNeighbours.
    /// </summary>
    public bool explOnDestr;
    /// <summary>
    /// Must be assigned whenever explOnDestr or findNeighbours is set, because the obstacle and
    /// chain paths instantiate it unconditionally; each copy lives for one second.
    /// </summary>
    public GameObject explParticles;
    /// <summary>
    /// When set and explOnDestr is not, the arrow bounces to the nearest eligible creature instead
    /// of exploding, limited by maxNeightbours.
    /// </summary>
    public bool findNeighbours;

    public Debuff debuff;
    [Range(0, 100)]
    public float debuffChance;
    /// <summary>
    /// Remaining bounce budget, decremented before each search; a new flight starts only while it
    /// stays above zero, so Init with 3 allows at most two more flights.
    /// </summary>
    private int maxNeightbours;
    /// <summary>
    /// Radius handed to OverlapCircleAll for both explosions and neighbour searches; Init defaults
    /// it to 0.
    /// </summary>
    private float explRadius;

    public bool useDoubleDamage;
    /// <summary>
    /// When useDoubleDamage is set, mobs of this class take 1.5x damage on a direct hit, and 0.75x
    /// instead of 0.5x from the creature-hit explosion.
    /// </summary>
    public Mob.MobClassess doubleDamage;

    [SerializeField, Header("For manual input")]
    private C.Factions parent;
    [SerializeField]
    private float dmg;
    public Vector2 dir;

    // Arrow's modifiers
    public float speedMod = 1f;
    /// <summary>
    /// Number of creature or container hits before the arrow stops piercing; each counted hit
    /// decrements it.
    /// </summary>
    private int maxTargets = 1;
    /// <summary>
    /// Written to the hit creature's stunningMod before damage is applied.
    /// </summary>
    private float stunMod = 1f;

    /// <summary>
    /// criticalChance and criticalMod are multiplied and passed as one argument to
    /// Creature.SetDamage on direct hits, while area damage passes 1 instead.
    /// </summary>
    private float criticalChance = 1f;
    private float criticalMod = 1f;

    /// <summary>
    /// Passed to SetDamage on ordinary direct hits and carried into every chained Init.
    /// </summary>
    private bool strAttack;

    [Header("AUDIO")]
    public AudioClip StartSound;
    public AudioClip HitSound;
    public AudioClip HitWallSound;
    public AudioClip HitContainterSound;
    /// <summary>
    /// Resolved in Init; every sound here is played at the controller's own position, so its 6-unit
    /// distance check in PlaySFX is always met.
    /// </summary>
    private SFXController SFX;

    /// <summary>
    /// Shooter handed to SetDamage; only when it is a Controller does the container branch apply.
    /// </summary>
    private Object source;

    /// <summary>
    /// Initialize arrow to fly at DIRECTION with PARENT dealing DMG and STUNMOD
    /// </summary>
    public void Init(Vector2 direction, C.Factions parent, float dmg, float stunMod = 1f, int maxTargets = 1, float criticalChance = 1f, 
                     float criticalMod = 1f, float explRadius = 0, int maxNeightbours = 1, SFXController sfx = null, bool strAttack = false, Object source = null)
    {
        // Only a non-null source overwrites the field, so a re-Init that passes null keeps the
        // earlier shooter.
        if (source != null)
        {
            this.source = source;
        }
        
        // This tests the maxNeightbours argument, not the field; Unity defers Destroy to the end
        // of the frame, so the rest of Init still runs.
        if (findNeighbours && maxNeightbours == 0)
        {
            Destroy(gameObject);
        }

        // Parameters failure
        if (sfx == null)
        {
            // Without a passed controller, the first active SFXController in the scene is used.
            SFX = FindObjectOfType<SFXController>();
        }
        else
        {
            SFX = sfx;
        }

        SFX.PlaySFX(StartSound, SFX.transform.position);

		// Speed is the direction's length times 12 times speedMod: a unit direction at speedMod 1
		// moves at 12 units per second, and the chained calls pass lengths 3 or 2, giving 36 or
		// 24.
		GetComponent<Rigidbody2D>().velocity = direction * 12 * speedMod;

        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        // Turns the object to face its flight; direction (0, 1) gives an angle of 90 degrees about
        // the z axis.
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        this.parent = parent;
        this.dmg = dmg;
        this.dir = direction;
        this.stunMod = stunMod;
        this.maxTargets = maxTargets;

        this.criticalChance = criticalChance;
        this.criticalMod = criticalMod;

        this.explRadius = explRadius;
        this.maxNeightbours = maxNeightbours;
        this.strAttack = strAttack;
    }
    

    /// <summary>
    /// Set knockback and damage to target 
    /// </summary>
	void OnTriggerEnter2D (Collider2D coll) 
	{
        // Obstacle
        if (((1 << coll.gameObject.layer) & obstacles) != 0)
		{
            SFX.PlaySFX(HitWallSound, SFX.transform.position);
            if (explOnDestr || findNeighbours)
            {
                Destroy(Instantiate(explParticles, transform.position, transform.rotation), 1f);

                // Every collider within explRadius of the impact is a candidate. The filter below
                // drops the collider just hit, the shooter's faction and any creature whose
                // Controller.ObstacleToTarget reports a blocker.
                Collider2D[] objs = Physics2D.OverlapCircleAll(transform.position, explRadius);
                // Squared distances are compared against this start value, so only creatures
                // closer than sqrt(99), about 9.95 units, can be chosen.
                float minDist = 99;
                Transform target = null;

                // The budget is spent before the search, so a flight started with maxNeightbours 2
                // spawns one more flight and then stops.
                maxNeightbours--;
                for(int i = 0; i < objs.Length; i++)
                {
                    if (objs[i] != coll && objs[i].GetComponent<Creature>() &&
                        objs[i].GetComponent<Creature>().faction != parent && 
                        !objs[i].GetComponent<Controller>().ObstacleToTarget(transform.position))
                    {
                        if (explOnDestr)
                        {
                            objs[i].GetComponent<Creature>().SetDamage(dmg, 1, false);
                        }
                        else if (findNeighbours)
                        {
                            if ((objs[i].transform.position - transform.position).sqrMagnitude < minDist)
                            {
								target = objs[i].transform;
                                minDist = (objs[i].transform.position - transform.position).sqrMagnitude;
                            }
                        }
                    }
                }

                if (target != null && maxNeightbours > 0)
                {
                    // On an obstacle a copy is spawned at the impact point because this object is
                    // destroyed right after. The copy flies at 3x the unit direction with 80%
                    // damage, so 10 becomes 8.
                    GameObject go = Instantiate(gameObject, transform.position, Quaternion.identity);
                    go.GetComponent<ArrowController>().Init((target.position - transform.position).normalized * 3,
                                                            parent, dmg*0.8f, stunMod, maxTargets,
                                                            criticalChance, criticalMod, explRadius,
                                                            maxNeightbours, SFX, strAttack, source);
                }

                // Physics components are removed first so the object stops colliding at once,
                // since destroying the GameObject only takes effect later.
                Destroy(GetComponent<Rigidbody2D>());
                Destroy(GetComponent<Collider2D>());
                Destroy(gameObject);
            }
            // ARROW
            else if (speedMod == 1)
            {
                // A speedMod of exactly 1 counts as an arrow and stays stuck for 12 seconds; any
                // other speedMod is treated as a bolt and removed after 6.
                Destroy(GetComponent<Rigidbody2D>());
                Destroy(GetComponent<Collider2D>());
                Destroy(gameObject, 12f);
            }
            // BOLT
            else
            {
                Destroy(GetComponent<Rigidbody2D>());
                Destroy(GetComponent<Collider2D>());
                Destroy(gameObject, 6f);
            }
		}
        // Creature
		else if (coll.GetComponent<Creature>())
		{
            Creature c = coll.GetComponent<Creature>();
            if (c.faction == parent)
            {
                // Same-faction creatures are skipped entirely: no sound, no damage, and maxTargets
                // is not spent, so the arrow keeps flying through them.
                return;
            }

            if (explParticles)
            {
                Destroy(Instantiate(explParticles, transform.position, transform.rotation), 1f);
            }

            if (HitSound != null && SFX)
            {
                SFX.PlaySFX(HitSound, SFX.transform.position);
            }

            c.stunningMod = stunMod;

            if (useDoubleDamage && c is Mob && doubleDamage == (c as Mob).mobClass)
            {
                // Matching mob class: damage is 1.5x, so 10 becomes 15, and true is passed where
                // strAttack otherwise goes.
                c.SetDamage(dmg * 1.5f, criticalChance * criticalMod, false, source, true, false, this);
            }
            else
            {
                c.SetDamage(dmg, criticalChance * criticalMod, false, source, strAttack, false, this);
            }

            if (debuff && Random.value < debuffChance/100)
            {
                c.AddEffect(debuff);
            }

            

            maxTargets--;

            if (maxTargets <= 0)
            {
                if (explOnDestr || findNeighbours)
                {
                    Destroy(Instantiate(explParticles, transform.position, transform.rotation), 1f);
                    // This tests the field before it is decremented below; Destroy is deferred, so
                    // the search still runs this frame.
                    if (findNeighbours && maxNeightbours == 0)
                    {
                        Destroy(gameObject);
                    }

                    Collider2D[] objs = Physics2D.OverlapCircleAll(transform.position, explRadius);
                    float minDist = 99;
                    Transform target = null;

                    maxNeightbours--;
                    for(int i = 0; i < objs.Length; i++)
                    {
                        if (objs[i] != coll && objs[i].GetComponent<Creature>() &&
                            objs[i].GetComponent<Creature>().faction != parent && 
                            !objs[i].GetComponent<Controller>().ObstacleToTarget(transform.position))
                        {
                            if (explOnDestr)
                            {
                                if (useDoubleDamage && objs[i].GetComponent<Mob>() && 
                                    doubleDamage == objs[i].GetComponent<Mob>().mobClass)
                                {
                                    // Explosion damage here is half of dmg, or three quarters for
                                    // the doubleDamage class: dmg 10 gives 5 or 7.5.
                                    objs[i].GetComponent<Creature>().SetDamage(dmg*0.75f, 1, false);
                                }
                                else
                                {
                                    objs[i].GetComponent<Creature>().SetDamage(dmg*0.5f, 1, false);
                                }
                            }
                            else if (findNeighbours)
                            {
                                if ((objs[i].transform.position - transform.position).sqrMagnitude < minDist)
                                {
                                    target = objs[i].transform;
                                    minDist = (objs[i].transform.position - transform.position).sqrMagnitude;
                                }
                            }
                        }
                    }

                    if (target != null && maxNeightbours > 0)
                    {
                        // The arrow re-aims itself at 2x the unit direction instead of cloning.
                        // Because maxTargets is passed at zero or below, the next creature hit
                        // ends piercing at once and enters this branch again.
                        Init((target.position - transform.position).normalized * 2, parent, dmg*0.8f,
                                                            stunMod, maxTargets, criticalChance, criticalMod,
                                                            explRadius, maxNeightbours, SFX, strAttack, source);
                    }
                    else
                    {
                        Destroy(gameObject);
                    }
                }
                else
                {
                    Destroy(GetComponent<Rigidbody2D>());
                    Destroy(GetComponent<Collider2D>());
                    // The stuck arrow follows the creature by parenting to its first child, so the
                    // creature needs at least one child; the arrow is removed after 10 seconds.
                    transform.SetParent(coll.transform.GetChild(0));
                    Destroy(gameObject, 10f);
                }
            }
            else
            {
                // While hits remain, each pierced creature lowers damage to 80%: 10, then 8, then
                // 6.4.
                dmg *= 0.8f;
            }
		}
        else if (coll.GetComponent<Container>() && source is Controller)
        {
            // Player blocked only with second level arch
            // Enemies and NPCs blocked always
            if (!coll.GetComponent<Container>().canBarricadeArch || 
                (coll.transform.position - (source as Controller).transform.position).sqrMagnitude > 1)
            {
                // Reached when the container cannot barricade, or lies more than 1 unit from the
                // shooter; a barricade 0.8 units away (squared 0.64) lets the arrow pass
                // untouched.
                if (SFX && HitContainterSound)
                {
                    SFX.PlaySFX(HitContainterSound, SFX.transform.position);
                }

                // A container takes exactly 1 damage here regardless of dmg, and the hit spends
                // one of maxTargets.
                coll.GetComponent<Container>().SetDamage(1, false);
                maxTargets--;

                if (maxTargets <= 0)
                {
                    if (explOnDestr || findNeighbours)
                    {
                        Destroy(Instantiate(explParticles, transform.position, transform.rotation), 1f);

                        Collider2D[] objs = Physics2D.OverlapCircleAll(transform.position, explRadius);
                        float minDist = 99;
                        Transform target = null;

                        maxNeightbours--;
                        for(int i = 0; i < objs.Length; i++)
                        {
                            if (objs[i] != coll && objs[i].GetComponent<Creature>() &&
                                objs[i].GetComponent<Creature>().faction != parent && 
                                !objs[i].GetComponent<Controller>().ObstacleToTarget(transform.position))
                            {
                                if (explOnDestr)
                                {
                                    // Unlike the creature branch, the explosion here deals the
                                    // full dmg to each creature.
                                    objs[i].GetComponent<Creature>().SetDamage(dmg, 1, false);
                                }
                                else if (findNeighbours)
                                {
                                    if ((objs[i].transform.position - transform.position).sqrMagnitude < minDist)
                                    {
                                        target = objs[i].transform;
                                        minDist = (objs[i].transform.position - transform.position).sqrMagnitude;
                                    }
                                }
                            }
                        }

                        if (target != null && maxNeightbours > 0)
                        {
                            // As in the creature branch the arrow re-aims itself, but at 3x the
                            // unit direction.
                            Init((target.position - transform.position).normalized * 3, parent, dmg*0.8f,
                                                                stunMod, maxTargets, criticalChance, criticalMod,
                                                                explRadius, maxNeightbours, SFX, strAttack, source);
                        }
                        else
                        {
                            Destroy(gameObject);
                        }
                    }
                    else if (coll.transform != null)
                    {
                        Destroy(GetComponent<Rigidbody2D>());
                        Destroy(GetComponent<Collider2D>());
                        // Unlike a creature, the container itself becomes the parent of the stuck
                        // arrow.
                        transform.SetParent(coll.transform);
                        Destroy(gameObject, 10f);
                    }
                    else
                    {
                        Destroy(gameObject);
                    }
                }
            }
        }
	}
}
