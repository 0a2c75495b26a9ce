/*
 * Drives one enemy creature on top of the Controller base: each physics step, FixedUpdate picks
 * what to do, and each choice ends in Move, Rotate or Attack calls inherited from Controller. With
 * no target, Walk follows a controlling wizard, returns home or wanders; with a target, MoveMain
 * chases or keeps distance, using grid pathfinding when the straight line is blocked, and AI picks
 * the attack from the behavior flags. The continuous attack, area fire and charge coroutines
 * change the shared speed_mod, speed_rotate, staing and animSpeed values, then set them back when
 * they finish. Control and ControllOff switch the creature's faction for a while, and OnDeath
 * handles the explosion, killing its minions and splitting into smaller copies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIController : Controller {
	/// <summary>
	/// Each value is a flag tested with behaviorsList.Contains, and several can be combined on one
	/// creature. Unity stores enum fields by their integer value, so changing these numbers changes
	/// the meaning of lists already saved in assets.
	/// </summary>
	public enum BEHAVIORS
	{
		COMBAT_MELEE = 0,
		COMBAT_DISTANCE = 1,
		WALKABLE = 2,
		ESCAPE_APPROACHING = 3,
		ESCAPE_HEALTH = 4,
		ESCAPE_STAMINA = 5,
		CALLS_PACK = 6,
		SPAWN_SELF_ON_DIE = 7,
		POISON_ATTACK = 8,
		STRENGTH_ATTACK = 9,
        STRENGTH_DISTANCE = 10,
        NO_BODY = 11,
        VAMPIRE = 12,
		SPAWN_AT_FIGHT = 13,
		USE_SHIELD = 14,
		MULTIARCH = 15,
		VAMPIRE_MP = 16,
		MULTIARCH_HUNTER = 17,
		FIRE_ON_DISTANCE = 18,
		EXPLORATION_ON_DIE = 19,
		MELEE_ATTACK_DEBUFF = 20,
		USE_MAGIC_BUFF = 21,						
		USE_MAGIC_DEBUFF = 22,						
		CONTINUS_FIRE_COROUTINE = 23,
		COMBAT_PIKEMAN = 24,
		RUN_ATTACK = 25,
        NOT_PLAYER_KILLER = 26,
        RETURN_HOME = 27,
    }
	public enum STATE_MACHINE
	{
		IDLE = 0,
		MOVETO,
		MOVE_ATTACK,
		DISTANCE_ATTACK,
		ESCAPES
	}
	
	private STATE_MACHINE CurrentState;
	
	/// <summary>
	/// Read throughout with Contains; OnDeath removes entries from the copies it spawns so they
	/// lose abilities.
	/// </summary>
	public List<BEHAVIORS> behaviorsList;
	
	/// <summary>
	/// MagicEvent applies one randomly chosen entry to every ally in range.
	/// </summary>
	public List<Buff> MagicBuffsList;
	public List<Debuff> MagicDebuffsList;
	
	/// <summary>
	/// Base skill cooldown in seconds. Other timers scale it: ×3 after area fire, ×0.5–1.4 for a
	/// continuous attack's length. It is also the length of an area fire.
	/// </summary>
	public float useSkillCD = 1.5f;
	/// <summary>
	/// Shared gap for SPAWN_AT_FIGHT spawns and magic casts, since both use spawnNext.
	/// </summary>
	public float spawnTimeOffset = 10;
	
	/// <summary>
	/// Compared squared in UpdateTarget: 5 means candidates must be closer than 25 in squared
	/// distance.
	/// </summary>
	public float agrRange = 5;
	/// <summary>
	/// AI drops the target once the squared distance exceeds this squared, e.g. 10 gives 100.
	/// </summary>
	public float pursuitDistance = 10;
	
	/// <summary>
	/// Passed to PathFinding.FindPath for the path taken when the line to the destination is
	/// blocked.
	/// </summary>
	public bool limitedPathLenght = true;
	
	/// <summary>
	/// When true, area fire and the death explosion also hurt this creature's own faction;
	/// explorateRange is the radius for both.
	/// </summary>
	public bool explorateAll = true;
	public float explorateRange = 3f;
	
	[Header("Not player killer")]
	[Range(0,100)]
	public float notPlayerKiller_HP = 30;
	
	/// <summary>
	/// Wander points that fall on these layers are rejected.
	/// </summary>
	public LayerMask NotMovementZone;
	
	/// <summary>
	/// Compared against squared distance from home, so 1 means one unit and 4 would mean two.
	/// </summary>
	public float startPosDistance = 1;
	
	/// <summary>
	/// Prefab used both for minions spawned in a fight and for copies spawned on death.
	/// </summary>
	public GameObject spawnedGo;
	
	
	/// <summary>
	/// Becomes true on the first accepted target. After that, ESCAPE_APPROACHING mobs run for the
	/// stairs and wandering speed is no longer capped.
	/// </summary>
	private bool firstTarget = false;	
	
	public Transform target;
	/// <summary>
	/// Wander destination, with Vector2.zero meaning none, so the world origin can never be a
	/// wander point.
	/// </summary>
	Vector2 targetPos = Vector2.zero;
	
	/// <summary>
	/// Timestamp that most skills wait for. The continuous attack also uses it as its own end time.
	/// </summary>
	private float curUseSkillTime;
	
	/// <summary>
	/// Minions from SPAWN_AT_FIGHT. Destroyed ones are pruned by UpdateSpawnedList, and at most 3
	/// may be alive at once.
	/// </summary>
	private List<GameObject> spawnList = new List<GameObject>();
	
	private float spawnNext;
		
	/// <summary>
	/// Wizard followed while the creature is under Control.
	/// </summary>
	Transform followTarget;
	private bool friendly = false;		
	/// <summary>
	/// Supplies targetsList; FixedUpdate does nothing while it is null.
	/// </summary>
	RangeTrigger trigger = null;
	int targetIndex = 0;

    // Target
    Transform _player = null;
	
	// Grid
	protected WorldGrid WG;
	/// <summary>
	/// Last grid path. MoveMain steers toward Path[1], and OnDrawGizmos draws every node.
	/// </summary>
	List<Vector2> Path;
	/// <summary>
	/// Position at the end of the previous MoveMain call, used to detect being stuck and to decide
	/// when to search again.
	/// </summary>
	Vector3 oldPos;
	int pathIndex = 0;
	Vector2 oldTargetPos = new Vector2();
	/// <summary>
	/// Beam renderer on CA_effectGO; FixedUpdate repositions its two points while a continuous
	/// attack runs.
	/// </summary>
	LineRenderer LR;

	/// <summary>
	/// Home spot and facing, recorded on enable, that RETURN_HOME walks back to.
	/// </summary>
	[Header("Return home (Guardian)")]		
	Vector2 startPosition = new Vector2();
	private Quaternion startRotation;
	
	private float aiTime;
	private float nextTargetOverlap;
	/// <summary>
	/// Time at which a raised shield is lowered.
	/// </summary>
	private float shieldDownNext;
	/// <summary>
	/// Time before which the shield cannot be raised again.
	/// </summary>
	public float shieldCD;
	/// <summary>
	/// Cached on first use by ESCAPE_APPROACHING.
	/// </summary>
	private Transform stairs;
	
	
	/// <summary>
	/// Caches components, resets the charge timer and records the home transform before
	/// base.OnEnable runs. CA_effectGO is left inactive.
	/// </summary>
	void OnEnable(){
		trigger = GetComponentInChildren<RangeTrigger>();		
		WG = FindObjectOfType<WorldGrid>();

		defaultAnimSpeed = animSpeed;
		rotateSpeedOld = speed_rotate;
		CA = ContinusAttackCoroutine();
		RA_timer = Time.time + RA_maxTime;

		startPosition = transform.position;
		startRotation = transform.rotation;

		if(CA_effectGO){
			CA_effectGO.SetActive(true);
			if(CA_effectGO.GetComponent<LineRenderer>()){
				LR = CA_effectGO.GetComponent<LineRenderer>();
			}
			CA_effectGO.SetActive(false);
		}

		base.OnEnable();		
	}
	
	/// <summary>
	/// While the GetDamage state plays, animator speed follows stunningMod. Otherwise it tracks
	/// animSpeed, which the coroutines change.
	/// </summary>
	void Update(){
		if(anim.GetCurrentAnimatorStateInfo(0).IsName("GetDamage")){
			anim.speed = _creature.stunningMod;
		}
		else if(anim.speed != animSpeed) anim.speed = animSpeed;
	}
	
	/// <summary>
	/// Distances here are squared. Order matters: charge, escape, sleep when far from the player,
	/// then wander or fight.
	/// </summary>
	void FixedUpdate(){
		if(trigger == null){
			return;
		}
		// During a charge the mob only pushes along its facing (transform.right), and all other
		// logic waits.
		if(runAttack){
			MoveTo(transform.position + myTransform.right);
			return;
		}	
        if(_player == null){
            _player = GameObject.FindGameObjectWithTag("Player").transform;
        }						
				
		// Once it has seen a target, an ESCAPE_APPROACHING mob runs for the stairs. Within one
		// unit it is removed: OnDeath runs, the GameManager is told, and the object is
		// deactivated.
		if(firstTarget && behaviorsList.Contains(BEHAVIORS.ESCAPE_APPROACHING)){
			if(stairs == null){
				stairs = FindObjectOfType<Stairs>().transform;
			}
			float a = (stairs.position - myTransform.position).sqrMagnitude;
			if(a < 1){
				OnDeath();
				_creature.GM.CheckMobsOnFloor(gameObject);
				gameObject.SetActive(false);
			}
			else MoveMain(stairs.transform.position, a);
			UpdateAnimator();
			return;            
		}               

        // Squared distance to the player. It is passed on to MoveMain and AI even when the target
        // is some other creature.
        float distance = (_player.position - myTransform.position).sqrMagnitude;
        // More than 8 units from the player with no target, the trigger is turned off and the mob
        // idles until the player comes closer.
        if (distance > 8 * 8 && target == null){
			trigger.enabled = false;
			return;
		}		
		if(!trigger.enabled)trigger.enabled = true;			
	
		
		if(!target){
			// Before the first target, any speed_mod above 0.5 is lowered to 0.65 for a slower
			// wander.
			if(!firstTarget && speed_mod > .5f) speed_mod = .65f;
			
			Walk(distance);			
		}else{				
			// Melee types, blocked lines, or a player farther than about 2.65 units (squared 7)
			// give a full-speed chase.
			if(behaviorsList.Contains(BEHAVIORS.COMBAT_MELEE) 
                || behaviorsList.Contains(BEHAVIORS.COMBAT_PIKEMAN)
                || behaviorsList.Contains(BEHAVIORS.STRENGTH_ATTACK) 
                || distance > 7 
                || ObstacleToTarget(target.position)
            ){
				speed_mod = 1;	
				MoveMain(target.position, distance);
			}
			else if(distance <= 7){
				speed_mod = .55f;
				
				if(distance < 4){
					MoveMain(transform.position - myTransform.right * 2, distance, false);
					
				}else if(!ObstacleToTarget(transform.position + myTransform.up*2)){
					MoveMain(transform.position + myTransform.up*2, distance, false);
				}
				else if(!ObstacleToTarget(transform.position - myTransform.up*2)){
					MoveMain(transform.position - myTransform.up*2, distance, false);					
				}				
			}		
			
			// Attacks are only considered with a clear line to the target.
			if(!ObstacleToTarget(target.position)){
				AI(distance);
			}			
		}
		
		// Beam end: CA_distance ahead, or shortened to the first obstacle hit.
		if(continusAttack && CA_effectGO.activeInHierarchy && LR){			
			LR.SetPosition(0, CA_effectGO.transform.position);
			Vector2 t = myTransform.position + myTransform.right * CA_distance;
			if(Physics2D.Raycast(transform.position, myTransform.right, CA_distance, obstaclesLayer)){
				t = Physics2D.Raycast(transform.position, myTransform.right, CA_distance, obstaclesLayer).point;
			}
			LR.SetPosition(1, t);
		}
		
		UpdateAnimator();
	}
	
	
	/// <summary>
	/// No-target movement, in priority order: follow the wizard, return home, then wander.
	/// </summary>
	public void Walk(float distance){
		UpdateTarget();

		// A controlled mob follows while farther than about 1.41 units (squared 2) and never
		// wanders.
		if(followTarget){
			if(!target){		
				if((transform.position - followTarget.position).sqrMagnitude > 2){
					Rotate(followTarget.position - myTransform.position);					
					MoveMain(followTarget.position, distance);
				}
			}
			return;
		}			
			
		bool canWalk = true;
		bool canRotate = true;
		float startDistance = 0;
		// Home requires both being within startPosDistance and facing exactly startRotation.
		if(behaviorsList.Contains(BEHAVIORS.RETURN_HOME)){
			startDistance = ((Vector2)transform.position - startPosition).sqrMagnitude;
			canWalk = startDistance < startPosDistance;
			canRotate = transform.rotation == startRotation;
		}
		
		
		if(behaviorsList.Contains(BEHAVIORS.RETURN_HOME) && (!canWalk || !canRotate)){			
			
			// It walks back first, and only then turns, lerping by speed_rotate each step.
			if(!canWalk) MoveMain(startPosition, startDistance);			
			else
				transform.rotation = Quaternion.Lerp(transform.rotation, startRotation, speed_rotate);
			return;
		}
		
		
		// With no wander point, there is a 2% chance per step to pick one at integer offsets from
		// -4 to 3 on each axis. Up to three candidates are tested against obstacles and
		// NotMovementZone; on the fourth pass the search gives up.
		if(behaviorsList.Contains(BEHAVIORS.WALKABLE))
		if (targetPos == Vector2.zero && Random.value < 0.02f) {
			int index = 0;
			do{
				targetPos = (Vector2)transform.position + new Vector2(Random.Range(-4, 4),Random.Range(-4, 4));
				index ++;
				if(index > 3){
					targetPos = Vector2.zero;
					break;
				}
			}while(ObstacleToTarget(targetPos) || Physics2D.OverlapPoint(targetPos, NotMovementZone));
			
		}
		
		// The point is cleared on arrival within about 0.32 units (squared 0.1).
		if (targetPos != Vector2.zero){
			MoveTo(targetPos);
			
			Rotate(targetPos - (Vector2)transform.position);			
			if (((Vector2)transform.position - targetPos).sqrMagnitude < .1f)
			{
				targetPos = Vector2.zero;
			}
		}
		
		// If this call finds a target, targetPos is cleared and the next step switches to
		// fighting.
		UpdateTarget();
	}
	
	/// <summary>
	/// Nothing moves while staing is 0, but oldPos is still recorded.
	/// </summary>
	public void MoveMain(Vector2 target, float distance, bool rotateMe = true) {
		if(staing > 0){
			// A blocked line uses the grid path. It is searched again only when the rounded cell
			// of the destination or of this mob changed, e.g. a target moving from x 3.4 to 3.6
			// rounds from 3 to 4 and triggers a new search.
			if (ObstacleToTarget(target)){
			
				if(Mathf.RoundToInt(oldTargetPos.x) != Mathf.RoundToInt(target.x) || Mathf.RoundToInt(oldTargetPos.y) != Mathf.RoundToInt(target.y) || Mathf.RoundToInt(oldPos.x) != Mathf.RoundToInt(transform.position.x) || Mathf.RoundToInt(oldPos.y) != Mathf.RoundToInt(transform.position.y)){
						Path = PathFinding.FindPath(WG.passageMap, myTransform.position, target, limitedPathLenght);	
				}				
								
				if(Path != null && Path.Count > 1){
					if(rotateMe) Rotate(Path[1] - (Vector2)transform.position);					
					MoveTo(Path[1]);
				}				
				oldTargetPos = target;
			}
			else{			
				// Treated as stuck when more than one unit away yet moved less than about 0.022
				// units since the last call, with a body and speed_modSlowly above 0.8. A
				// container in front is attacked; otherwise a limited-length path is tried.
				if(distance > 1 && (oldPos - myTransform.position).sqrMagnitude < .0005f && !behaviorsList.Contains(BEHAVIORS.NO_BODY) && speed_modSlowly > .8f && staing > 0){						
					if(ObstacleDestroyed()) Attack(0);
					else if(staing>0){						
						Path = PathFinding.FindPath(WG.passageMap, myTransform.position, target, true);
						if(Path != null && Path.Count > 1)								
							MoveTo(Path[1]);						
						oldTargetPos = target;						
					}					
				}
				else{
					// Within about 0.77 units (squared 0.6) it stops pushing but keeps turning.
					if(distance > .6f){
						MoveTo(target);
					}
					Path = null;
					
					if(rotateMe) Rotate(target - (Vector2)transform.position);
				}
			}
		}
		
		oldPos = myTransform.position;
	}
	
	/// <summary>
	/// Looks in a 0.15 radius half a unit ahead for the first container that is not hidden, and
	/// turns toward it.
	/// </summary>
	bool ObstacleDestroyed(){		
		Collider2D[] colls = Physics2D.OverlapCircleAll(transform.position + myTransform.right/2, .15f);		
		foreach(Collider2D c in colls){			
			if(c.GetComponent<Container>() && !c.GetComponent<Container>().hide){
				Rotate(c.transform.position - myTransform.position);
				return true;
			}
		}
		return false;
	}
	
	bool ObstacleWall(){
		return false;
	}

	
	/// <summary>
	/// Runs only with a clear line to the target. Each stage may clear target or find staing at 0,
	/// so the checks repeat between stages.
	/// </summary>
	void AI(float distance){
        if(_player != target){
            distance = (target.position - myTransform.position).sqrMagnitude;
        }
        
		// Example: HP_max 100 at 30% makes the mob leave once HP_cur drops below 35. It joins the
		// Human faction and drops the fight.
		if (behaviorsList.Contains(BEHAVIORS.NOT_PLAYER_KILLER)
            && target.GetComponent<Character>()
            && target.GetComponent<Character>().HP_cur -5 < target.GetComponent<Character>().HP_max * notPlayerKiller_HP * .01){

			_creature.faction = C.Factions.Human;
            if (_creature is NPC)
            {
                ((NPC)_creature).atFight = false;
            }
            target = null;
			anim.SetBool("stun", false);
			return;
		}												
				
		if(target.GetComponent<Creature>().faction == _creature.faction){
			target = null;
		}
		if(distance > pursuitDistance * pursuitDistance){
			target = null;
			
			anim.SetBool("Move", false);
			return;
		}		
		// Beyond 3 units (squared 9) it looks for a closer target.
		if(distance > 9) UpdateTarget();
		if(target == null || staing == 0 || behaviorsList.Contains(BEHAVIORS.ESCAPE_APPROACHING)) return;		
		
		// Mobs with a priority other than normal add 0 to 3 to the base attack id, picking a
		// stronger variant.
		int index = 0;
		if(_creature is Mob){
			if(((Mob)_creature).mobPriority != Mob.MobPriority.normal) index = Random.Range(0,4);
		}
		
		// Skills code ============================================				
		if(distance < 15){
			// Within about 3.87 units (squared 15), casters have a 1% chance per step, once
			// spawnNext has passed, to start the cast animation.
			if(behaviorsList.Contains(BEHAVIORS.USE_MAGIC_BUFF) || behaviorsList.Contains(BEHAVIORS.USE_MAGIC_DEBUFF))
			if(Time.time > spawnNext && Random.value < 0.01f){
				anim.SetTrigger("WizHeal"); // AI call MagicEvent
				spawnNext = Time.time + spawnTimeOffset;
			}
		}

		// Angle between the facing and the target. More than 30°, or an attack still cooling down,
		// means it only turns this step.
		Vector3 v = target.position - myTransform.position;
		float angle = Vector2.Angle(v, myTransform.right);				
		
		if(Time.time < nextAttack || angle > 30){
			Rotate(target.position - myTransform.position);
			return;
		}
				
		// The charge needs a squared distance over RA_distance and an angle under 10°, with a 5%
		// chance per step. This only starts the animation; RunAttackEvent starts the charge
		// itself.
		if (behaviorsList.Contains(BEHAVIORS.RUN_ATTACK) && distance > RA_distance && angle < 10 && Time.time > curUseSkillTime && Random.value < .05f){
			RunAttack();
			return;
		}
		
		if(behaviorsList.Contains(BEHAVIORS.COMBAT_DISTANCE) ||
		behaviorsList.Contains(BEHAVIORS.MULTIARCH_HUNTER) ||
		behaviorsList.Contains(BEHAVIORS.MULTIARCH) ||
		behaviorsList.Contains(BEHAVIORS.STRENGTH_DISTANCE)){
			if(!continusAttack){
				// Ranged attacks: too far or blocked clears the wander point. Otherwise it fires
				// when beyond 2×attackRange (squared) or when it has no melee.
				if(distance > _creature.attackDistance * 18 || ObstacleToTarget(target.position)){
					targetPos = Vector2.zero;
				}
				else if(distance > 2 * _creature.attackRange || !behaviorsList.Contains(BEHAVIORS.COMBAT_MELEE)){				
					
					if(staing > 0){
						// 65% chance for a three-arrow volley, which sets the shared cooldown.
						if(behaviorsList.Contains(BEHAVIORS.MULTIARCH) && Random.value < 0.65f && Time.time > curUseSkillTime){							
							print("MULTIARCH!");
							multiArch = 3;
							_creature.SFX.PlaySFX(_creature.BowSound, myTransform.position);
							anim.SetTrigger("ArchStr");
							curUseSkillTime = Time.time + useSkillCD;
							return;
						}else{
							// A hunter off cooldown that fails its 35% roll fires nothing this
							// step. Only while the hunter shot is cooling down does it fall
							// through to the strong or normal shot.
							multiArch = 1;
							
							if(behaviorsList.Contains(BEHAVIORS.MULTIARCH_HUNTER) && Time.time > curUseSkillTime){						
								if(Random.value < 0.35f){							
									Attack(31); // Снайперский выстрел 
									curUseSkillTime = Time.time + useSkillCD;
								}
							}else 
							if(behaviorsList.Contains(BEHAVIORS.STRENGTH_DISTANCE) && Random.value < 0.2f && Time.time > curUseSkillTime){
								Attack(12 + index); // Мощный выстрел
								curUseSkillTime = Time.time + useSkillCD;
							}
							else if(Time.time > nextAttack) Attack(9 + index); // Обычный выстрел
						}
					}
				}
			}
		}		
		if(target == null || staing == 0) return;		
		// USE CONTINUS ATTACK		
		if(behaviorsList.Contains(BEHAVIORS.CONTINUS_FIRE_COROUTINE)  && Time.time > curUseSkillTime) UseContinusAttack(angle, distance);
		
		if(target == null || staing == 0) return;	
		// Within about 1.64 units (squared 2.7), with a 3% chance. It needs at least 5 HP because
		// the fire burns the caster's own HP.
		if(behaviorsList.Contains(BEHAVIORS.FIRE_ON_DISTANCE) && !fireEffect &&
		 distance <= 2.7f && Random.value < 0.03f && Time.time > curUseSkillTime &&
		 _creature.HP_cur >= 5){			
			StartCoroutine(AreaFireCoroutine());
			
			curUseSkillTime = Time.time + useSkillCD* 3;			
		}
		
		if(target == null || staing == 0) return;	
	//	USE SPAWN		 
		if(behaviorsList.Contains(BEHAVIORS.SPAWN_AT_FIGHT)){
			UpdateSpawnedList();
			if(Random.value < 0.05f && spawnList.Count < 3 && Time.time > spawnNext){
				GameObject go = Instantiate(spawnedGo, myTransform.position+ 
				new Vector3(UnityEngine.Random.Range(-.5f,.5f), UnityEngine.Random.Range(-.5f,.5f)),
				 myTransform.rotation);
				
				go.GetComponent<Mob>().lvl = Mathf.CeilToInt(_creature.lvl/2f);
				
				go.GetComponent<Mob>().Init();
				
				Destroy(Instantiate(_creature.bloodParticle, go.transform.position, Quaternion.identity), 1);
				
				spawnList.Add(go);
				spawnNext = Time.time + spawnTimeOffset;
				
				GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>().mobsGo.Add(go);
				GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>().mobsCount += 1;
			}
		}
		
		if(target == null || staing == 0) return;	
		
		if(behaviorsList.Contains(BEHAVIORS.COMBAT_MELEE)
            || behaviorsList.Contains(BEHAVIORS.STRENGTH_ATTACK)
            || behaviorsList.Contains(BEHAVIORS.USE_SHIELD)
            || behaviorsList.Contains(BEHAVIORS.COMBAT_PIKEMAN)
        ){
			// Away from melee range it handles the shield. It may raise it (10% chance) once
			// shieldCD has passed and keep it up for 2.8–4.5 s, then lowers it and blocks raising
			// again for 3–6 s.
			if(distance > _creature.attackDistance * 1.8f){
				
				if(behaviorsList.Contains(BEHAVIORS.USE_SHIELD) && 
				!anim.GetBool("Block")  && Time.time > shieldCD && Random.value < 0.1f){ // USE SHIELD
					Block(true);
					shieldDownNext = Time.time + UnityEngine.Random.Range(2.8f, 4.5f);
				}else
				if(Time.time > shieldDownNext  && anim.GetBool("Block")){
						Block(false);
						shieldCD = Time.time + UnityEngine.Random.Range(3f, 6f);
				}				
			}
			else{
				
				// In melee range the shield drops with a 5% chance per step, or once its time is
				// up.
				if(Random.value < 0.05 || (Time.time > shieldDownNext  && anim.GetBool("Block"))){
					Block(false);
					shieldCD = Time.time + UnityEngine.Random.Range(3f, 6f);
				}
				
				if(behaviorsList.Contains(BEHAVIORS.STRENGTH_ATTACK) 
				&& Random.value < 0.2f && Time.time > curUseSkillTime){					
					Attack(3 + index); // Мощный удар
					curUseSkillTime = Time.time + useSkillCD;					
				}
				else{
					// Pikemen thrust half the time and end there; otherwise they fall through to a
					// normal hit if they also have COMBAT_MELEE.
					if(behaviorsList.Contains(BEHAVIORS.COMBAT_PIKEMAN)){
						if(!behaviorsList.Contains(BEHAVIORS.COMBAT_PIKEMAN) || Random.value < 0.5f){
							Attack(27); // Пырчок
							return;
						}
					}
					if(behaviorsList.Contains(BEHAVIORS.COMBAT_MELEE)){
						Attack(index); // Обычный удар
					}
				}
			}						
		}		
	}
	
	/// <summary>
	/// Called when the cast animation fires. It buffs allies within 6 units with a 50% chance, or
	/// always when there are no debuffs; otherwise it debuffs other factions in the same radius.
	/// Each cast applies one random entry to every creature in range with a clear line.
	/// </summary>
	public void MagicEvent(){
		if(behaviorsList.Contains(BEHAVIORS.USE_MAGIC_BUFF) && MagicBuffsList.Count > 0){			
			if(Random.value < 0.5f || MagicDebuffsList.Count == 0){
				int r = 0;
				if(MagicBuffsList.Count > 1) r = Random.Range(0, MagicBuffsList.Count);
				
				Collider2D[] colls = Physics2D.OverlapCircleAll(transform.position, 6, targets);
				foreach(Collider2D c in colls){
					if(c.GetComponent<Creature>() && c.GetComponent<Creature>().faction == _creature.faction
					&& !ObstacleToTarget(c.transform.position))
						c.GetComponent<Creature>().AddEffect(MagicBuffsList[r]);
				}
				return;
			}
		}
		if(behaviorsList.Contains(BEHAVIORS.USE_MAGIC_DEBUFF) && MagicDebuffsList.Count > 0){
			int r = 0;
			if(MagicDebuffsList.Count > 1) r = Random.Range(0, MagicDebuffsList.Count);
			Collider2D[] colls = Physics2D.OverlapCircleAll(transform.position, 6, targets);
			foreach(Collider2D c in colls){
				if(c.GetComponent<Creature>() && c.GetComponent<Creature>().faction != _creature.faction
				&& !ObstacleToTarget(c.transform.position))
					c.GetComponent<Creature>().AddEffect(MagicDebuffsList[r]);
			}
		}
		
	}
	
	/// <summary>
	/// Each tick picks one at random and applies it only if the creature does not already have it.
	/// Petrification and Poison go through their own methods.
	/// </summary>
	public List<Debuff> CA_Debuffs;
	
	public GameObject CA_effectGO;
	/// <summary>
	/// Spawned once in the last 0.3 s of the attack and destroyed after 5 s.
	/// </summary>
	public GameObject CA_effectGO_End;
	
	
	/// <summary>
	/// 0 means a ray of CA_distance along the facing. Otherwise hits come from a circle of this
	/// radius centred CA_distance ahead.
	/// </summary>
	public float CA_range = 0;
	
	/// <summary>
	/// Seconds between damage ticks.
	/// </summary>
	[Header("Continus Attack")]
	public float CA_timeOffset = 0.2f;
	public bool CA_setDamage = true;
	public float CA_distance = 1;
	
	/// <summary>
	/// True while the coroutine runs; clearing it makes the loop exit at its next tick.
	/// </summary>
	public bool continusAttack = false;
	/// <summary>
	/// Saved rotation speed that the coroutines put back.
	/// </summary>
	private float rotateSpeedOld;
	/// <summary>
	/// Handle kept so StopCoroutine stops the same instance that was started.
	/// </summary>
	IEnumerator CA;
	
	/// <summary>
	/// Toggles the attack. A running one ends at once with its cooldown. A new one starts only
	/// within 10° and a squared distance under 2×CA_distance, e.g. about 1.41 units for CA_distance
	/// 1.
	/// </summary>
	public void UseContinusAttack(float angle, float distance){
		
		if(continusAttack){
			StopCoroutine(CA);
			EndContinusAttack();
		}
		else if(angle < 10 &&	distance < 2 * CA_distance){
			CA = ContinusAttackCoroutine();
			StartCoroutine(CA);
		}		
	}
	
	/// <summary>
	/// Movement values are reset to fixed defaults, not saved ones. The cooldown is
	/// useSkillCD×2.5×0.6–1.2, e.g. 2.25–4.5 s for 1.5.
	/// </summary>
	void EndContinusAttack(){
		staing = 1f;
		speed_rotate = rotateSpeedOld;
		speed_mod = 1;
            
		continusAttack = false;
		CA_effectGO.SetActive(false);
		
		curUseSkillTime = Time.time + useSkillCD * 2.5f * UnityEngine.Random.Range(.6f, 1.2f);	
		print("Stop use contuinus attack");
	}
	
	/// <summary>
	/// Lasts useSkillCD×0.5–1.4 seconds, or until the target is lost, and slows and pins the mob
	/// each tick. Enemies take Damage/12 per tick and same-faction creatures 0.1.
	/// </summary>
	IEnumerator ContinusAttackCoroutine(){
		print("Start use contuinus attack");
		continusAttack = true;
		CA_effectGO.SetActive(true);
		
		curUseSkillTime = Time.time + useSkillCD * UnityEngine.Random.Range(.5f, 1.4f);	
		bool inst = false;
		while(Time.time < curUseSkillTime && target != null){
			
			if(!continusAttack){				
				yield break;
			}
			
			speed_rotate = .75f;
			speed_mod = .25f;
			staing = .22f;
						
			Rotate(target.position - myTransform.position);
			List<Collider2D> colls = new List<Collider2D>();
			if(CA_range == 0){
				RaycastHit2D[] hit2s = Physics2D.RaycastAll(transform.position, myTransform.right, CA_distance, targets);
				for(int i = 0; i < hit2s.Length; i++){
					colls.Add(hit2s[i].collider);
				}
			}else
			{
				Collider2D[] arr = Physics2D.OverlapCircleAll(transform.position + myTransform.right * CA_distance, CA_range, targets);
				colls = new List<Collider2D>(arr);
			}
			
			if(colls.Count > 0){				
				for(int i = colls.Count-1; i >= 0; i -=1){
					if(!ObstacleToTarget(colls[i].transform.position)){
						if(CA_setDamage && colls[i].GetComponent<Container>()){
							colls[i].GetComponent<Container>().SetDamage(1, true);
						}else{
							if(colls[i].GetComponent<Creature>()){
								if(CA_setDamage)
								colls[i].GetComponent<Creature>().SetDamage(colls[i].GetComponent<Creature>().faction != _creature.faction? _creature.Damage/12 : .1f, 1f, false, this, false, false, null);
								
								if(CA_Debuffs.Count > 0){
									int r = CA_Debuffs.Count == 1? 0 : UnityEngine.Random.Range(0, CA_Debuffs.Count);	
									if(!colls[i].GetComponent<Creature>().buffsList.Contains(CA_Debuffs[r])){
										if(CA_Debuffs[r].debuffType == DebuffTypes.Pertification) colls[i].GetComponent<Creature>().AddPetrification(CA_Debuffs[r]);										
										else if(CA_Debuffs[r].debuffType == DebuffTypes.Poison) colls[i].GetComponent<Creature>().AddPoison(CA_Debuffs[r]);
										else										
										colls[i].GetComponent<Creature>().AddEffect(CA_Debuffs[r]);
									}
								}
							}
						}
					}
					else{
						if(colls.Count != 1) colls.RemoveAt(i);
					}
				}
			}
			
			if(!inst && curUseSkillTime - Time.time < .3f && CA_effectGO_End != null){				
				Destroy(Instantiate(CA_effectGO_End, CA_effectGO.transform.position + CA_effectGO.transform.right,
				CA_effectGO.transform.rotation),5);
				inst = true;				
			}
            
			yield return new WaitForSeconds(CA_timeOffset);						
		}		
		
		EndContinusAttack();
	}
	
	public GameObject childParticleFire;
	
	/// <summary>
	/// Pulses every 0.5 s for useSkillCD seconds (three pulses for 1.5) while holding the mob
	/// still. Each pulse costs 0.5 HP, and it stops once HP reaches 4: from 5 HP it ends on the
	/// second pulse. Demons are never hurt.
	/// </summary>
	IEnumerator AreaFireCoroutine(){		
		float time = 0;
		childParticleFire.SetActive(true);
		speed_mod = .1f;
		animSpeed = 0;
		fireEffect = true;
		while(time < useSkillCD){	
			rigid.velocity = Vector2.zero;
			Collider2D[] colls = Physics2D.OverlapCircleAll(transform.position, explorateRange);
			_creature.HP_cur -= .5f;
			if(_creature.HP_cur <= 4){
				break;
			}
			time += .5f;
			foreach(Collider2D c in colls){
				if(c.GetComponent<Container>()){
					c.GetComponent<Container>().SetDamage(.25f,true);
				}else if(c.GetComponent<Creature>() && c.GetComponent<Creature>() != _creature){
					if(explorateAll || c.GetComponent<Creature>().faction != _creature.faction){
						if(!(c.GetComponent<Mob>() && c.GetComponent<Mob>().mobClass == Mob.MobClassess.demon)){
							c.GetComponent<Creature>().SetDamage(_creature.Damage/8, 1f, true, this, false, false, null);				
						}
					}
				}
			}							
			yield return new WaitForSeconds(.5f);			
		}		
		
		StopAreaFireCoroutine();
	}
	
	/// <summary>
	/// Starts the shared cast trigger and a cooldown; the animation then calls RunAttackEvent.
	/// </summary>
	void RunAttack(){
		anim.SetTrigger("WizHeal");
		curUseSkillTime = Time.time + useSkillCD * UnityEngine.Random.Range(.8f, 1.2f);
	}
	
	float defaultAnimSpeed;
	
	public bool fireEffect = false;
	
	
	/// <summary>
	/// RA_distance is compared with a squared distance. RA_maxTime caps a charge in seconds.
	/// </summary>
	[Header("Run attack")]	
	public float RA_distance = 10;
	public float RA_mainCD = 10;
	public float RA_collisionDamage = 5f;
	public float RA_collisionCrit = 10;
	public float RA_maxTime = 6;
	
	/// <summary>
	/// Stuns this mob when it hits a wall, and stuns every creature it rams.
	/// </summary>
	public Debuff RA_stanOnWallRun;
	public AudioClip RA_OnWallSFX;
	
	
	// Cached variables
	private float RA_timer;
	private bool runAttack = false;
	IEnumerator RA;
	/// <summary>
	/// Called by the animation to start the charge and keep its handle.
	/// </summary>
	public void RunAttackEvent(){
		RA = RunAttackCoroutine();
		StartCoroutine(RA);
	}
	/// <summary>
	/// run animation event
	/// </summary>
	/// <returns>The attack coroutine.</returns>
	IEnumerator RunAttackCoroutine(){
		
		// Charges at seven times speed with rotation locked.
		runAttack = true;
		defaultAnimSpeed = animSpeed;
		animSpeed = 1.3f;
		run = true;
		speed_mod = 7;
		rotateSpeedOld = speed_rotate;
		speed_rotate = 0;
		RA_timer = Time.time + RA_maxTime;
		// The stop checks run once per physics step, in step with the forward push in FixedUpdate.
		Vector2 oldPosition = Vector2.zero;
		while(runAttack){						
			
			bool hasObstacle = Physics2D.Raycast(transform.position, myTransform.right, 1f, obstaclesLayer);			
			// The charge ends on a wall within 1 unit ahead, on RA_maxTime (a static object hit
			// ends that time at once), or when the mob did not move since the last physics step.
			// Only the wall case stuns this mob.
			if(hasObstacle || Time.time > RA_timer || (Vector2)transform.position == oldPosition){
				runAttack = false;
				run = false;
				speed_mod = 1;
				animSpeed = defaultAnimSpeed;	

				// The cooldown is set again at the end so it counts from when the charge stops.
				curUseSkillTime = Time.time + useSkillCD * UnityEngine.Random.Range(.8f, 1.2f);						
				speed_rotate = rotateSpeedOld;
                if (hasObstacle){
					if(RA_OnWallSFX){
						FindObjectOfType<SFXController>().PlaySFX(RA_OnWallSFX, myTransform.position);
					}
					FindObjectOfType<CameraController>().Shake(.25f, .4f);
                    _creature.AddEffect(RA_stanOnWallRun);
                }
				yield break;
			}
			speed_rotate = rotateSpeedOld;
			UpdateAnimator();
			oldPosition = transform.position;
			yield return new WaitForFixedUpdate();
		}		
		
	}		
	
	
	// Collision cached part
	void OnCollisionEnter2D(Collision2D collision)
	{
		// Only during a charge: enemies take crit-capable damage and a stun, and containers take
		// 10.
		if(runAttack){
			if(collision.gameObject.GetComponent<Creature>() && collision.gameObject.GetComponent<Creature>().faction != _creature.faction){
				collision.gameObject.GetComponent<Creature>().SetDamage(RA_collisionDamage, RA_collisionCrit, true, null, false, false, null);
				collision.gameObject.GetComponent<Creature>().AddEffect(RA_stanOnWallRun);
			}else if(collision.gameObject.GetComponent<Container>()){
				collision.gameObject.GetComponent<Container>().SetDamage(10, true);
			}
			else if(collision.gameObject.isStatic){
				RA_timer = 0;
			}
		}
	}	
	
	/// <summary>
	/// Only restores the values the fire changed; it does not stop a running AreaFireCoroutine.
	/// </summary>
	public void StopAreaFireCoroutine(){
		fireEffect = false;
		speed_mod = 1;
		animSpeed = defaultAnimSpeed;
		childParticleFire.SetActive(false);
	}
        	
	void OnDrawGizmos(){
		if(_creature){
			Gizmos.color = Color.cyan;
			Gizmos.DrawWireSphere(transform.position + myTransform.right * _creature.attackDistance, _creature.attackRange);
		}
		
		if(runAttack){
			Debug.DrawRay(transform.position, myTransform.right, Color.magenta);
		}
		
		if(continusAttack){
			Gizmos.color = Color.yellow;
			Gizmos.DrawWireSphere(transform.position + myTransform.right * CA_distance, CA_range);
		}
		if(Path != null){
			Gizmos.color = Color.red;
			foreach(Vector2 v in Path){
				Gizmos.DrawCube(v, Vector2.one/5.0f);
			}
		}
	}

	/// <summary>
	/// Destroyed objects compare equal to null. Looping backward keeps RemoveAt from skipping
	/// entries.
	/// </summary>
	void UpdateSpawnedList(){
		if(spawnList.Count > 0){
			for(int i = spawnList.Count-1; i >= 0; i -- ){
				if(spawnList[i] == null) spawnList.RemoveAt(i);
			}
		}
	}
	
	/// <summary>
	/// Speed depends only on speed_mod, because the direction is normalized regardless of distance.
	/// </summary>
	void MoveTo(Vector2 targetPosition){		
		Move((targetPosition- (Vector2)transform.position).normalized * speed_mod);  //movement
	}
	
	
	
	/// <summary>
	/// Picks the closest live candidate within agrRange, dropping null entries. Example: squared
	/// distances 9 and 16 within 25 pick the first. A stealthy, same-faction or blocked pick clears
	/// target.
	/// </summary>
	void UpdateTarget(){
		if(!trigger.isActiveAndEnabled || trigger.targetsList.Count == 0)return;
		float minDist = agrRange*agrRange;
		for(int i = trigger.targetsList.Count-1; i>= 0; i--){
			if(trigger.targetsList[i] == null) { trigger.targetsList.RemoveAt(i); continue; }
			
			if(trigger.targetsList.Count == 0) return;
			
			if((transform.position - trigger.targetsList[i].position).sqrMagnitude< minDist){
				minDist = (transform.position - trigger.targetsList[i].position).sqrMagnitude;
				target = trigger.targetsList[i];
			}
		}		
		if(target != null){
			if(target.GetComponent<Controller>().stealth  
            || target.GetComponent<Creature>().faction == _creature.faction || ObstacleToTarget(target.position)){
				target = null;
				return;
			}
			targetPos = Vector2.zero;
			if(!firstTarget){			
				firstTarget = true;
				speed_mod = 1;
			}
		}
	}
	
	public void CallPackEvent(){
		
	}

	/// <summary>
	/// Counts as moving above about 0.022 units per second.
	/// </summary>
	private void UpdateAnimator(){
		anim.SetBool("Move", rigid.velocity.sqrMagnitude > 0.0005f);  //movement
	}	
	
	Transform particle;
	
	/// <summary>
	/// Mind control for time seconds: the mob adopts the wizard's faction, follows it and rescans
	/// for enemies.
	/// </summary>
	public void Control(Transform particle, float time = 20, Transform wizard = null){
        friendly = true;
        this.particle = particle;
        trigger.targetsList.Clear();
        trigger.UpdateList();
        StartCoroutine(controlTime(particle, time, wizard));
	}
	
	C.Factions oldFaction;
	
	/// <summary>
	/// Reverses Control: restores the faction and rescans. A second call does nothing because
	/// friendly is cleared.
	/// </summary>
	public void ControllOff(){
		if(friendly){
			if(particle != null)
			 Destroy(particle.gameObject);
            particle = null;

			followTarget = null;			
			
			_creature.faction = oldFaction;
			friendly = false;
            OverlapTargets(true);
        }
	}
	
	/// <summary>
	/// Rebuilds the target list from other-faction creatures within 8 units of a point one unit
	/// ahead. With callToFind, each AI found rescans once with false, which stops the chain there.
	/// </summary>
	public void OverlapTargets(bool callToFind = false){
        if (trigger == null || !trigger.isActiveAndEnabled) return;
        
        trigger.targetsList.Clear();
		trigger.UpdateList();		
		
		Collider2D[] f = Physics2D.OverlapCircleAll((Vector2)transform.position +(Vector2)myTransform.right, 8);
		foreach(Collider2D c in f)
		if(c.GetComponent<Creature>() && c.GetComponent<Creature>().faction != _creature.faction){
			trigger.targetsList.Add(c.transform);
            if (c.GetComponent<AIController>() && callToFind)
            {
                c.GetComponent<AIController>().OverlapTargets(false);
            }
        }
		
		UpdateTarget();
	}
	
	/// <summary>
	/// The old faction must be stored before the wizard's is copied, so ControllOff can restore it.
	/// </summary>
	IEnumerator controlTime(Transform particle, float time, Transform wizard){
		followTarget = wizard;						
		
		oldFaction = _creature.faction;		
		
		_creature.faction = followTarget.GetComponent<Creature>().faction;
				
		target = null;
		targetPos = Vector2.zero;
		
		OverlapTargets(true);
		yield return new WaitForSeconds(time);		
		ControllOff();
	}
	
	public GameObject explorationGo;
	
	/// <summary>
	/// Control ends first, so the faction is restored before the explosion checks factions.
	/// </summary>
	public void OnDeath(){	
		ControllOff();
		
		// The explosion deals Damage/2 to creatures and 1 to containers.
		if(behaviorsList.Contains(BEHAVIORS.EXPLORATION_ON_DIE)){
			Destroy(Instantiate(explorationGo, myTransform.position, myTransform.rotation),2);
			Collider2D[] colls = Physics2D.OverlapCircleAll(transform.position, explorateRange);
			foreach(Collider2D col in colls){
				if(col.GetComponent<Container>()){
					col.GetComponent<Container>().SetDamage(1,true);
				}else if(col.GetComponent<Creature>()){
					if(explorateAll || col.GetComponent<Creature>().faction != _creature.faction)							
						col.GetComponent<Creature>().SetDamage(_creature.Damage/2, 1f, true, this, false, false, null);				
				}
			}
		}				
		
		if(behaviorsList.Contains(BEHAVIORS.SPAWN_AT_FIGHT) && spawnList.Count > 0){
			foreach(GameObject go in spawnList){
				if(go != null){
					// Living minions take their full HP plus 1, so they die with their summoner.
					go.GetComponent<Creature>().SetDamage(go.GetComponent<Creature>().HP_cur+1, 1f, false, null, false, false, null);
				}
			}
		}
		
		// Above level 10 it splits into 1–3 copies. Stats are divided (level 30 gives 6), and XP
		// is kept between 1 and 999.
		if(behaviorsList.Contains(BEHAVIORS.SPAWN_SELF_ON_DIE) && _creature.lvl > 10){
			int r = UnityEngine.Random.Range(1,4);
            print(_creature.creatureID +" particles (before instance) : " + particle);
            for (;r>0;r--){
				GameObject go = Instantiate(spawnedGo, (Vector2)transform.position +
					new Vector2(Random.Range(-.5f, .5f), Random.Range(-.5f, .5f)), myTransform.rotation);
				
				Mob m = go.GetComponent<Mob>();
				m.HP_cur /= 5;
				m.HP_max /= 5;
				m.attackDamage /= 6;
				m.lvl /= 5;
				m.mobPrice /= 15;
				m.mobPriority = Mob.MobPriority.normal;
				m.XP_price /= 10;
				m.XP_price = Mathf.Clamp(m.XP_price, 1, 999);
				m.buffsList.Clear();
				
				if(friendly) m.faction = oldFaction;
				if(m.transform.childCount > 2) Destroy(m.transform.GetChild(2).gameObject);
				
				AIController ai = go.GetComponent<AIController>();
				ai.friendly = false;
								
				
				// Copies lose the split flag, so they cannot split again, and they also lose
				// ranged combat.
				if(ai.behaviorsList.Contains(BEHAVIORS.SPAWN_SELF_ON_DIE)) ai.behaviorsList.Remove(BEHAVIORS.SPAWN_SELF_ON_DIE);
				if(ai.behaviorsList.Contains(BEHAVIORS.COMBAT_DISTANCE)) ai.behaviorsList.Remove(BEHAVIORS.COMBAT_DISTANCE);
				
				go.transform.localScale /= 1.5f;
				go.GetComponent<Animator>().SetTrigger("GetDamage");
				GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>().mobsGo.Add(go);
				GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>().mobsCount += 1;
			}
			
		}
	}
}
