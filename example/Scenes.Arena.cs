// The host's scene table, part: the boss arenas. See Scenes.cs.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class Scenes
{
    // What the floor save keeps (DungeonSaving): a prefab holding its Resources path, registered under it.
    static GameObject Saved(GameObject prefab, string path)
    {
        (prefab.GetComponent<SavingObject>() ?? prefab.AddComponent<SavingObject>()).path = path;
        Resources.Register(path, prefab);
        return prefab;
    }

    // A walled hall 14x14 on the floor's parts: the boss of the location at (7, 8), its HP bar in the HUD, two spawners
    // (off until the boss calls them) and the stairs behind it. The ghost holds the catacombs, the slime the flooded
    // lair, the paladin the prison and the altar.
    static void Arena(Locations location)
    {
        var gm = RoomParts(location, location == Locations.altarBoss ? C.MapTypes.ALTAR : C.MapTypes.BOSS);
        (gm.BossArena, gm.bossArenaGridSize) = (true, new Vector2(14, 14));
        var gen = Object.FindObjectOfType<GenerationManager>();
        for (int i = 0; i < 14; i++)
            foreach (var (x, y) in new[] { (i, 0), (i, 13), (0, i), (13, i) }) RoomPlace<Transform>(gen.walls[0], x, y);
        foreach (var x in new[] { 2, 11 }) RoomPlace<Spawner>(gen.spawners[0], x, 11).spawnChance = 0.5f;
        RoomStairs(7, 12);

        var skeleton = gen.mobs[0].GetComponent<Mob>();
        var kind = location switch { Locations.catacombsBoss => typeof(BossAI_Ghost), Locations.waterDungBoss => typeof(BossAI_Slime), _ => typeof(BossAI_Paladin) };
        var go = FloorBody(kind.Name.Substring(7).ToLower(), EnemyLayer, kind, typeof(Mob));
        var m = go.GetComponent<Mob>();
        (m.creatureID, m.mobClass, m.mobPriority, m.faction, m.HP_max, m.ST_max) = (go.name, global::Mob.MobClassess.undead, global::Mob.MobPriority.boss, C.Factions.Monster, 120, 10);
        (m.attackDamage, m.attackCD, m.attackDistance, m.attackRange, m.mobPrice, m.XP_price) = (4, 1.2f, 0.6f, 0.8f, 150, 200);
        // The skeleton's loot, with the big coin piles from the second tier on.
        (m.Coin1, m.Coin2, m.Coin3, m.Coin4, m.Coin5, m.drop, m.dropTrash, m.dropItems) = (skeleton.Coin1, skeleton.Coin3, skeleton.Coin3, skeleton.Coin4, skeleton.Coin5, skeleton.drop, skeleton.dropTrash, skeleton.dropItems.ToList());
        (m.bloodGo, m.stuning) = (skeleton.bloodGo, skeleton.stuning);
        var boss = go.GetComponent<BossAI>();
        (boss.speed_move, boss.targets, boss.obstaclesLayer, boss.arrowGo) = (1.4f, 1 << PlayerLayer, 1 << WallLayer, FloorShot("BossShot", 0.8f));
        var hud = gm.transform.Find("HUD").gameObject;
        (boss.HP_bar, boss.nameText) = (Add<Image>("BossHP", hud), Label("BossName", hud));
        var anim = go.GetComponent<Animator>();
        switch (boss)
        {
            case BossAI_Ghost ghost:
                ghost.fireExpl = Prefab("FireBlast", typeof(SpriteRenderer));
                (ghost.circleOrb, ghost.circleParent) = (Prefab("CircleOrb", typeof(SpriteRenderer)), Obj("OrbRing", null).transform);
                anim.AddEvent("Arch", "ArchEvent", 0.3f);
                anim.AddEvent("Expl", "InstanceExpl", 0.2f);
                anim.AddEvent("Expl", "ExplEffect", 0.8f);
                anim.AddEvent("Skill", "UseSkill", 0.4f);
                break;
            case BossAI_Slime slime:
                (m.mobClass, m.HP_max, m.attackDamage) = (global::Mob.MobClassess.mutant, 90, 3);
                slime.slimeMob = gen.mobs[1];
                break;
            case BossAI_Paladin paladin:
                (m.mobClass, m.HP_max, m.attackDamage) = (global::Mob.MobClassess.humanoid, 150, 5);
                var hammer = Obj("Hummer", go, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(PaladinHummer)).GetComponent<PaladinHummer>();
                hammer.GetComponent<CircleCollider2D>().isTrigger = true;
                (hammer.hummer, hammer.targetFaction, hammer.timeToActive) = (Obj("HummerSprite", hammer.gameObject, typeof(SpriteRenderer)).transform, C.Factions.Human, 1.2f);
                (paladin.hummer, hammer.parent) = (hammer, go.transform);
                hammer.gameObject.SetActive(false);
                break;
        }
        // Filled now, so that the target the intro sets when the fight starts stays empty until then.
        boss = Object.Instantiate(go, new Vector3(7, 8), Quaternion.identity).GetComponent<BossAI>();
        Blank.Fill(boss.gameObject);
        boss.target = null;
    }
}
