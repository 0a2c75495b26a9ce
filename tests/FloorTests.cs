/*
 * Plays a generated catacombs floor: generation from a kept seed, movement, combat, blocking,
 * armour, mob behaviours, spawning, loot and the HUD. Enter builds the floor once, then overwrites
 * SeedJSON with a fixed seed and reloads. The same layout, mobs and crates then come back each
 * run, so tests can place the hero at known cells. Put, Alone and Caster stage a fight: Put sets a
 * position and a z-rotation, Alone parks every mob but the first far away, and Caster also swaps
 * that mob's behaviours.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// A catacombs floor: 28x28 cells, 10 mobs (skeletons, rats, skeleton archers), crates, a torch and a map table.
public class FloorTests : Game
{
    // The floor of a kept seed, as entering it again builds it (the first one is the generator's own).
    Host Enter(int seed, params (string, int)[] prefs)
    {
        Start("floor_catacombs", prefs);
        // The JSON's seed and 28x28 size replace what the first entry stored, so the reload builds
        // this seed's floor.
        PlayerPrefs.SetString("SeedJSON", "{\"seed\":" + seed + ",\"sizeX\":28,\"sizeY\":28}");
        // Unity's random sequence is reset too, so choices made while building and running the
        // floor repeat for the same seed.
        Random.InitState(seed);
        SceneManager.LoadScene("floor_catacombs");
        // One second lets the reloaded floor finish building before the test looks at it.
        host.Do("wait 1");
        return host;
    }

    static string Text(string name) => Object.FindObjectsOfType<Text>().First(t => t.name == name).text;
    static Character Hero => Find<Character>();
    static Mob[] Mobs => Object.FindObjectsOfType<Mob>();
    /// <summary>
    /// From the tests' placements, angle 0 faces +x, 180 faces −x and −90 faces −y.
    /// </summary>
    static void Put(Component c, float x, float y, float angle) => (c.transform.position, c.transform.rotation) = (new Vector3(x, y), Quaternion.Euler(0, 0, angle));

    [Fact]
    public void EnteringGeneratesAFloorFromAKeptSeed()
    {
        Start("floor_catacombs", ("curChar", 1));
        var seed = PlayerPrefs.GetString("SeedJSON");
        Assert.Contains("\"sizeX\":28,\"sizeY\":28", seed);
        // Wall positions are joined into one string so the whole layout can be compared after the
        // re-entry below.
        var walls = string.Join(";", Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.gameObject.layer == Scenes.WallLayer).Select(b => b.transform.position));
        Assert.Equal(CharacterClasses.ARCHER, Hero.charClass);
        var wg = Find<WorldGrid>();
        // passageMap is indexed by whole cells, so the hero's position is rounded; the hero must
        // start on a passable cell.
        Assert.True(wg.passageMap[Mathf.RoundToInt(Hero.transform.position.x), Mathf.RoundToInt(Hero.transform.position.y)]);
        // There must be a walkable path from the start to the stairs.
        Assert.NotNull(PathFinding.FindPath(wg.passageMap, Hero.transform.position, Find<Stairs>().transform.position, false));
        var gm = Find<GameManager>();
        Assert.Equal((10, 10), (gm.mobsGo.Count, gm.mobsCount));
        Assert.All(Mobs, m => Assert.Equal(1, m.lvl));

        PlayerPrefs.SetString("radiantToday", "2~catacombs*");
        // A quest for this floor is active with a positive pref. Entering the floor again raises
        // its progress to 1.
        PlayerPrefs.SetInt("2~catacombs", 3);
        SceneManager.LoadScene("floor_catacombs");
        host.Do("wait 4");
        Assert.Equal(1, PlayerPrefs.GetInt("2~catacombs_value"));
        Assert.Equal(seed, PlayerPrefs.GetString("SeedJSON"));
        // Re-entering keeps SeedJSON, and so rebuilds exactly the same walls.
        Assert.Equal(walls, string.Join(";", Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.gameObject.layer == Scenes.WallLayer).Select(b => b.transform.position)));
        Assert.Equal("Catacombs lvl1", Text("Message"));
        var cam = Find<CameraController>().transform.position;
        // The camera stays within these bounds of the 28x28 floor.
        Assert.InRange(cam.x, 6.9f, 20);
        Assert.InRange(cam.y, 4.9f, 22);
    }

    [Fact]
    public void AxisMovesTheHeroUntilAWall()
    {
        Enter(42);
        var x = Hero.transform.position.x;
        Do("axis -1 0", "wait 1");
        // One second at full left axis covers 2.3 to 3.2 units. Two seconds more bring the hero to
        // rest against the wall cell at x 3, just under 3.8.
        Assert.InRange(x - Hero.transform.position.x, 2.3f, 3.2f);
        Do("wait 2");
        Assert.InRange(Hero.transform.position.x, 3.75f, 3.85f);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void AttacksKillMobsForXPLootAndTheKillCounters(int hero)
    {
        // The theory runs once as the warrior (0) and once as the archer (1).
        Enter(7, ("curChar", hero));
        var gm = Find<GameManager>();
        // XP starts at 140 so that the kill's XP brings the level 1 checked at the end.
        Hero.xp_cur = 140;
        int Killed(string id) => PlayerPrefs.GetInt(id);
        // Attack the target the hero turns to; with none in sight, walk the grid's path toward the nearest mob.
        for (int i = 0; i < 60 && Killed("skeleton") + Killed("skeletonArcher") == 0; i++)
            if (Find<PlayerController>().playerTarget) Do("axis 0 0", "press SpeedAttackButton", "wait 0.3");
            else
            {
                var mob = Mobs.OrderBy(m => (m.transform.position - Hero.transform.position).sqrMagnitude).First().transform.position;
                var path = PathFinding.FindPath(Find<WorldGrid>().passageMap, Hero.transform.position, mob, false);
                // path[0] is the hero's own cell, so the step heads for path[1]. A one-cell path
                // means the mob is in that cell, so the step heads straight for it.
                var to = ((Vector3)(path.Count > 1 ? path[1] : (Vector2)mob) - Hero.transform.position).normalized;
                // Invariant formatting keeps '.' as the decimal sign whatever the machine's
                // culture, so the axis command parses.
                Do(System.FormattableString.Invariant($"axis {to.x} {to.y}"), "wait 0.3");
            }
        Assert.NotEmpty(Object.FindObjectsOfType<ItemDrop>());
        var kills = PlayerPrefs.GetInt("KilledMonsters");
        // KilledMonsters is the sum of the per-kind kill counters.
        Assert.Equal(kills, Killed("skeleton") + Killed("skeletonArcher") + Killed("rat"));
        // mobsCount keeps the floor's total while mobsGo loses each killed mob.
        Assert.Equal(gm.mobsCount - kills, gm.mobsGo.Count);
        Do("axis 0 0", "wait 1");
        Assert.Equal((1, "1", 1), (Hero.lvl, Text("Level"), PlayerPrefs.GetInt("LvlUp")));
    }

    [Fact]
    public void TheStrongAttackCostsDoubleStaminaAndABlockTurnsAFrontHitIntoStaminaLoss()
    {
        Enter(42);
        Do("press StrengthAttackButton");
        // The strong attack leaves stamina between 32 and 32.2.
        Assert.InRange(Hero.ST_cur, 32, 32.2f);
        var mob = Alone();
        Put(Hero, 7, 14, 0);
        mob.transform.position = new Vector3(8, 14);
        // The block button (the gamepad's) held down while the hit lands.
        Do("key Joystick1Button1 down");
        var (hp, st) = (Hero.HP_cur, Hero.ST_cur);
        Hero.SetDamage(10, 0, true, mob.GetComponent<AIController>());
        // A blocked front hit of 10 costs 10 × 0.7 × 0.75 × 0.5 = 2.625 HP and the full 10
        // stamina.
        Assert.Equal((hp - 10 * 0.7f * 0.75f * 0.5f, st - 10), (Hero.HP_cur, Hero.ST_cur));
        Do("key Joystick1Button1 up");
        hp = Hero.HP_cur;
        Hero.SetDamage(10, 0, true, mob.GetComponent<AIController>());
        // Unblocked, the same hit takes the whole 10 HP.
        Assert.Equal(hp - 10, Hero.HP_cur);
    }

    [Fact]
    public void AHitMissesAMobBehindAWall()
    {
        Enter(42);
        var mob = Mobs[0];
        // The wall cell (3, 14) between them: the hit's circle reaches the mob, the wall stops it.
        Put(Hero, 3.8f, 14, 180);
        mob.transform.position = new Vector3(2.2f, 14);
        // This first shows that the attack circle, centred 0.6 ahead of the hero at 3.2, does
        // reach the mob, so the miss that follows is the wall's doing.
        Assert.Contains(Physics2D.OverlapCircleAll(new Vector2(3.2f, 14), Hero.attackRange), c => c.gameObject == mob.gameObject);
        Do("press SpeedAttackButton");
        Assert.Equal(mob.HP_max, mob.HP_cur);
        Do("wait 1");
        Put(Hero, 7, 14, 180);
        // With no wall between x 7 and x 5.4 the same attack lands.
        mob.transform.position = new Vector3(5.4f, 14);
        Do("press SpeedAttackButton");
        Assert.True(mob.HP_cur < mob.HP_max);
    }

    [Fact]
    public void MobsThatSeeTheHeroComeAndHitIt()
    {
        Enter(42);
        Do("wait 8");
        Assert.True(Hero.HP_cur < Hero.HP_max);
        Assert.True(Find<PlayerInputManager>().HP_bar.fillAmount < 1);
        // The label shows the rounded-up HP over the hero's 120 maximum.
        Assert.Equal(Mathf.CeilToInt(Hero.HP_cur) + "/120", Text("HPText"));
    }

    // The first mob, the others far off, so the hero faces it and it alone reaches the hero.
    static Mob Alone()
    {
        var mob = Mobs[0];
        // (25, 25) is far from the fights staged at row 14, so no other mob interferes.
        foreach (var m in Mobs) if (m != mob) m.transform.position = new Vector3(25, 25);
        return mob;
    }

    // The first mob, alone, with the behaviours (a beam, a charge) a scene that has them gives it.
    static AIController Caster(params AIController.BEHAVIORS[] ai)
    {
        var c = Alone().GetComponent<AIController>();
        // The mob's behaviours are replaced outright by the given list.
        c.behaviorsList = ai.ToList();
        return c;
    }

    [Fact]
    public void APetrifyingBeamTurnsAHeroAloneInFrontOfItToStoneOnceForAThirdOfItsHP()
    {
        Enter(42);
        var c = Caster(AIController.BEHAVIORS.CONTINUS_FIRE_COROUTINE);
        var stone = ScriptableObject.CreateInstance<Debuff>();
        (stone.debuffType, stone.value, stone.time) = (DebuffTypes.Pertification, 10, 10);
        (c.CA_distance, c.CA_setDamage, c.CA_Debuffs, c.CA_effectGO) = (3, false, new System.Collections.Generic.List<Debuff> { stone }, new GameObject("Beam"));
        Put(Hero, 7, 14, 0);
        Put(c, 9.2f, 14, 180);
        c.target = Hero.transform;
        Do("wait 3");
        // Two thirds left, and the little the hero regenerates since.
        Assert.InRange(Hero.HP_cur, Hero.HP_max * (1 - 0.33334f), Hero.HP_max * 0.68f);
        Assert.Contains(Hero.buffsList, e => e is Debuff d && d.debuffType == DebuffTypes.Pertification);
    }

    [Fact]
    public void AChargeIntoAStaticObjectEndsItAndTheMobSlowsDown()
    {
        Enter(42);
        var c = Caster(AIController.BEHAVIORS.COMBAT_MELEE);
        var pillar = new GameObject("Pillar", typeof(BoxCollider2D));
        (pillar.isStatic, pillar.transform.position) = (true, new Vector3(8.5f, 14));
        Put(c, 7, 14, 0);
        // The charge's clip calls its event.
        c.RunAttackEvent();
        Do("wait 1");
        Assert.Equal((false, 1f), (c.run, c.animSpeed));
        // The charge stops short of the pillar, between 7.2 and 8, with running off and the
        // animation back at normal speed.
        Assert.InRange(c.transform.position.x, 7.2f, 8);
    }

    [Fact]
    public void TheBerserkersRageTakesStaminaWhileItLastsAndGivesItAllBackBesideAStaminaBuff()
    {
        Start("_shop", ("curChar", 4));
        var more = ScriptableObject.CreateInstance<Buff>();
        (more.buffType, more.value) = (BuffTypes.ST_mod, 20);
        // The stamina buff is applied before the rage, so the rage must hand back exactly what it
        // took on top of the buffed maximum.
        Hero.AddEffect(more);
        var st = Hero.ST_max;
        Do("press SpecialAttackButton");
        // The rage takes 15 from ST_max; after 16 s the maximum is back to the buffed value.
        Assert.Equal(st - 15, Hero.ST_max);
        Do("wait 16");
        Assert.Equal(st, Hero.ST_max);
    }

    [Fact]
    public void MoreArmourNeverLetsMoreOfAHitThrough()
    {
        Enter(42);
        // An instance is used so that changing its Armor leaves the loaded database asset
        // untouched.
        var mail = Object.Instantiate(Resources.Load<GameObject>("ItemsDB").GetComponent<ItemsDataBase>().equipmentBody[0]);
        Hero.Body = mail;
        float Taken(int armour)
        {
            (mail.Armor, Hero.HP_cur) = (armour - Hero.lvl, Hero.HP_max);
            Hero.SetDamage(100, 0, true);
            var hp = Hero.HP_cur;
            Do("wait 0.5");
            return Hero.HP_max - hp;
        }
        var taken = new[] { 150, 199, 200, 250, 299, 300, 400, 449, 450 }.Select(Taken).ToArray();
        // Rounded to two decimals, the damage taken never rises as armour rises. For example, 150
        // lets 50 through, 300 lets 25 and 450 lets 10.
        Assert.Equal(new[] { 50, 33.67f, 33.33f, 29.17f, 25.08f, 25, 20, 17.55f, 10 }, taken.Select(t => Mathf.Round(t * 100) / 100));
    }

    [Fact]
    public void TheSpawnerAddsAMobNearItOnAFreeSpot()
    {
        Enter(42);
        var gm = Find<GameManager>();
        var spawner = Find<Spawner>().transform.position;
        // Up to 20 s of waiting for the spawner to add the eleventh mob.
        for (int i = 0; i < 40 && gm.mobsCount == 10; i++) Do("wait 0.5");
        var spawned = gm.mobsGo.Last().transform.position;
        Assert.Equal(11, gm.mobsCount);
        Assert.NotEqual(spawner, spawned);
        // The new mob appears within 3 units of the spawner but not on it.
        Assert.InRange((spawned - spawner).magnitude, 0, 3);
    }

    [Fact]
    public void KillingTheLastMobClearsTheFloor()
    {
        Enter(42);
        // Ten times HP_max kills every mob in one call.
        foreach (var m in Mobs) m.SetDamage(m.HP_max * 10);
        Do("wait 1.5");
        Assert.Empty(Mobs);
        Assert.Equal("FLOOR CLEARED!", Text("Message"));
        // Clearing the floor counts it in clearFloors, marks it clear, and shows the way-out arrow
        // and the heal button.
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("clearFloors"), PlayerPrefs.GetInt("thisIsClear")));
        Assert.NotNull(Find<UIArrowToTarget>());
        Assert.True(Find<GameManager>().HealButton.activeSelf);
    }

    [Fact]
    public void ACrateBreaksUnderThreeHitsAndDropsItsLoot()
    {
        Enter(42);
        var crate = Object.FindObjectsOfType<Container>().First(c => c.transform.position == new Vector3(11, 10));
        for (int i = 0; i < 3; i++)
        {
            // The hero is put back before each hit so that it stands on (11, 11) facing the crate
            // below it every time.
            Put(Hero, 11, 11, -90);
            Do("press SpeedAttackButton", "wait 0.6");
        }
        // A destroyed Unity object tests false, so this checks that the crate is gone.
        Assert.False(crate);
        Assert.Contains(Object.FindObjectsOfType<ItemDrop>(), d => (d.transform.position - new Vector3(11, 10)).magnitude < 1.5f);
    }

    [Fact]
    public void DropsArePickedUpOnTouchAndAFullBagLeavesAnItem()
    {
        Enter(42, ("gems", 5));
        var mob = Mobs[0];
        Vector3 at = Hero.transform.position + Vector3.right;
        // A coin, a gem, a drop and an item are laid one unit to the hero's right, and the walk
        // right below picks them all up.
        foreach (var d in new[] { mob.Coin1, Find<GameManager>().gemGo, mob.drop[0], mob.dropItems[0] }) Object.Instantiate(d, at, Quaternion.identity);
        Do("axis 1 0", "wait 0.4", "axis 0 0", "wait 1");
        Assert.InRange(Find<GameManager>().curMoney, 1, 4);
        // The coin adds 1 to 4 to the run's money, the gem raises 5 to 6, the drop shows a "+…HP"
        // text, and the cap goes into the bag.
        Assert.Equal(6, PlayerPrefs.GetInt("gems"));
        Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text.StartsWith("+") && t.text.EndsWith("HP"));
        Assert.Equal("Cap", Hero.inventory.Single().Name);

        while (Hero.inventory.Count < (int)Hero.invSize) Hero.AddItem(Hero.inventory[0]);
        var bone = Object.Instantiate(mob.dropTrash[0], Hero.transform.position + Vector3.left, Quaternion.identity);
        Do("axis -1 0", "wait 0.4", "axis 0 0", "wait 0.5");
        Assert.True(bone);
        // With the bag full, walking over the bone leaves it on the ground and the bag stays at 8.
        Assert.Equal(8, Hero.inventory.Count);
    }

    [Fact]
    public void MobsDropSmallAndLargeCoinPilesAndAnAmuletFoundAsARecipeIsUnlocked()
    {
        Enter(42);
        var amulet = Mobs[0].dropItems[2];
        foreach (var m in Mobs) m.SetDamage(m.HP_max * 10);
        Do("wait 1.5");
        // Killed mobs drop both a single coin and a coin pile.
        var coins = Object.FindObjectsOfType<ItemDrop>().Where(d => d.effect == ItemDrop.dropEffect.ADD_GOLD).Select(d => d.name).ToList();
        Assert.Contains("Coin(Clone)", coins);
        Assert.Contains("Coins(Clone)", coins);

        // Found in the world (not dropped by the hero), about one amulet in twelve is a recipe.
        var drops = Enumerable.Range(0, 40).Select(i => Object.Instantiate(amulet, new Vector3(20, 20), Quaternion.identity).GetComponent<ItemDrop>()).ToList();
        // Marking them as world finds, not hero drops, lets some of them turn into recipes.
        foreach (var d in drops) d.isPlayerDrop = false;
        Do("wait 0.1");
        var recipe = drops.First(d => d.GetComponentsInChildren<Transform>().Any(t => t.name == "Recipe(Clone)"));
        recipe.transform.position = Hero.transform.position + Vector3.right;
        Do("axis 1 0", "wait 0.4", "axis 0 0");
        Assert.False(recipe);
        // Touching a recipe unlocks the amulet's pref instead of adding the item to the bag.
        Assert.Equal(1, PlayerPrefs.GetInt("Amulet"));
        Assert.Empty(Hero.inventory);
    }

    [Fact]
    public void TheHudShowsTheTargetAQuickSlotItsEffectTheMinimapZoomAndTabs()
    {
        // Starting without Enter, but with pockets and the map built, gives the quick slot and the
        // minimap.
        Start("floor_catacombs", ("bld_pockets", 1), ("bld_map", 1));
        var elixir = Resources.Load<GameObject>("ItemsDB").GetComponent<ItemsDataBase>().usableItems[1];
        Hero.inventory.Add(elixir);
        Hero.usables[0] = elixir;
        Do("wait 2", "press Slot0");
        Assert.Matches("^(Skeleton|Rat|Skeleton archer) lvl 1$", Text("TargetName"));
        // Using the slot consumes the elixir from both the slot and the bag, and shows an
        // HP-regeneration buff icon.
        Assert.Equal((null, 0), (Hero.usables[0], Hero.inventory.Count));
        Assert.Contains(Object.FindObjectsOfType<EffectIcon>(), e => e.effect is Buff b && b.buffType == BuffTypes.HP_reg);
        Do("press TabMinimap", "press ZoomIn");
        // One zoom-in leaves the minimap camera at size 4.
        Assert.Equal(4, Find<MinimapController>().GetComponentInChildren<Camera>().orthographicSize);
        // With no active quest the quests tab is greyed; the logs tab opens and stores RTB_state
        // 1.
        Assert.Contains("TabQuests is greyed out", host.Do("press TabQuests"));
        Do("press TabLogs");
        Assert.Equal((true, 1), (GameObject.Find("LogsBar") != null, PlayerPrefs.GetInt("RTB_state")));
    }

    [Fact]
    public void WithoutPocketsTheQuickSlotIsHidden()
    {
        Enter(42);
        // Without bld_pockets the quick slot is hidden.
        Assert.Contains("Slot0 is hidden", host.Do("press Slot0"));
    }

    [Fact]
    public void TheMapTableSoundsOnEnteringAndOpensTheFullMap()
    {
        Enter(42);
        var table = Find<UO_TableMap>().GetComponent<UsableObject>();
        Put(Hero, 19, 5, -90);
        // From (19, 5) facing down, 0.8 s down walks into the table's trigger, which plays its
        // entry sound once.
        Do("axis 0 -1", "wait 0.8", "axis 0 0");
        Assert.Equal(table.SFX_OnTriggerEnter, Find<SFXController>().GetComponent<AudioSource>().lastOneShot);
        Do("press UseButton");
        // Using the table opens the full map without fog, switches to the OTHER screen state and
        // pauses time until MapClose.
        Assert.Equal((GameManager.ScreenStates.OTHER, 0f), (Find<GameManager>().screenState, Time.timeScale));
        Assert.True(GameObject.Find("MapFullscreen") != null && GameObject.Find("MapFog") == null);
        Do("press MapClose");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TwoKillsInOneFrameGiveTheirXPExactly()
    {
        Enter(42);
        Hero.AddXP(30);
        Hero.AddXP(30);
        Do("wait 1");
        // Two 30-XP gains in the same frame add up to exactly 60, to two decimal places.
        Assert.Equal(60, Hero.xp_cur, 2);
    }

    [Fact]
    public void AFloorDropFoundBeforeDoesNotStopAKillWithoutLoot()
    {
        Enter(42, ("Relic", 1));
        Find<GameManager>().chanceGenerate = 1;
        // A drop already found (Relic = 1) and a certain drop chance must not stop the rat's death
        // from counting as a kill.
        var rat = Mobs.First(m => m.creatureID == "rat");
        rat.SetDamage(100);
        Do("wait 0.1");
        Assert.False(rat);
        Assert.Equal(1, PlayerPrefs.GetInt("KilledMonsters"));
    }
}
