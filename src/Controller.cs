using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of the player's, the mobs' and the bosses' controllers: moving, turning, attacks and the
/// class specials.
/// </summary>
public class Controller : MonoBehaviour {

	public Transform myTransform;
	protected Creature _creature;
	public Animator anim;
	public Rigidbody2D rigid;

	public float animSpeed = 1;
	[Range(0, 1)]
	public float speed_rotate = .25f;
	public float speed_mod = 1;
	public float speed_modSlowly = 1;
	public float speed_move = 2;
	// 1 moves normally, 0 freezes moving, turning and attacks.
	public float staing = 1;
	public float attackSpeedMod = 1;
	public float attackDamageMod = 1;
	public float nextAttack;
	// Arrows per shot of the volley attack and of the animation event ArchEvent.
	public int multiArch = 1;
	public bool run;
	public bool stealth;

	public LayerMask targets;
	public LayerMask obstaclesLayer;
	public GameObject arrowGo;
	public GameObject wizShield;

	public WarriorSkillsSpeed warriorSkill_Speed;
	public WarriorSkillsStrength warriorSkill_Strength;
	public WarriorSkillsSpecial warriorSkill_Special;
	public ArcherSkillsSpeed archerSkill_Speed;
	public ArcherSkillsStrength archerSkill_Strength;
	public ArcherSkillsSpecial archerSkill_Special;
	public WizardSkillsSpeed wizardSkill_Speed;
	public WizardSkillsStrength wizardSkill_Strength;
	public WizardSkillsSpecial wizardSkill_Special;
	public HunterSkillsSpeed hunterSkill_Speed;
	public HunterSkillsStrength hunterSkill_Strength;
	public HunterSkillsSpecial hunterSkill_Special;
	public BerserkerSkillsSpeed bersSkill_Speed;
	public BerserkerSkillsStrength bersSkill_Strength;
	public BerserkerSkillsSpecial bersSkill_Special;

	public Vector2 Direction { get { return transform.right; } }

	protected float nextSpecial;
	protected bool rotateAttack;
	float rollEnd;
	Vector2 lastDir;

	protected virtual void OnEnable(){
		myTransform = transform;
		_creature = GetComponent<Creature>();
		anim = GetComponent<Animator>();
		rigid = GetComponent<Rigidbody2D>();
	}

	public bool ObstacleToTarget(Vector2 p){
		return Physics2D.Linecast(transform.position, p, obstaclesLayer);
	}

