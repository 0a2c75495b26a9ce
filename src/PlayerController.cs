/*
 * Player input controller that lives across scene loads. Update gathers movement from the keyboard
 * axes plus the on-screen stick or arrow pad, eases the camera toward the Character's field of
 * view and picks what to face, while FixedUpdate applies the movement. Targeting either raycasts
 * toward the mouse cursor or picks the nearest enemy every half second and turns toward it. The
 * hunter and berserker specials spend stamina or wait on cooldowns tracked in nextSpecial.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CnControls;
using SmartLocalization;
using UnityEngine.UI;


public class PlayerController : Controller {

	private Vector2    direction;
	private Camera     cam;

	private GameManager GM;

	private MovementArrows MA;

	public bool rotateToTarget;
    public RightPanel RP;

	void Start () {
		// The player survives scene loads; Update rebuilds scene references once the old camera is
		// gone.
		DontDestroyOnLoad(gameObject);
		Init();
        LoadDefault();
	}

    void LoadDefault()
    {
        // Skill choices are stored per class number, 0 to 4; a missing key casts 0 to each enum's
        // first value.
        warriorSkill_Speed = (WarriorSkillsSpeed)PlayerPrefs.GetInt("curSkill0_spd");
        warriorSkill_Strength = (WarriorSkillsStrength)PlayerPrefs.GetInt("curSkill0_str");
        warriorSkill_Special = (WarriorSkillsSpecial)PlayerPrefs.GetInt("curSkill0_spc");
        archerSkill_Speed = (ArcherSkillsSpeed)PlayerPrefs.GetInt("curSkill1_spd");
        archerSkill_Strength = (ArcherSkillsStrength)PlayerPrefs.GetInt("curSkill1_str");
        archerSkill_Special = (ArcherSkillsSpecial)PlayerPrefs.GetInt("curSkill1_spc");
        wizardSkill_Speed = (WizardSkillsSpeed)PlayerPrefs.GetInt("curSkill2_spd");
        wizardSkill_Strength = (WizardSkillsStrength)PlayerPrefs.GetInt("curSkill2_str");
        wizardSkill_Special = (WizardSkillsSpecial)PlayerPrefs.GetInt("curSkill2_spc");
        hunterSkill_Speed = (HunterSkillsSpeed)PlayerPrefs.GetInt("curSkill3_spd");
        hunterSkill_Strength = (HunterSkillsStrength)PlayerPrefs.GetInt("curSkill3_str");
        hunterSkill_Special = (HunterSkillsSpecial)PlayerPrefs.GetInt("curSkill3_spc");
        bersSkill_Speed = (BerserkerSkillsSpeed)PlayerPrefs.GetInt("curSkill4_spd");
        bersSkill_Strength = (BerserkerSkillsStrength)PlayerPrefs.GetInt("curSkill4_str");
        bersSkill_Special = (BerserkerSkillsSpecial)PlayerPrefs.GetInt("curSkill4_spc");
    }

	public void Init(){
		GM = FindObjectOfType<GameManager>();
		// Registers itself with the PlayerInputManager on the GameManager object.
		GM.GetComponent<PlayerInputManager>().PC = this;
		_creature = GetComponent<Character>();
		MA = FindObjectOfType<MovementArrows>();
		cam = Camera.main;

		if(cam){
			// Snaps the camera to the normal view at once; Update eases it from then on.
			cam.orthographicSize = ((Character)_creature).FOV_normal;
		}
		RP = FindObjectOfType<RightPanel>();

	}

    // The Update function always runs once per frame.
    void Update () {

		// After a scene change the destroyed camera compares equal to null, so the references and
		// the creature are set up again.
		if(cam == null){
			Init();
			_creature.Init();
		}
		if (GM.screenState == GameManager.ScreenStates.DEATHSCREEN)
			return;
        if (!RP.panelPress)
        {
            anim.SetFloat("speedAttack", ((Character)_creature).AttackSpeed * attackSpeedMod);
        }
			
		direction.x = Input.GetAxis("Horizontal");
		direction.y = Input.GetAxis("Vertical");

		if (GM.inputType == GameManager.InputTypes.STICK) {
			// Stick or arrow input is added to the keyboard axes, so both combine.
			direction += new Vector2 (CnInputManager.GetAxis ("Horizontal"), CnInputManager.GetAxis ("Vertical"));
		}
		else if (GM.inputType == GameManager.InputTypes.ARROWS) {
			if (!MA) {
				MA = FindObjectOfType<MovementArrows>();
			}
			direction += MA.Direction();	
		}
        // Zoom freezes while time is stopped.
        if(Time.timeScale > 0)
        {
            if (anim.GetBool("Block") || stealth || anim.GetBool("WizSpecial"))
            {
                // Each frame closes 20 % of the gap to the target size. Running aims 12 % wider,
                // e.g. 4 becomes 4.48.
                cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, ((Character)_creature).FOV_mod * 1f, 0.2f);
            }
            else if (run)
            {
                cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, ((Character)_creature).FOV_normal * 1.12f, 0.2f);
            }
            else
            {
                cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, ((Character)_creature).FOV_normal * 1f, 0.2f);
            }
        }
        
        if (GM.toMouseRotation) {
			Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector2 moveDir = (mousePos - (Vector2)transform.position).normalized;
			bool targeted = false;
			// Compared against squared distances, so only enemies within about 9.9 units qualify.
			float minTargetDist = 99;
			Debug.DrawLine(transform.position,mousePos, Color.red);

			// Rays run along the facing direction as far as the cursor distance, keeping the
			// nearest creature of another faction with a clear path.
			foreach (RaycastHit2D hit in Physics2D.RaycastAll(transform.position,transform.right,(mousePos-(Vector2)transform.position).magnitude,targets)) {
				if (hit.transform.GetComponent<Creature>() && hit.transform.GetComponent<Creature>().faction != _creature.faction){
					if ((transform.position - hit.transform.position).sqrMagnitude < minTargetDist && 
                    !ObstacleToTarget(hit.transform.position))
                    {
						playerTarget = hit.transform.GetComponent<Creature>();
						minTargetDist = (transform.position - hit.transform.position).sqrMagnitude;	
						targeted = true;
                        counterForResetTarget = 0;
					}
				}	
			}
            if (!targeted)
            {
                counterForResetTarget++;
                // The target is cleared only after 24 frames in a row without a hit.
                if(counterForResetTarget >= 24)
                {
                    playerTarget = null;
                }
            }
			Rotate(moveDir, false);
		}
        else if (playerTarget != null && !GM.toMouseRotation)
        {
            RotateToTarget(true);
        }
		else {
			Rotate(direction, false);
		}

		if (!stealth) {
			ArchSpecial (false);			
		}

	}

    int counterForResetTarget;

    float nextRotate;

	void FixedUpdate(){
		Move (direction);
        // Without mouse aiming, the nearest enemy is re-picked every 0.5 s, and Update then turns
        // toward it.
        if (Time.time > nextRotate && GM.toMouseRotation == false)
        {
            RotateToTarget(false);
            nextRotate = Time.time + 0.5f;
        }
    }

    public Creature playerTarget;
    public GameObject healParticles;

    /// <summary>
    /// locked: face playerTarget. Otherwise pick the nearest visible enemy within 5 units, or
    /// none.
    /// </summary>
    public void RotateToTarget(bool locked)
    {
        if (locked)
            Rotate(playerTarget.transform.position - transform.position, false);
        else
            playerTarget = Nearest(5);
    }

    /// <summary>
    /// On press, for three attacks' stamina and a 4 s cooldown: mark the target (HunterSign),
    /// slow the foes within 3 units, or poison them.
    /// </summary>
    public void HunterSpecial(bool press)
    {
        // With an attack cost of 10, the special costs 30. A hunter sign with no target returns
        // before any stamina is spent.
        float st = _creature.attackSTPrice * 3;
        if (!press || _creature.ST_cur < st || Time.time < nextSpecial)
            return;
        if (hunterSkill_Special == HunterSkillsSpecial.hunterSign)
        {
            if (!playerTarget)
                return;
            playerTarget.AddEffect(NewDebuff(DebuffTypes.HunterSign, 10, 0.3f));
        }
        else
            foreach (Creature c in Foes(transform.position, 3))
                c.AddEffect(hunterSkill_Special == HunterSkillsSpecial.hunterNet ?
                    NewDebuff(DebuffTypes.Slowly, 4, 0.4f) : NewDebuff(DebuffTypes.Poison, 5, _creature.Damage * 0.3f));
        _creature.ST_cur -= st;
        nextSpecial = Time.time + 4;
    }

    /// <summary>
    /// On press: 15 s of Rage, BattleMad or RaptureOfBattle (the special's order), every 30 s.
    /// </summary>
    public void BersSpecFunction(bool press)
    {
        if (!press || Time.time < nextSpecial)
            return;
        Buff b = ScriptableObject.CreateInstance<Buff>();
        // Index 0 maps to Rage and the next indices to the types after it; no stamina is spent.
        b.buffType = BuffTypes.Rage + (int)bersSkill_Special;
        b.time = 15;
        _creature.AddEffect(b);
        nextSpecial = Time.time + 30;
    }

    public void BersRotateAttackLoop(bool press)
    {
        // True while the button is held, false on release.
        rotateAttack = press;
    }
}
