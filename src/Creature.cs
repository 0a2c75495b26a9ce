/*
 * Holds the health, stamina, poison and petrification state of a combat unit and runs its damage
 * and timed-effect rules. SetDamage takes raw damage through angle, wizard shield, block, armour,
 * modifier and critical steps, subtracts it from HP_cur, and then either calls GetDamage and the
 * controller's OnDamage or the virtual Death. Update regenerates HP and stamina, ticks poison once
 * a second back through SetDamage, and counts down stored effects through UpdateBuffs. AddEffect
 * copies an effect, clears same-type entries, and hands the copy to UseEffect, which writes the
 * modifier fields that RemoveEffect later undoes. Init must run before the first damage or effect,
 * since those paths read the cached Controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

/// <summary>
/// Base of Character and Mob; SetDamage, Update and the effect methods test the concrete type with
/// 'is' to choose class-specific rules.
/// </summary>
public class Creature : MonoBehaviour
{
    public string creatureID;
    /// <summary>
    /// Each level raises the caps of PoisonCur and PertificationCur by 0.1, and the trigger
    /// thresholds in AddPoison and AddPetrification by 0.1 per level above 1.
    /// </summary>
    public int lvl;
    public int normalLvl;

    public bool lockAsTarget = true;

    /// <summary>
    /// Applied through AddEffect when a strong attack breaks a block in SetDamage.
    /// </summary>
    public Debuff stuning;
    /// <summary>
    /// Init swaps this prefab for an inactive child instance on every creature except bosses; the
    /// Stun debuff shows and hides it.
    /// </summary>
    public GameObject stuningParticles;

    #region Speciality
    /// <summary>
    /// Base build-up thresholds for AddPoison and AddPetrification before the debuff fires.
    /// </summary>
    public float PoisonMax = 10f;
    public float PertificationMax = 8f;
    #endregion

    #region Health and Stamina
    [SerializeField]
    private float hpMax;
    /// <summary>
    /// Includes hpMod from HP_mod buffs; when such a buff is removed the max drops, but HP_cur is
    /// clamped to it again only the next time HP_cur is set.
    /// </summary>
    public float HP_max { get { return hpMax + hpMod; } set { hpMax = value; } }
    private float HP;
    /// <summary>
    /// The setter clamps to 0..HP_max, so overkill stops at 0 and healing stops at the max;
    /// SetDamage's death checks rely on that floor.
    /// </summary>
    public float HP_cur { get { return HP; } set { HP = Mathf.Clamp(value, 0, HP_max); } }


    [SerializeField]
    // Max count of stamina

    private float stMax;
    /// <summary>
    /// A wizard Character with a Shield equipped adds the shield's Armor on top of stMax and mpMod.
    /// Example: stMax 50, mpMod 10 and Armor 20 give a maximum of 80.
    /// </summary>
    public float ST_max { get { return stMax + mpMod + ((this is Character && (this as Character).charClass == CharacterClasses.WIZARD && (this as Character).Shield) ? (this as Character).Shield.Armor : 0); } set { stMax = value; } }
    private float ST;
    public float ST_cur { get { return ST; } set { ST = Mathf.Clamp(value, 0, ST_max); } }
    private float pois;
    /// <summary>
    /// The cap grows 0.1 per level: at lvl 5 with PoisonMax 10 the value stays within 0..10.5,
    /// while AddPoison triggers at 10 + 4 * 0.1 = 10.4.
    /// </summary>
    public float PoisonCur { get { return pois; } set { pois = Mathf.Clamp(value, 0, PoisonMax + lvl * 0.1f); } }
    private float pert;
    /// <summary>
    /// Same shape as poison: PertificationMax 8 at lvl 5 caps the value at 8.5 and AddPetrification
    /// triggers at 8.4.
    /// </summary>
    public float PertificationCur { get { return pert; } set { pert = Mathf.Clamp(value, 0, PertificationMax + lvl * 0.1f); } }

    #endregion

    /// <summary>
    /// Read from the cached Controller, so it is only valid after Init.
    /// </summary>
    public Vector2 Direction { get { return ctrl.Direction; } }
    /// <summary>
    /// damageMod is a fraction: attackDamage 3 with a damageMod buff of value 20, stored as 0.2,
    /// yields 3.6.
    /// </summary>
    public virtual float Damage { get { return attackDamage * (1f + damageMod); } }
    
    /// <summary>
    /// Update multiplies this by stMod each frame; for a Character stMod depends on blocking, the
    /// wizard shield, stealth and running.
    /// </summary>
    public float ST_reg = 3;  // regeneration of stamina speed in seconds
    public C.Factions faction; // Faction of creature

    /// <summary>
    /// Update adds hpReg_mod to this; HunterSign sets hpReg_mod to -HP_reg, which brings net
    /// regeneration to zero.
    /// </summary>
    public float HP_reg = 0f;   // Regeneration of health speed in seconds
    /// <summary>
    /// When false, Init leaves HP_cur and ST_cur as they are, which is zero unless something set
    /// them earlier.
    /// </summary>
    public bool FullHP = true;    // Creature has full Hp at the start

    public int mobPrice;  // local mod for this mob price
    #region ControllerProperties
    // Attack properties
    public float attackDistance = 0.30f; // Proverka na blizosti
    public float attackRange = 0.6f;     // Range fo rinflicting damage
    public float attackCD = 0.2f;        // CD between attacks
    public float attackDamage = 3f;      // Damage of attack
    /// <summary>
    /// Set by ImmortalCoroutine; while it is true, SetDamage returns without effect.
    /// </summary>
    protected bool Immortal;          // Creature Unable to receive Damage
    /// <summary>
    /// ImmortalCoroutine waits the full value for a Character and half of it for any other
    /// creature.
    /// </summary>
    public float immortalCD = 0.2f;       // Immortal Time after taking hit
    /// <summary>
    /// Damage multiplier for blockers other than warrior Characters: 0.3 lets 30% of the hit
    /// through.
    /// </summary>
    [Range(0f, 1f)]
    public float blockMod = 0.3f;
    public float attackSTPrice = 5f;
    public float stunningMod = 1f;
    #endregion

    public GameObject bloodParticle; // Particle of blood on hiting, used in Death too
    public GameObject bloodSlimeParticle;
    /// <summary>
    /// Prefab for ground stains spawned by CreateBlood and added to GM.bloodsGo.
    /// </summary>
    public GameObject bloodGo;
    private List<GameObject> bloodList = new List<GameObject>();
    public GameObject[] dead; // Dead or Remains Objects (Prefabs)
    protected Controller ctrl; // Local controller
    public PopupTextManager Popup;
    public GameManager GM;
    /// <summary>
    /// DamagedMaterial goes onto every child SpriteRenderer while Pertification is active;
    /// NormalMaterial is put back when Slowly or Pertification is removed.
    /// </summary>
    public Material NormalMaterial;
    public Material DamagedMaterial;
    #region Effects and Buffs
    [Header("Effects")]
    public Buff DefenceOnStart;
    /// <summary>
    /// AddEffect stores fresh copies here rather than the assets passed in, so entries are matched
    /// by buff or debuff type; UpdateBuffs counts down their timeReal.
    /// </summary>
    public List<IEffect> buffsList = new List<IEffect>();

    #endregion

    #region Audio Source
    [Header("Audio")]
    public AudioClip[] StepsSound;
    public AudioClip[] HitSound;
    public AudioClip BowSound;
    public AudioClip[] GetDamageSound;
    public AudioClip DeathSound;
    public AudioClip ExplosionSound;
    public AudioClip ShieldHit;
    public AudioClip WizShieldSound;
    public AudioClip WizHealSound;
    public AudioClip WizCntrlSound;
    public AudioClip[] FireCoroutineSound;
    public AudioClip LevelUpSFX;
    public SFXController SFX;  // Audio Source for SFX of creature
    /// <summary>
    /// Skill ranks read from PlayerPrefs in Init for Characters only; on other creatures they stay
    /// 0, which gives the base block and shield factors in SetDamage.
    /// </summary>
    int warSpec1;
    int warSpec2;
    int warSpec3;
    int wizSpec3;
    /// <summary>
    /// The lucky-point rescue in SetDamage can't trigger again before this time, which is moved 30
    /// seconds ahead each time it fires.
    /// </summary>
    float nextAliveMiracle;
    /// <summary>
    /// Limits damage-driven retargeting of an AI to once every 4 seconds.
    /// </summary>
    float nextTargetChange;
    /// <summary>
    /// Found in Init for Characters; GetDamage and UpdateBuffs look it up again when it is missing.
    /// </summary>
    PlayerInputManager PIM;
    /// <summary>
    /// Update moves this one second ahead after each tick, so poison deals debuffDamage once per
    /// second.
    /// </summary>
    float nextPoison;
    #endregion


    // A mob restored from a save, a boss's intro or a caster's minion ran Init already.
    private void Start()
    {
        // Unity's null test on ctrl shows whether Init has already run.
        if (!ctrl)
            Init();
    }

    /// <summary>
    /// Caches the Controller and the first PopupTextManager, GameManager and SFXController found in
    /// the scene; Update retries those three lookups each frame while any is missing.
    /// </summary>
    public virtual void Init()
    {
        ctrl = GetComponent<Controller>();
        Popup = Object.FindObjectOfType<PopupTextManager>();
        GM = Object.FindObjectOfType<GameManager>();
        SFX = Object.FindObjectOfType<SFXController>();
        // Bosses keep the prefab reference; every other creature gets its own hidden instance
        // under its first child, 0.15 above that child's origin, so the object needs at least one
        // child.
        if (!(this is Mob) || (this as Mob).mobPriority != Mob.MobPriority.boss)
            if (stuningParticles != null)
            {
                stuningParticles = Instantiate(stuningParticles, transform.GetChild(0));
                stuningParticles.transform.localPosition = new Vector2(0f, 0.15f);
                stuningParticles.SetActive(false);
            }

        // HP is filled before stamina; for a wizard the ST_max used here already includes an
        // equipped Shield's Armor.
        if (FullHP)
        {
            HP_cur = HP_max;
            ST_cur = ST_max;

        }

        // The wizard shield starts off; SetDamage and Update switch it off again when stamina runs
        // out.
        if (ctrl.wizShield != null)
            ctrl.wizShield.SetActive(false);

        // Starts with an empty effect list; the modifier fields are not reset here.
        buffsList = new List<IEffect>();

        if (this is Character)
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, which gives the unskilled factors.
            warSpec1 = PlayerPrefs.GetInt("skill_block");
            warSpec2 = PlayerPrefs.GetInt("skill_blockIron");
            warSpec3 = PlayerPrefs.GetInt("skill_blockWalkable");
            wizSpec3 = PlayerPrefs.GetInt("skill_wizShield");
            PIM = Object.FindObjectOfType<PlayerInputManager>();
        }
    }

    private void OnEnable()
    {
        // Clears any coroutines still running on this behaviour, such as ImmortalCoroutine or
        // BuffCoroutine, each time it is enabled.
        StopAllCoroutines();
    }

    #region Damage
    /// <summary>
    /// Makes 'dmg' damage to creature, used with Arrow strikes and trows
    /// </summary>
    /// <param name="dmg">Count of damage</param>
    public void SetDamage(float dmg, float critical = 1, bool notPlayerDamage = false, Object source = null, bool strAttack = false, bool ignoreShield = false, ArrowController arrowSource = null)
    {

        // While immortal or at zero HP, a creature takes no further hits.
        if (Immortal | HP_cur <= 0)
            return;

        // Rotation based damage modifying
        float attackAngle = 0f;
        // Compares transform.right with the direction to the source. Example: a hit from straight
        // behind gives 180 degrees and turns dmg 10 into 15, a side hit at 90 gives 12.5, and
        // anything within 80 degrees stays 10.
        if (source != null)
        {
            // The source must be a MonoBehaviour; for any other Object the cast yields null and
            // reading its transform throws.
            Vector3 toTarget = (source as MonoBehaviour).transform.position - transform.position;
            attackAngle = Vector2.Angle(toTarget, transform.right);
            if (attackAngle > 140)
                dmg *= 1.5f;
            else if (attackAngle > 80)
                dmg *= 1.25f;
        }


        // An active wizard shield costs 1.2 times the damage in stamina, minus 0.02 per wizSpec3
        // rank, and cuts damage by 15% plus 10% per rank. Example: rank 2 and dmg 10 cost 11.6
        // stamina and leave 6.5 damage.
        if (!ignoreShield && this is Character && (this as Character).charClass == CharacterClasses.WIZARD && ctrl.wizShield.activeInHierarchy)
        {
            ST_cur -= dmg * (1.2f - 0.02f * wizSpec3);
            dmg -= dmg * (0.15f + (0.1f * wizSpec3));
            if (ST_cur <= 0)
                ctrl.wizShield.SetActive(false);
        }

        // Blocking applies to anything whose animator has Block set, except a boss Mob driven by a
        // controller other than BossAI_Paladin. Stamina pays for the block, 1.5 times over in
        // fullBlock mode, and the block drops once stamina reaches zero.
        if (!ignoreShield && !(this is Mob && !(ctrl is BossAI_Paladin) && (this as Mob)?.mobPriority == Mob.MobPriority.boss) && ctrl.anim.GetBool("Block"))
        {
            if (ShieldHit) SFX.PlaySFX(ShieldHit, SFX.transform.position);
            ST_cur -= dmg * (ctrl.warriorSkill_Special == WarriorSkillsSpecial.fullBlock ? 1.5f : 1f);
            if (ST_cur <= 0)
                ctrl.Block(false);
            // A warrior's damage is scaled first by BlockDefence, then by a mode factor that falls
            // with skill rank and is clamped. Example: normal mode at warSpec1 5 gives 0.75 - 0.15
            // = 0.6, while fullBlock at warSpec2 30 would reach -0.05 and clamps to 0.05.
            if (this is Character && (this as Character).charClass == CharacterClasses.WARRIOR)
            {
                dmg *= (this as Character).BlockDefence;
                if (ctrl.warriorSkill_Special == WarriorSkillsSpecial.normal)
                    dmg *= Mathf.Clamp(0.75f - (0.03f * warSpec1), 0.1f, 1f);
                else if (ctrl.warriorSkill_Special == WarriorSkillsSpecial.fullBlock)
                    dmg *= Mathf.Clamp(0.55f - (0.02f * warSpec2), 0.05f, 1f);
                else if (ctrl.warriorSkill_Special == WarriorSkillsSpecial.moveBlock)
                    dmg *= Mathf.Clamp(0.9f - (0.035f * warSpec3), 0.1f, 1f);
                // Backside attack after block check
                if (attackAngle < 60)
                    dmg *= 0.5f;
            }
            else
                dmg *= blockMod;
            // A strong attack can break the block: the roll happens for every non-Character, but
            // for a Character only when stamina is below 2. The chance is 8% on a Character and
            // 35% otherwise; on a break, an AI's shieldCD moves 4 seconds ahead and the stun
            // effect is applied.
            if (strAttack && (!(this is Character) || ST_cur < 2))
                if (Random.value < (this is Character ? 0.08f : 0.35f))
                {
                    ctrl.Block(false);
                    if (ctrl is AIController)
                        (ctrl as AIController).shieldCD = Time.time + 4f;
                    AddEffect(stuning);
                }
        }
        // AIController may switch its target to whoever deals damage to it
        if (ctrl is AIController)
            if (Random.value < 0.5f)
                if (source != null)
                    if ((source is Controller) && (source as Controller).GetComponent<Creature>().faction != faction)
                        if (Time.time > nextTargetChange)
                        {
                            (ctrl as AIController).target = (source as Controller).transform;
                            // Retargeting needs a 50% roll, a Controller source of another
                            // faction, and 4 seconds since the last switch.
                            nextTargetChange = Time.time + 4f;
                        }

        if (this is Character && (this as Character).ArmorDefence > 0)
        {
            // Armour uses tiered divisors so that higher armour brings smaller returns: each tier's
            // divisor takes the armour above its floor, on what the tiers below let through. For
            // example, armour 150 gives x0.5, armour 250 gives x0.29, armour 400 gives x0.2, and
            // 450 or more is fixed at x0.1.
            if ((this as Character).ArmorDefence < 200)
                dmg *= 1 - ((this as Character).ArmorDefence / 300);
            else if ((this as Character).ArmorDefence < 300)
                dmg *= (1 - 200f / 300) * (1 - ((this as Character).ArmorDefence - 200) / 400);
            else if ((this as Character).ArmorDefence < 450)
                dmg *= (1 - 200f / 300) * (1 - 100f / 400) * (1 - ((this as Character).ArmorDefence - 300) / 500);
            else
                dmg *= 0.1f;
        }

        // While Rage is active, each hit taken adds 0.01 to damageMod, for at most 15 hits
        // (+0.15); removing Rage clears both damageMod and the count.
        if (rageDamageMod && rageKilledCount < 15)
        {
            rageKilledCount++;
            damageMod += 0.01f;
        }

        // defenceMod from Rage cuts damage, and debuffGetDamageMod from HunterSign, BattleMad and
        // combat-madness kills raises it. Example: 0.2 and 0.25 turn 10 into 10 * 0.8 * 1.25 = 10.
        dmg *= 1f - defenceMod;
        dmg *= 1 + debuffGetDamageMod;

        bool dmgCritical = false;

        // critical is a percent chance checked against an integer 0..99, so the default 1 gives a
        // 1% chance of x1.5 and 100 or more always crits.
        if (Random.Range(0, 100) < critical)
        {
            dmgCritical = true;
            dmg *= 1.5f;
        }
        // Unless the hit is flagged as not from the player, a non-critical hit on an AI with no
        // target counts as a surprise hit: x1.5, shown as critical, and the AI takes the object
        // tagged Player as its target.
        if (!notPlayerDamage)
        {
            if (!dmgCritical && GetComponent<AIController>() && GetComponent<AIController>().target == null)
            {
                dmg *= 1.5f;
                GetComponent<AIController>().target = GameObject.FindGameObjectWithTag("Player").GetComponent<Character>().transform;
                dmgCritical = true;
            }
        }

        // An AI with fireEffect that is hit by an arrow spawns its own arrowGo at its position,
        // sent along the reverse of the arrow's dir for half of this creature's Damage.
        if (ctrl is AIController && (ctrl as AIController).fireEffect && arrowSource != null)
        {
            if (ctrl.arrowGo != null)
            {
                GameObject fire = Instantiate(ctrl.arrowGo, transform.position, transform.rotation);
                fire.GetComponent<ArrowController>().Init(-arrowSource.dir,
                                                            faction, Damage / 2, 1f, 1, 1f, 1f, 0f, 1, null, false, null);
            }
        }
        // Runs when the player is hit, or when the player's controller deals the hit; the shake is
        // 0.4 on a critical hit and 0.15 otherwise, and a player in stealth gets ChangeAlpha
        // called.
        if (ctrl is PlayerController || (source != null && source is PlayerController && !notPlayerDamage))
        {
            GM.CC.Shake(0.1f, dmgCritical ? (0.4f) : (0.15f));
            if ((GM.playerChar != null && GM.playerChar.ctrl?.stealth == true))
                GM.playerChar.ctrl.ChangeAlpha();
        }
        // FullDefence leaves 2% of the damage and applies after every multiplier above, so a
        // 15-point critical becomes 0.3.
        if (maxDefence)
            dmg *= 0.02f;
        #region LuckyPoint
        if (ctrl is PlayerController)
        {
            // Chance to survive a lethal or near-lethal hit
            if (dmg > HP_cur && Time.time > nextAliveMiracle
                && Random.value < 0.1f + ((this as Character).charClass == CharacterClasses.WARRIOR ? 0.1f : 0))
            {
                // The rescue leaves 0.5 to 1.5 HP. Example: at HP_cur 8 a 20-point hit becomes 6.5
                // to 7.5. The chance is 10%, or 20% for a warrior.
                dmg = HP_cur - Random.Range(0.5f, 1.5f);
                nextAliveMiracle = Time.time + 30f;
            }
            else if (HP_cur - dmg <= 6 && Time.time > nextAliveMiracle && Random.value < 0.1f)
            {
                // A hit that would leave 6 HP or less has a 10% chance to be cut to 30-60%; both
                // rescues share the same 30-second cooldown.
                dmg *= Random.Range(0.3f, 0.6f);
                nextAliveMiracle = Time.time + 30f;
            }
        }


        #endregion

        // Negative dmg, such as poison ticks on a mutant, heals through the same clamp, shows a
        // green popup and returns before hit reactions and the death check.
        HP_cur -= dmg;
        // Popup damage text
        if (dmg >= 0)
            Popup.CreatePopupText(Camera.main.WorldToScreenPoint(transform.position),
              "-" + dmg.ToString(GM.floatValues ? "F1" : "F0"), Color.red, dmgCritical ? 3 : 1);
        else
        {
            Popup.CreatePopupText(Camera.main.WorldToScreenPoint(transform.position),
              "+" + Mathf.Abs(dmg).ToString(GM.floatValues ? "F1" : "F0"), Color.green, dmgCritical ? 3 : 1);
            return;
        }

        // Hit reactions run before the death check, so the killing blow also spawns blood and
        // plays the hurt sound.
        GetDamage();

        // If Creature died
        if (!(this is Character) && HP_cur < 1f || (this is Character && HP_cur <= 0))
        {
            // The killing Controller gets the victim's HP_max for its berserker effects.
            if (source is Controller)
                (source as Controller).CheckBerserkerSpecials(HP_max);
            // If there any blood prefab in the variables
            if (bloodParticle)
            {
                // Instantiate and destroy after 1 second
                Destroy(Instantiate(bloodParticle,
                    transform.position - transform.forward,
                    Quaternion.identity), 1f);
            }
            else if (bloodSlimeParticle)
            {
                Destroy(Instantiate(bloodSlimeParticle,
                    transform.position - transform.forward,
                    Quaternion.identity), 1f);
            }
            // If DeathSound is not null - play audio
            if (DeathSound)
                SFX.PlaySFX(DeathSound, transform.position);
            // Death handling
            Death();
        }
        else
            ctrl.OnDamage();
    }

    // If damage opponent
    private void GetDamage()
    {
        // Animation
        if (this is Mob && (this as Mob).mobPriority == Mob.MobPriority.boss)
        {
            // A boss with a continuous fire behaviour answers 30% of hits with an immediate
            // continuous attack and flinches only 3.5% of the time while staing is non-zero; other
            // creatures flinch on 35% of hits.
            if ((ctrl as AIController).behaviorsList.Contains(AIController.BEHAVIORS.CONTINUS_FIRE_COROUTINE) && (ctrl as AIController).continusAttack && Random.value < 0.3f)
                (ctrl as AIController).UseContinusAttack(0f, 0f);
            if (Random.value < 0.035f && ctrl.staing != 0)
                ctrl.anim.SetTrigger("GetDamage");
        }
        else if (Random.value < 0.35f)
            ctrl.anim.SetTrigger("GetDamage");

        CreateBlood();

        if (this is Character)
        {
            // Falls back to the component on GM's object when Init found no PlayerInputManager.
            if (!PIM)
                PIM = GM.GetComponent<PlayerInputManager>();
            PIM.GetDamageScreen();
        }
        // SFX
        if (GetDamageSound.Length == 1)
            SFX.PlaySFX(GetDamageSound[0], transform.position);
        else if (GetDamageSound.Length > 1)
            SFX.PlaySFX(GetDamageSound[Random.Range(0, GetDamageSound.Length)], transform.position);
    }
    private void AttackNoise()
    {
        // Get all objects around within 4f radius
        Collider2D[] collis = Physics2D.OverlapCircleAll(transform.position, 4);

        // if AlmostAware is enemy's controller - change stealths to agressive
        foreach (Collider2D collider in collis)
            if (collider.GetComponent<AIController>())
                if (collider.GetComponent<AIController>().target == null)
                    if (collider.GetComponent<AIController>().ObstacleToTarget(transform.position))
                        collider.GetComponent<AIController>().OverlapTargets(false);
    }
    #endregion

    public void CreateBloodPool()
    {
    }

    /// <summary>
    /// Spawns a one-second particle 30% of the time, then ground stains from bloodGo for anything
    /// but an undead Mob.
    /// </summary>
    public void CreateBlood()
    {
        // 30% see blood without object
        if (Random.value < 0.3)
        {
            if (bloodParticle)
            {
                Destroy(Instantiate(bloodParticle,
                    transform.position - transform.forward,
                    Quaternion.identity), 1f);
            }
            else if (bloodSlimeParticle)
            {
                Destroy(Instantiate(bloodSlimeParticle,
                    transform.position - transform.forward,
                    Quaternion.identity), 1f);
            }
        }

        if (bloodGo != null)
        {
            if (!(this is Mob) || (this as Mob).mobClass != Mob.MobClassess.undead)
            {
                // The integer Random.Range excludes its upper bound, so this gives 1 to 3 stains;
                // once HP is 0 it becomes 2 to 6, spread 1.5 times wider.
                int bloodCount = Random.Range(1, 4);
                float ratio = 1;
                if (HP_cur <= 0)
                {
                    bloodCount *= 2;
                    ratio = 1.5f;
                }
                for (int i = 0; i < bloodCount; i++)
                {
                        GameObject Blood = Instantiate(bloodGo, (Vector2)transform.position + new Vector2(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f)) * ratio, Quaternion.Euler(0, 0, Random.Range(0, 360)));
                        float greenFade = Random.Range(0f, 0.5f);
                        float shade = Random.Range(0f, 0.2f);
                        Color c = Blood.GetComponent<SpriteRenderer>().color;
                        // Mutant stains turn green with a random dark shade and get their collider
                        // enabled; other stains darken the prefab's colour by up to 0.2 per
                        // channel.
                        if (this is Mob && (this as Mob).mobClass == Mob.MobClassess.mutant)
                        {
                            Blood.GetComponent<SpriteRenderer>().color = new Color(shade, 1 - greenFade, shade, Random.Range(0.75f, 1));
                            Blood.GetComponent<CircleCollider2D>().enabled = true;
                        }
                        else
                        {
                            Blood.GetComponent<SpriteRenderer>().color = new Color(c.r - shade, c.g - shade, c.b - shade, Random.Range(0.6f, 1));
                        }
                        // Each stain lasts 45 to 60 seconds and is registered in GM.bloodsGo after
                        // UpdateBloodList is called.
                        Destroy(Blood, Random.Range(45f, 60f));
                        GM.UpdateBloodList();
                        GM.bloodsGo.Add(Blood);
                    } 
                }
        }
    }

    /// <summary>
    /// Creature Death Method, Particles, yes, but MainController redefine that method
    /// </summary>
    public virtual void Death()
    {

    }


    /// <summary>
    /// Every frame: re-finds missing scene objects, regenerates HP, ticks poison, decays build-up,
    /// applies stamina regeneration and counts down effects.
    /// </summary>
    private void Update()
    {
        #region Find Objects
        if (!SFX)
            SFX = Object.FindObjectOfType<SFXController>();
        if (!Popup)
            Popup = Object.FindObjectOfType<PopupTextManager>();
        if (!GM)
            GM = Object.FindObjectOfType<GameManager>();
        #endregion
        // Regeneration HP
        if (HP_cur < HP_max)
            HP_cur += Time.deltaTime * (HP_reg + hpReg_mod);

        // Poison effect handle
        if (debuffDamage > 0)
        {
            // Instantly deal damage per second
            if (Time.time > nextPoison)
            {
                // Mutant Mobs get the damage negated and so heal. The tick skips shields and
                // blocks, and it counts as player damage only on the player's own creature, which
                // keeps the surprise-hit x1.5 off AI victims.
                SetDamage((this is Character || (this as Mob).mobClass != Mob.MobClassess.mutant ? debuffDamage : -debuffDamage), notPlayerDamage: !(ctrl is PlayerController), ignoreShield: true);

                nextPoison = Time.time + 1;
            }
        }
        else
            PoisonCur -= Time.deltaTime;

        // Pertification effect handle
        if (PertificationCur > 0)
        {
            // Petrification build-up decays by one per second whether or not the debuff is active.
            PertificationCur -= Time.deltaTime;
        }

        if (this is Character)
        {
            // Character stamina factor: 0.3 while blocking, -0.3 with the wizard shield up, -0.5
            // in stealth or while running, otherwise 1 plus ST_reg buffs. Example: ST_reg 3 while
            // running drains 1.5 per second. Other creatures keep stMod at 1.
            stMod = ctrl.anim.GetBool("Block") ? 0.3f : ctrl.wizShield.activeInHierarchy ? -0.3f : (ctrl.stealth || ctrl.run) ? -0.5f : 1f + stReg_mod;
        }
        ST_cur += Time.deltaTime * ST_reg * stMod;
        ST_cur = Mathf.Clamp(ST_cur, 0, ST_max);

        // Empty stamina drops the wizard shield and stealth and clears panelPress on RP; this cast
        // expects every Character to use a PlayerController.
        if (ST_cur <= 0 && this is Character)
        {
            if (ctrl.wizShield)
                ctrl.wizShield.SetActive(false);
            if (ctrl.stealth)
                ctrl.ChangeAlpha();
            (ctrl as PlayerController).RP.panelPress = false;
        }
        UpdateBuffs();
    }

    /// <summary>
    /// Effects whose time is 0 never expire. When one runs out it is removed, and the scan restarts
    /// through recursion because RemoveEffect changes the list's indices; the outer call then
    /// returns.
    /// </summary>
    private void UpdateBuffs()
    {
        if (buffsList.Count > 0)
            for (int i = 0; i < buffsList.Count; i++)
            {
                IEffect item = buffsList[i];
                if (item.time != 0f)
                {
                    if (item.timeReal > 0)
                        item.timeReal -= Time.deltaTime;
                    else
                    {
                        RemoveEffect(item);
                        UpdateBuffs();
                        // Needs a PlayerInputManager in the scene even when the creature is not a
                        // Character.
                        if (PIM == null) PIM = Object.FindObjectOfType<PlayerInputManager>();
                        PIM.UpdateBuffsList();
                        return;
                    }
                }
            }
    }

    /// <summary>
    /// With combat madness, each kill raises debuffGetDamageMod by 0.01 for at most 15 kills; with
    /// RaptureOfBattle the victim's max HP goes to the controller.
    /// </summary>
    public void CheckBerserkerSpecials(float hp_Max)
    {
        if (combatMadness && combatMadKilledCount < 15)
        {
            combatMadKilledCount++;
            debuffGetDamageMod += 0.01f;
        }
        if (battleHPonKill)
            ctrl.BersSpecAddHP(hp_Max);
    }

    #region Effects
    /// <summary>
    /// HP_add, MP_add and HealMe take effect at once and are never stored. Any other effect first
    /// clears every stored entry of its type, then a new Buff or Debuff copy is built, so the
    /// countdown never changes the asset that was passed in.
    /// </summary>
    public void AddEffect(IEffect effect)
    {
        if (effect == null)
            return;
        if (effect is Buff && (effect as Buff).buffType == BuffTypes.HP_add)
        {
            HP_cur += effect.value;
            Popup.CreatePopupText(Camera.main.WorldToScreenPoint(transform.position),
                "+" + effect.value.ToString("F1"), Color.green, 1f);
            return;
        }
        if (effect is Buff && (effect as Buff).buffType == BuffTypes.MP_add)
        {
            ST_cur += effect.value;
            Popup.CreatePopupText(Camera.main.WorldToScreenPoint(transform.position),
                "+" + effect.value.ToString("F1"), Color.blue, 1f);
            return;
        }
        if (effect is Buff && (effect as Buff).buffType == BuffTypes.HealMe)
        {
            // A Character heals through AddHP by HP_max minus HP_cur truncated to an int, so 45.7
            // of 100 adds 55; stamina is refilled and poison cleared as well.
            if (this is Character)
                (this as Character).AddHP(HP_max - (int)HP_cur);
            else
                HP_cur = HP_max;
            ST_cur = ST_max;
            RemoveEffect(DebuffTypes.Poison);
            return;
        }

        NormalizeEffects(effect);

        IEffect effect2;
        if (effect is Buff)
        {
            effect2 = ScriptableObject.CreateInstance<Buff>();
            (effect2 as Buff).buffType = (effect as Buff).buffType;
        }
        else
        {
            effect2 = ScriptableObject.CreateInstance<Debuff>();
            (effect2 as Debuff).debuffType = (effect as Debuff).debuffType;
        }
        effect2.icon = effect.icon;
        effect2.time = effect.time;
        effect2.timeReal = effect.timeReal;
        effect2.value = effect.value;
        if (buffsList.Count > 0)
        {
            if (buffsList.Contains(effect2))
            {
                RemoveEffect(effect2);
                if (this is Character)
                    PIM.UpdateBuffsList();
            }
        }
        
		// UseEffect applies the copy's modifiers and appends it to buffsList.
		UseEffect(effect2);
    }
    /// <summary>
    /// Walks backwards while removing, and goes through RemoveEffect, so an old effect's modifiers
    /// are undone before the new effect adds its own.
    /// </summary>
    private void NormalizeEffects(IEffect effect)
    {
        for (int i = buffsList.Count - 1; i >= 0; i--)
        {
            if ((effect is Buff) && (buffsList[i] is Buff) && (buffsList[i] as Buff).buffType == (effect as Buff).buffType
                || (effect is Debuff) && (buffsList[i] is Debuff) && (buffsList[i] as Debuff).debuffType == (effect as Debuff).debuffType)
            {
                RemoveEffect(buffsList[i]);
            }
        }
    }

    /// <summary>
    /// Applies the given instance directly, skipping AddEffect's copy and same-type cleanup, and
    /// removes it after effect.time seconds.
    /// </summary>
    public IEnumerator BuffCoroutine(IEffect effect)
    {
        UseEffect(effect);
        yield return new WaitForSeconds(effect.time);
        RemoveEffect(effect);
    }

    /// <summary>
    /// Modifier fields written only by UseEffect and the RemoveEffect overloads, and read by
    /// SetDamage, Update and the HP_max, ST_max and Damage properties.
    /// </summary>
    protected float hpReg_mod = 0f;
    protected float stReg_mod = 0f;
    protected float hpMod = 0f;
    protected float mpMod = 0f;
    protected float damageMod = 0f;
    protected float xpMod = 0f;
    /// <summary>
    /// Poison damage per second; Update ticks poison only while this is above zero.
    /// </summary>
    protected float debuffDamage = 0f;
    protected float debuffGetDamageMod = 0f;
    protected float defenceMod = 0f;
    protected bool maxDefence = false;
    protected bool rageDamageMod = false;
    protected bool combatMadness = false;
    protected bool battleHPonKill = false;

    /// <summary>
    /// Hits counted under Rage and kills counted under combat madness, each capped at 15.
    /// </summary>
    private int rageKilledCount = 0;
    private int combatMadKilledCount = 0;
    private float stMod = 1f;
    /// <summary>
    /// Shows the localized name under the key "itemUsableTypes_" plus the enum name, adds the
    /// effect's value to the matching field, restarts timeReal from time and appends the effect to
    /// the list.
    /// </summary>
    public void UseEffect(IEffect effect)
    {
        if (effect is Buff)
        {
            Popup.CreatePopupText(Camera.main.WorldToScreenPoint(transform.position),
                LanguageManager.Instance.GetTextValue("itemUsableTypes_" + (effect as Buff).buffType.ToString()),
                Color.cyan, 1.2f);
            switch ((effect as Buff).buffType)
            {
                case BuffTypes.HP_reg:
                    hpReg_mod += effect.value;
                    break;
                case BuffTypes.ST_reg:
                    stReg_mod += effect.value;
                    break;
                case BuffTypes.HP_mod:
                    hpMod += effect.value; break;
                case BuffTypes.ST_mod:
                    mpMod += effect.value; break;
                case BuffTypes.damageMod:
                    // damageMod buff values are percentages: 25 adds 0.25.
                    damageMod += effect.value / 100; break;
                case BuffTypes.XP_mod:
                    xpMod += effect.value; break;
                case BuffTypes.FullDefence:
                    maxDefence = true; break;
                // Rage adds 0.1 plus value to both damage and defence, takes 15 from the stamina
                // max and starts the hit counting in SetDamage.
                case BuffTypes.Rage:
                    rageDamageMod = true;
                    defenceMod += 0.1f + effect.value;
                    damageMod += 0.1f + effect.value;
                    stMax -= 15f;
                    break;
                // BattleMad makes the creature take 20% more damage, adds 0.2 plus value to damage
                // and takes 15 from the stamina max.
                case BuffTypes.BattleMad:
                    combatMadness = true;
                    debuffGetDamageMod += 0.2f;
                    damageMod += 0.2f + effect.value;
                    stMax -= 15f;
                    break;
                case BuffTypes.RaptureOfBattle:
                    battleHPonKill = true;
                    stMax -= 20f;
                    break;
                default:
                    break;
            }
        }
        else
        {   // DEBUFFS
            Popup.CreatePopupText(Camera.main.WorldToScreenPoint(transform.position) + Vector3.up / 2,
                LanguageManager.Instance.GetTextValue("itemUsableTypes_" + (effect as Debuff).debuffType.ToString()),
                new Color(1, 0.1f, 0.4f), 1.2f);
            switch ((effect as Debuff).debuffType)
            {
                case DebuffTypes.Poison: debuffDamage += effect.value; break;
                case DebuffTypes.ItemBroken: break;
                // Slowly replaces the speed factor with its value instead of stacking.
                case DebuffTypes.Slowly: ctrl.speed_modSlowly = effect.value; break;
                // Stun stops the body, calls Staing(0) and shows the stun animation and particles;
                // the IEffect overload of RemoveEffect calls Staing(1).
                case DebuffTypes.Stun:
                    GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    ctrl.Staing(0);
                    ctrl.anim.SetBool("stun", true);
                    if (stuningParticles)
                        stuningParticles.SetActive(true);
                    break;
                case DebuffTypes.HunterSign:
                    // Sets rather than adds, cancelling HP_reg; the value raises damage taken.
                    hpReg_mod = -HP_reg;
                    debuffGetDamageMod += effect.value;
                    break;
                case DebuffTypes.Pertification:
                    // Petrification sets speed to 15% and swaps every child sprite to
                    // DamagedMaterial.
                    ctrl.speed_modSlowly = 0.15f;
                    if (GetComponentsInChildren<SpriteRenderer>().Length > 0)
                    {
                        foreach (SpriteRenderer rend in GetComponentsInChildren<SpriteRenderer>())
                        {
                            rend.material = DamagedMaterial;
                        }
                    }
                    break;
            }
        }
        // timeReal restarts from time, so each stored copy gets its full duration.
        effect.timeReal = effect.time;
        buffsList.Add(effect);
        if (this is Character)
        {
            if (PIM != null)
            {
                PIM.UpdateBuffsList();
                PIM.UpdateBarsSize();
            }
        }
    }
    /// <summary>
    /// Undoes UseEffect and then removes every entry of the same type from the list. Additive
    /// fields are floored at 0; Rage and BattleMad set damageMod to 0 instead of subtracting.
    /// </summary>
    public void RemoveEffect(IEffect effect)
    {
        if (effect is Buff)
        {
            switch ((effect as Buff).buffType)
            {
                case BuffTypes.HP_reg:
                    hpReg_mod -= effect.value;
                    // Example: hpReg_mod 1 minus a buff value of 2 ends at 0, not -1.
                    if (hpReg_mod < 0f) hpReg_mod = 0f;
                    break;
                case BuffTypes.ST_reg:
                    stReg_mod -= effect.value;
                    if (stReg_mod < 0f) stReg_mod = 0f;
                    break;
                case BuffTypes.HP_mod:
                    hpMod -= effect.value;
                    if (hpMod < 0f) hpMod = 0f;
                    break;
                case BuffTypes.ST_mod:
                    mpMod -= effect.value;
                    if (mpMod < 0f) mpMod = 0f;
                    break;
                case BuffTypes.damageMod:
                    damageMod -= effect.value / 100;
                    if (damageMod < 0f) damageMod = 0f;
                    break;
                case BuffTypes.FullDefence:
                    maxDefence = false;
                    break;
                case BuffTypes.Rage:
                    rageDamageMod = false;
                    defenceMod = 0f;
                    damageMod = 0f;
                    rageKilledCount = 0;
                    // Gives back the 15 stamina max that Rage took.
                    stMax += 15f;
                    break;
                case BuffTypes.BattleMad:
                    combatMadness = false;
                    damageMod = 0f;
                    debuffGetDamageMod = 0f;
                    combatMadKilledCount = 0;
                    stMax += 15f;
                    break;
                case BuffTypes.RaptureOfBattle:
                    battleHPonKill = false;
                    stMax += 20f;
                    break;
                default:
                    break;
            }
        }
        else
        {   // DEBUFFS
            switch ((effect as Debuff).debuffType)
            {
                case DebuffTypes.Poison:
                    debuffDamage -= effect.value;
                    if (debuffDamage < 0f) debuffDamage = 0f;
                    break;
                case DebuffTypes.ItemBroken: break;
                // Slowly and Petrification share one restore: speed factor back to 1 and
                // NormalMaterial on every child sprite.
                case DebuffTypes.Slowly:
                case DebuffTypes.Pertification:
                    ctrl.speed_modSlowly = 1f;
                    if (GetComponentsInChildren<SpriteRenderer>().Length > 0)
                    {
                        foreach (SpriteRenderer rend in GetComponentsInChildren<SpriteRenderer>())
                        {
                            rend.material = NormalMaterial;
                        }
                    }
                    break;
                case DebuffTypes.Stun:
                    ctrl.Staing(1);
                    if (stuningParticles)
                        stuningParticles.SetActive(false);
                    ctrl.anim.SetBool("stun", false);
                    break;
                case DebuffTypes.HunterSign:
                    hpReg_mod = 0f;
                    debuffGetDamageMod = 0f;
                    break;
            }
        }
        RemoveEffectType(effect);
        if (this is Character)
        {
            if (PIM != null)
            {
                PIM.UpdateBuffsList();
                PIM.UpdateBarsSize();
            }
        }
    }
    /// <summary>
    /// Removes every entry of the same buff or debuff type, not just the given instance, walking
    /// backwards so RemoveAt leaves the remaining indices valid.
    /// </summary>
    private void RemoveEffectType(IEffect effect)
    {
        if (buffsList.Count > 0)
            for (int i = buffsList.Count - 1; i >= 0; i--)
                if (buffsList[i] is Buff && effect is Buff && (buffsList[i] as Buff).buffType == (effect as Buff).buffType)
                {
                    buffsList.RemoveAt(i);
                }
                else if (buffsList[i] is Debuff && effect is Debuff && (buffsList[i] as Debuff).debuffType == (effect as Debuff).debuffType)
                {
                    buffsList.RemoveAt(i);
                }
    }
    /// <summary>
    /// Clears a debuff by type: fields go back to defaults instead of being reduced, and only the
    /// last matching entry is taken off the list. For Stun, only the animator flag is cleared here.
    /// </summary>
    public void RemoveEffect(DebuffTypes debuffType)
    {
        switch (debuffType)
        {
            case DebuffTypes.Poison:
                debuffDamage = 0f;
                break;
            case DebuffTypes.ItemBroken: break;
            case DebuffTypes.Slowly:
            case DebuffTypes.Pertification:
                ctrl.speed_modSlowly = 1f;
                if (GetComponentsInChildren<SpriteRenderer>().Length > 0)
                {
                    foreach (SpriteRenderer rend in GetComponentsInChildren<SpriteRenderer>())
                    {
                        rend.material = NormalMaterial;
                    }
                }
                break;
            case DebuffTypes.Stun:
                ctrl.anim.SetBool("stun", false);
                break;
            case DebuffTypes.HunterSign:
                hpReg_mod = 0f;
                debuffGetDamageMod = 0f;
                break;
        }

        for (int i = buffsList.Count - 1; i >= 0; i--)
        {
            IEffect item = buffsList[i];
            if (item is Debuff && (item as Debuff).debuffType == debuffType)
            {
                buffsList.RemoveAt(i);
                break;
            }
        }
        if (this is Character)
            PIM.UpdateBuffsList();
    }
    /// <summary>
    /// Zeroes the buff's field and removes the last matching entry; other buff types, such as Rage,
    /// change only the list.
    /// </summary>
    public void RemoveEffect(BuffTypes buffType)
    {
        switch (buffType)
        {
            case BuffTypes.HP_reg:
                hpReg_mod = 0f;
                break;
            case BuffTypes.ST_reg:
                stReg_mod = 0f;
                break;
            case BuffTypes.HP_mod:
                hpMod = 0f;
                break;
            case BuffTypes.ST_mod:
                mpMod = 0f;
                break;
            case BuffTypes.damageMod:
                damageMod = 0f;
                break;
            case BuffTypes.FullDefence:
                maxDefence = false;
                break;
            default:
                break;
        }
        for (int i = buffsList.Count - 1; i >= 0; i--)
        {
            IEffect item = buffsList[i];
            {
                if (item is Buff && (item as Buff).buffType == buffType)
                {
                    buffsList.RemoveAt(i);
                    break;
                }
            }
        }
        if (this is Character)
            PIM.UpdateBuffsList();
    }

    /// <summary>
    /// Builds up only while no poison is active, and elementals are immune. Each call adds
    /// value/time. Example: value 20 and time 5 add 4 per hit, so a level-1 target with PoisonMax
    /// 10 is poisoned on the third hit.
    /// </summary>
    public void AddPoison(Debuff poison)
    {
        if (this is Mob && (this as Mob).mobClass == Mob.MobClassess.elemental)
            return;

        if (debuffDamage == 0)
        {
            PoisonCur += poison.value / poison.time;
            if (PoisonCur >= PoisonMax + ((lvl - 1) * 0.1f))
            {
                AddEffect(poison);
                PoisonCur = 0f;
                // Mutant Mobs are poisoned without a popup.
                if (!(this is Mob && (this as Mob).mobClass == Mob.MobClassess.mutant))
                    Popup.CreatePopupText(Camera.main.WorldToScreenPoint(transform.position),
                        LanguageManager.Instance.GetTextValue("PoisonedCaps"),
                        Color.red, this is Character ? 2 : 1);
            }
        }
    }
    public void AddPetrification(Debuff effect)
    {
        if (this is Mob && (this as Mob).mobClass == Mob.MobClassess.elemental)
            return;

        // Once the threshold is reached, petrification also costs a third of the current HP at
        // once. Elementals are immune, as they are to poison. The list holds copies, so an active
        // petrification is found by its type.
        if (!buffsList.Exists(e => e is Debuff && (e as Debuff).debuffType == effect.debuffType))
        {
            PertificationCur += effect.value;
            if (PertificationCur >= PertificationMax + ((lvl - 1) * 0.1f))
            {
                AddEffect(effect);
                // Example: value 3 and PertificationMax 8 at level 1 trigger on the third call,
                // and a target at 90 HP takes 30. notPlayerDamage avoids the surprise hit, while
                // armour, defence and critical modifiers still apply.
                SetDamage(HP_cur * 0.33334f, notPlayerDamage: true, ignoreShield: true);
                PertificationCur = 0f;
                Popup.CreatePopupText(Camera.main.WorldToScreenPoint(transform.position),
                    LanguageManager.Instance.GetTextValue("PertificationCaps"),
                    Color.red, this is Character ? 2 : 1);
            }

        }
    }
    #endregion

    /// <summary>
    /// Immortal for 0.2 sec after getting damage
    /// </summary>
    /// <returns></returns>
    public IEnumerator ImmortalCoroutine()
    {
        // Does nothing if already immortal, so overlapping starts neither stack nor extend the
        // window. Example: immortalCD 0.2 gives 0.2 seconds for a Character and 0.1 for others.
        if (!Immortal)
        {
            Immortal = true;
            yield return new WaitForSeconds(immortalCD / (this is Character ? 1 : 2));
            Immortal = false;
        }
    }


}