	public void Rotate(Vector2 dir, bool smooth = true){
		if(dir == Vector2.zero || staing == 0) return;
		Quaternion q = Quaternion.Euler(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
		transform.rotation = smooth ? Quaternion.Lerp(transform.rotation, q, speed_rotate) : q;
	}

	public void Move(Vector2 dir){
		// The player runs while the right panel is held (RightPanel.panelPress).
		if(this is PlayerController) run = ((PlayerController)this).RP.panelPress && dir != Vector2.zero;
		// A roll keeps the last moving direction at triple speed. A warrior blocks standing still
		// unless he has moveBlock; other blockers walk at half speed.
		if(Time.time < rollEnd) dir = lastDir * 3;
		else{
			if(dir != Vector2.zero) lastDir = dir.normalized;
			if(anim.GetBool("Block")) dir *= _creature is Character && warriorSkill_Special != WarriorSkillsSpecial.moveBlock ? 0 : .5f;
		}
		rigid.velocity = dir * speed_move * speed_modSlowly * staing * (run ? 1.6f : 1);
		anim.SetBool("Move", rigid.velocity.sqrMagnitude > 0.0005f);
	}

	/// <summary>
	/// ids come in blocks of 9 per class (warrior 0, archer 9, wizard 18, hunter 27, berserker 36):
	/// +0..2 the speed skills, +3..5 the strength skills. The AI also sends 6 and 15 as strong
	/// attacks. Each case only sets how the hit or shot differs from the plain one.
	/// </summary>
	public void Attack(int id){
		// The berserker's spin repeats this attack every frame until BersRotateAttackLoop(false).
		if(id == 39 && !rotateAttack){
			StartCoroutine(RotateAttackCoroutine());
			return;
		}
		if(Time.time < nextAttack || staing == 0) return;

		bool ranged = false, str = false, round = false;
		float mod = 1, cd = 1, st = 1, range = 1, crit = 1, stun = 0, vamp = 0, mana = 0, expl = 0;
		int count = 1, pierce = 1, chain = 1;
		switch(id){
		case 1: case 36: stun = .25f; mod = .8f; break;
		case 2: vamp = .2f; mod = .8f; break;
		case 3: case 6: str = true; mod = 2; cd = st = 2; break;
		case 4: str = true; mod = 1.5f; range = 1.5f; cd = 2; st = 2.5f; break;
		case 5: str = true; mod = 1.3f; stun = .6f; cd = st = 2; break;
		case 9: ranged = true; break;
		case 10: ranged = true; mod = .7f; cd = .6f; break;
		case 11: ranged = true; mod = .7f; count = _creature is Character ? 3 : multiArch; break;
		case 12: case 15: ranged = str = true; mod = 2; cd = st = 2; break;
		case 13: ranged = str = true; mod = stealth ? 3 : 1.5f; crit = stealth ? 3 : 1; cd = st = 2; break;
		case 14: ranged = str = true; mod = 1.5f; pierce = 3; cd = st = 2; break;
		case 18: ranged = true; expl = 1; break;
		case 19: ranged = true; mod = .7f; chain = 3; expl = 3; break;
		case 20: ranged = true; mod = .5f; count = 3; break;
		case 21: ranged = str = true; mod = 2.5f; expl = 2; cd = 2.5f; st = 3; break;
		case 22: ranged = str = true; mod = 1.2f; chain = 5; expl = 4; cd = st = 2; break;
		case 23: ranged = str = true; mod = 1.5f; pierce = 5; cd = st = 2; break;
		case 27: range = 1.5f; break;
		case 28: range = 1.5f; stun = .25f; mod = .8f; break;
		case 29: ranged = true; mod = .8f; cd = .8f; break;
		case 30: str = true; range = 1.8f; mod = 2; cd = st = 2; break;
		case 31: ranged = str = true; mod = 2.5f; crit = 3; pierce = 2; cd = 2.5f; st = 2; break;
		case 32: ranged = str = true; count = 3; cd = st = 2; break;
		case 37: mod = .9f; break;
		case 38: mana = .3f; break;
		case 39: round = true; mod = .6f; cd = .5f; st = .5f; break;
		case 40: str = true; mod = Random.Range(.5f, 3f); cd = st = 2; break;
		case 41: str = round = true; mod = 1.5f; range = 1.3f; cd = st = 2; break;
		}

		// Only the hero pays stamina; attackSTPrice is the price of a plain attack.
		Character ch = _creature as Character;
		st *= _creature.attackSTPrice;
		if(ch){
			if(_creature.ST_cur < st) return;
			_creature.ST_cur -= st;
		}
		nextAttack = Time.time + _creature.attackCD * cd / (attackSpeedMod * (ch ? ch.AttackSpeed : 1));
		anim.SetTrigger(str ? "AttackStr" : "Attack");
		if(id == 37) StartCoroutine(_creature.ImmortalCoroutine());

		if(ranged) Shoot(Dmg(mod), Crit(crit), count, pierce, str, expl, chain);
		else Hit(Dmg(mod), Crit(crit), range, round, str, stun, vamp, mana);
	}

	/// <summary>
	/// Animation event of the volley clips (AI "ArchStr", ghost "Arch"): multiArch arrows.
	/// </summary>
	public void ArchEvent(){
		Shoot(Dmg(1), Crit(1), multiArch, 1, false, 0, 1);
	}

	IEnumerator RotateAttackCoroutine(){
		rotateAttack = true;
		while(rotateAttack){
			Attack(39);
			yield return null;
		}
	}

	float Dmg(float mod){
		Character ch = _creature as Character;
		return (_creature.Damage + (ch ? ch.WeaponDamage : 0)) * attackDamageMod * mod;
	}

	float Crit(float mod){
		Character ch = _creature as Character;
		return (ch ? ch.CriticalChance : 1) * mod;
	}

	/// <summary>
	/// Melee: a circle attackRange wide, attackDistance ahead; round hits all around instead.
	/// Containers in it take 1 damage. vamp and mana give back that share of the damage.
	/// </summary>
	void Hit(float dmg, float crit, float range, bool round, bool str, float stun, float vamp, float mana){
		Vector2 center = round ? (Vector2)transform.position : (Vector2)transform.position + Direction * _creature.attackDistance * range;
		float radius = (round ? _creature.attackDistance + _creature.attackRange : _creature.attackRange) * range;
		foreach(Collider2D c in Physics2D.OverlapCircleAll(center, radius))
			if(c.GetComponent<Container>()) c.GetComponent<Container>().SetDamage(1, !(this is PlayerController));

		List<Creature> foes = Foes(center, radius);
		foreach(Creature c in foes){
			c.SetDamage(dmg, crit, !(this is PlayerController), this, str);
			if(Random.value < stun) c.AddEffect(c.stuning);
		}
		if(foes.Count > 0){
			_creature.HP_cur += dmg * vamp * foes.Count;
			_creature.ST_cur += dmg * mana * foes.Count;
			if(_creature.HitSound.Length > 0 && _creature.SFX)
				_creature.SFX.PlaySFX(_creature.HitSound[Random.Range(0, _creature.HitSound.Length)], transform.position);
		}
	}

	/// <summary>
	/// Fires count projectiles of arrowGo in a fan, 12 degrees apart. expl makes them burst in
	/// that radius, or with chain above 1 jump on to chain-1 foes within it.
	/// </summary>
	void Shoot(float dmg, float crit, int count, int pierce, bool str, float expl, int chain){
		for(int i = 0; i < count; i++){
			Vector2 dir = Quaternion.Euler(0, 0, (i - (count - 1) / 2f) * 12) * transform.right;
			ArrowController a = Instantiate(arrowGo, transform.position, Quaternion.identity).GetComponent<ArrowController>();
			if(expl > 0){
				a.explOnDestr = chain == 1;
				a.findNeighbours = chain > 1;
			}
			a.Init(dir, _creature.faction, dmg, 1, pierce, crit, 1, expl, chain, _creature.SFX, str, this);
		}
	}

	/// <summary>
	/// Living creatures of other factions in the circle that no wall hides.
	/// </summary>
	protected List<Creature> Foes(Vector2 center, float radius){
		List<Creature> list = new List<Creature>();
		foreach(Collider2D c in Physics2D.OverlapCircleAll(center, radius)){
			Creature cr = c.GetComponent<Creature>();
			if(cr && cr.faction != _creature.faction && cr.HP_cur > 0 && !list.Contains(cr) && !ObstacleToTarget(cr.transform.position))
				list.Add(cr);
		}
		return list;
	}

	protected Creature Nearest(float radius){
		Creature best = null;
		float min = radius * radius;
		foreach(Creature c in Foes(transform.position, radius)){
			float d = (c.transform.position - transform.position).sqrMagnitude;
			if(c.lockAsTarget && d < min){
				best = c;
				min = d;
			}
		}
		return best;
	}

	protected Debuff NewDebuff(DebuffTypes type, float time, float value){
		Debuff d = ScriptableObject.CreateInstance<Debuff>();
		d.debuffType = type;
		d.time = time;
		d.value = value;
		return d;
	}

	public void Block(bool on){
		anim.SetBool("Block", on);
	}

	public void Staing(float v){
		staing = v;
		if(v == 0) rigid.velocity = Vector2.zero;
	}

	/// <summary>
	/// Archer: stealth lasts while the button is held (Creature drains stamina meanwhile); roll
	/// and explosion act on press, for two plain attacks' stamina and a 2 s cooldown.
	/// </summary>
	public void ArchSpecial(bool press){
		if(!press){
			if(stealth) ChangeAlpha();
			return;
		}
		float st = _creature.attackSTPrice * 2;
		if(_creature.ST_cur <= 0 || Time.time < nextSpecial) return;
		if(archerSkill_Special == ArcherSkillsSpecial.stealth){
			stealth = true;
			SetAlpha(.35f);
			return;
		}
		if(_creature.ST_cur < st) return;
		if(archerSkill_Special == ArcherSkillsSpecial.roll){
			rollEnd = Time.time + .3f;
			StartCoroutine(_creature.ImmortalCoroutine());
		}
		else{
			Hit(Dmg(1.5f), Crit(1), 3, true, true, .3f, 0, 0);
			if(_creature.ExplosionSound && _creature.SFX) _creature.SFX.PlaySFX(_creature.ExplosionSound, transform.position);
		}
		_creature.ST_cur -= st;
		nextSpecial = Time.time + 2;
	}

	/// <summary>
	/// Wizard: the shield stays up while the button is held; heal (a quarter of HP) and control
	/// (the nearest mob fights for the wizard for 20 s) act on press for four attacks' stamina.
	/// </summary>
	public void WizSpecial(bool press){
		if(!press || wizardSkill_Special == WizardSkillsSpecial.wizShield){
			press = press && _creature.ST_cur > 0;
			wizShield.SetActive(press);
			anim.SetBool("WizSpecial", press);
			if(press && _creature.WizShieldSound && _creature.SFX) _creature.SFX.PlaySFX(_creature.WizShieldSound, transform.position);
			return;
		}
		float st = _creature.attackSTPrice * 4;
		if(_creature.ST_cur < st || Time.time < nextSpecial) return;
		if(wizardSkill_Special == WizardSkillsSpecial.wizHeal){
			anim.SetTrigger("WizHeal");
			((Character)_creature).AddHP(_creature.HP_max * .25f);
		}
		else{
			Creature c = Nearest(4);
			AIController ai = c ? c.GetComponent<AIController>() : null;
			if(!ai || ai is BossAI) return;
			ai.Control(null, 20, transform);
			if(_creature.WizCntrlSound && _creature.SFX) _creature.SFX.PlaySFX(_creature.WizCntrlSound, transform.position);
		}
		_creature.ST_cur -= st;
		nextSpecial = Time.time + 5;
	}

	public void ChangeAlpha(){
		stealth = false;
		SetAlpha(1);
	}

	void SetAlpha(float a){
		foreach(SpriteRenderer r in GetComponentsInChildren<SpriteRenderer>()){
			Color c = r.color;
			c.a = a;
			r.color = c;
		}
	}

	public void CheckBerserkerSpecials(float hpMax){
		_creature.CheckBerserkerSpecials(hpMax);
	}

	/// <summary>
	/// RaptureOfBattle: a kill heals a tenth of the victim's maximum HP.
	/// </summary>
	public void BersSpecAddHP(float killedHpMax){
		if(_creature is Character) ((Character)_creature).AddHP(killedHpMax * .1f);
		else _creature.HP_cur += killedHpMax * .1f;
	}

	public virtual void OnDamage(){
	}
}
