/*
 * Drives the inventory screen through the host as a player would. Each test builds a floor or the
 * trader's room, puts items straight into Hero.inventory, presses named controls, and then reads
 * both the hero's fields and the visible Text objects. Enter reloads the catacombs floor on a
 * fixed seed after Start has written the prefs, and AtTheTrader opens the shop's sell mode, so the
 * bag order in each test is known. The helpers look objects up again on every call, so they stay
 * valid after a scene reload.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The inventory of a catacombs floor (warrior unless said; a bag of 8 slots, gear and potions loaded from prefs as the
// shop leaves them: a count of n gives n - 1 potions, over 100 is worn) and of the trader's room.
public class InventoryTests : Game
{
    Host Enter(params (string, int)[] prefs)
    {
        Start("floor_catacombs", prefs);
        // The seed is written after Start, which wipes prefs, and before the reload that reads it.
        // Seeding Random as well makes each test generate the same floor.
        PlayerPrefs.SetString("SeedJSON", "{\"seed\":42,\"sizeX\":28,\"sizeY\":28}");
        Random.InitState(42);
        SceneManager.LoadScene("floor_catacombs");
        // One second of play lets the reloaded scene finish starting before anything is pressed.
        host.Do("wait 1");
        return host;
    }

    /// <summary>
    /// Unity's FindObjectsOfType skips inactive objects, so a hidden label gives null. Assert.Null
    /// on it checks that a button is not shown.
    /// </summary>
    static string Text(string name) => Object.FindObjectsOfType<Text>().FirstOrDefault(t => t.name == name)?.text;
    static Character Hero => Find<Character>();
    static GameManager GM => Find<GameManager>();
    /// <summary>
    /// Loads the prefab again on each use. Items taken from it are shared assets, which is why the
    /// sword and bow tests Instantiate a copy before changing a field.
    /// </summary>
    static ItemsDataBase DB => Resources.Load<GameObject>("ItemsDB").GetComponent<ItemsDataBase>();
    /// <summary>
    /// Each control goes through Do, so a hidden or greyed button fails the test instead of being
    /// skipped.
    /// </summary>
    void Press(params string[] controls) => Do(controls.Select(c => "press " + c).ToArray());

    [Fact]
    public void SelectingShowsTheNameInItsQualitysColourTheClassAndTheStatLinesOfItsKind()
    {
        // ("Potion", 2) leaves one potion in BagSlot0 and ("Cap", 101) wears the cap, so the sword
        // added next lands in BagSlot1.
        Enter(("Potion", 2), ("Cap", 101));
        var sword = Object.Instantiate(DB.equipmentWeapon_WARRIOR[0]);
        // A copy is changed so the database sword keeps its own quality; RARE is expected to
        // colour the title blue.
        sword.Quality = Qualities.RARE;
        Hero.inventory.Add(sword);
        Press("InventoryButton", "BagSlot0");
        Assert.Equal(("Health potion", "Price: 300 coins", "Effect: Healing", "Power: +20", "Duration: 10", "Use"),
            (Text("ItemTitle"), Text("ItemClass"), Text("ItemStats1"), Text("ItemStats2"), Text("ItemStats3"), Text("ItemUse")));
        // A potion offers Use but no Equip button.
        Assert.Null(Text("ItemEquip"));
        Press("BagSlot1");
        Assert.Equal(("Sword", "Price: 120 coins", "Damage: +5", "Critical chance: 5%", "Equip"),
            (Text("ItemTitle"), Text("ItemClass"), Text("ItemStats1"), Text("ItemStats2"), Text("ItemEquip")));
        Assert.Equal(Color.blue, Find<InventoryManager>().detTitle.color);
        // Pressing the worn head slot shows the cap with Unequip and a white title.
        Press("EquipHead");
        Assert.Equal(("Cap", "Armor: +2", "View range: 100%", "Unequip"), (Text("ItemTitle"), Text("ItemStats1"), Text("ItemStats2"), Text("ItemEquip")));
        Assert.Equal(Color.white, Find<InventoryManager>().detTitle.color);
    }

    [Fact]
    public void EquipSwapsWithTheSlotUnequipGoesToTheBagAndAFullBagDropsIt()
    {
        Enter(("Cap", 101));
        // Index 0 is the cap the prefs already put on the head, and index 1 is the helm placed in
        // the bag.
        var (cap, helm) = (DB.equipmentHead[0], DB.equipmentHead[1]);
        Hero.inventory.Add(helm);
        Press("InventoryButton", "BagSlot0", "ItemEquip");
        // Equipping swaps: the cap goes back to the bag and armor reads 5 from the helm.
        Assert.Equal((helm, cap, 5f), (Hero.Head, Hero.inventory.Single(), Hero.ArmorDefence));
        Press("EquipHead", "ItemEquip");
        // Unequipping sends the helm to the bag beside the cap, leaving the head empty and armor
        // at 0.
        Assert.Equal((null, 2, 0f), (Hero.Head, Hero.inventory.Count, Hero.ArmorDefence));
        // Re-equips the cap from BagSlot0, leaving one helm, then pads the bag to its 8 slots with
        // potions.
        Press("BagSlot0", "ItemEquip");
        while (Hero.inventory.Count < 8) Hero.inventory.Add(DB.usableItems[0]);
        // With no free slot, unequipping drops the cap on the floor as an ItemDrop instead of
        // putting it in the bag.
        Press("EquipHead", "ItemEquip");
        Assert.Null(Hero.Head);
        Assert.DoesNotContain(cap, Hero.inventory);
        Assert.Equal(cap, Find<ItemDrop>().equipItem);
    }

    [Fact]
    public void RingsAmuletsAndBowsAreEquippedFromTheBagAndUnequippedBack()
    {
        Enter(("curChar", 1));
        // Builds a ring or amulet at runtime with its slot, class and a placeholder sprite.
        ItemRing Jewel(EquipmentSlots slot, ItemsClasses cls)
        {
            var j = new GameObject(cls.ToString()).AddComponent<ItemRing>();
            (j.Name, j.EquipSlot, j.itemClass, j.Icon) = (cls.ToString(), slot, cls, Blank.Sprite(cls.ToString()));
            return j;
        }
        var (ring, amulet) = (Jewel(EquipmentSlots.Ring1, ItemsClasses.Ring), Jewel(EquipmentSlots.Amulet, ItemsClasses.Amulet));
        Hero.inventory.AddRange(new[] { ring, amulet });
        // Both presses use BagSlot0 because equipping the ring moves the amulet up into the first
        // slot.
        Press("InventoryButton", "BagSlot0", "ItemEquip", "BagSlot0", "ItemEquip");
        Assert.Equal((ring, amulet, 0), (Hero.Ring, Hero.Amulet, Hero.inventory.Count));
        // The ring's icon is expected on the image under the EquipRing slot.
        Assert.Equal(ring.Icon, GameObject.Find("EquipRing").transform.GetChild(0).GetComponent<Image>().sprite);
        Press("EquipAmulet", "ItemEquip");
        Assert.Equal((null, amulet), (Hero.Amulet, Hero.inventory.Single()));
        // BagSlot1 is the bow because the unequipped amulet is in slot 0.
        var bow = Object.Instantiate(DB.equipmentWeapon_ARCHER[1]);
        bow.EquipSlot = EquipmentSlots.Bow;
        Hero.inventory.Add(bow);
        Press("BagSlot1", "ItemEquip");
        Assert.Equal((bow, amulet), (Hero.Weapon, Hero.inventory.Single()));
    }

    [Fact]
    public void TheBerserkersSecondWeaponGoesInTheShieldSlotAndDroppingItClearsIt()
    {
        // The test uses curChar 4 with the berserker's weapon list and a worn axe from prefs.
        Enter(("curChar", 4), ("Axe", 101));
        var great = DB.equipmentWeapon_BERSERKER[1];
        Hero.inventory.Add(great);
        Press("InventoryButton", "BagSlot0", "ItemEquip");
        // The greataxe is kept in ShieldWeapon while Shield holds Hero.ShieldTemp, which is named
        // after it and has armor 5. Weapon damage reads 11.
        Assert.Equal((Hero.ShieldTemp, great, 5, 11f), (Hero.Shield, Hero.ShieldWeapon, Hero.Shield.Armor, Hero.WeaponDamage));
        Assert.Equal("Greataxe", Hero.Shield.Name);
        Press("EquipShield", "ItemDrop");
        // Dropping clears both fields, and damage falls from 11 to 6.
        Assert.Equal((null, null, 6f), (Hero.Shield, Hero.ShieldWeapon, Hero.WeaponDamage));
        var drop = Find<ItemDrop>();
        Assert.Equal(great, drop.equipItem);
        // It lands under the hero, who steps off and back on to pick it up.
        Do("press InventoryClose", "wait 1");
        Hero.transform.position += Vector3.right * 2;
        Do("wait 0.1");
        Hero.transform.position = drop.transform.position;
        Do("wait 0.1");
        Assert.Equal(great, Hero.inventory.Single());
    }

    [Fact]
    public void ABerserkersOrdinaryShieldAndSecondWeaponSwapThroughTheBagAsTheyAre()
    {
        Enter(("curChar", 4), ("Axe", 101));
        var (buckler, great) = (DB.equipmentSecondWeapon_WARRIOR[0], DB.equipmentWeapon_BERSERKER[1]);
        Hero.inventory.Add(buckler);
        // An ordinary shield goes straight into the Shield slot and empties the bag.
        Press("InventoryButton", "BagSlot0", "ItemEquip");
        Assert.Equal((buckler, 0), (Hero.Shield, Hero.inventory.Count));
        Hero.inventory.Add(great);
        Press("BagSlot0", "ItemEquip");
        // Equipping the greataxe returns the buckler to the bag unchanged, and Shield becomes
        // ShieldTemp.
        Assert.Equal((Hero.ShieldTemp, great, buckler), (Hero.Shield, Hero.ShieldWeapon, Hero.inventory.Single()));
        Press("BagSlot0", "ItemEquip");
        // Equipping the buckler from the bag sends the greataxe back and clears ShieldWeapon.
        Assert.Equal((buckler, null, great), (Hero.Shield, Hero.ShieldWeapon, Hero.inventory.Single()));
        Press("EquipShield", "ItemEquip");
        Assert.Null(Hero.Shield);
        // Unequipping appends the buckler after the greataxe, so the order is great, buckler.
        Assert.Equal(new Item[] { great, buckler }, Hero.inventory);
    }

    [Fact]
    public void UseAppliesTheBuffAndSpendsThePotionAndAQuickSlotUsesItFromTheHud()
    {
        Enter(("Potion", 4), ("bld_pockets", 1));
        Hero.HP_cur = 10;
        Press("InventoryButton", "BagSlot0", "ItemUse");
        // ("Potion", 4) gave three potions. Use heals 10 to 30 with the +20 power, and the pref
        // drops from 4 to 3 along with the bag.
        Assert.Equal((30f, 2, 3), (Hero.HP_cur, Hero.inventory.Count, PlayerPrefs.GetInt("Potion")));
        // Assigning quick slot 0 moves the potion out of the bag into Hero.usables.
        Press("BagSlot1", "ItemQuickSlot0");
        Assert.Equal(DB.usableItems[0], Hero.usables[0]);
        Press("InventoryClose", "Slot0");
        // Using it from the HUD heals 30 to 50; the range allows HP a little above 50.
        Assert.InRange(Hero.HP_cur, 50, 50.1f);
        // The pref stays one above the potions left: 2 with 1 in the bag.
        Assert.Equal((1, null, 2), (Hero.inventory.Count, Hero.usables[0], PlayerPrefs.GetInt("Potion")));
    }

    [Fact]
    public void DestroyPaysFiveToThirtyPercentOfAFifthOfTheGearsPriceForOneOrAllCopies()
    {
        Enter(("Cap", 101));
        // Three references to the same helm asset fill BagSlot0 to BagSlot2.
        Hero.inventory.AddRange(Enumerable.Repeat(DB.equipmentHead[1], 3));
        Press("InventoryButton", "BagSlot0", "ItemDestroy");
        // One helm offers 15 to 90 coins, paid into GM.moneyMod.
        Assert.Equal("Destroy this item? You get from 15 to 90 coins", Text("DestroyWarningText"));
        Press("DestroyYes");
        Assert.InRange(GM.moneyMod, 15, 90);
        Assert.Equal(2, Hero.inventory.Count);
        var paid = GM.moneyMod;
        // Destroying all of the two remaining helms doubles the range to 30 to 180, added on top
        // of the first payment.
        Press("BagSlot1", "ItemDestroyAll");
        Assert.Equal("Destroy all copies? You get from 30 to 180 coins", Text("DestroyWarningText"));
        Press("DestroyYes");
        Assert.InRange(GM.moneyMod - paid, 30, 180);
        Assert.Empty(Hero.inventory);
        Press("EquipHead", "ItemDestroy");
        // The worn cap's range is 5 to 30, and destroying it empties the head slot.
        Assert.Equal("Destroy this item? You get from 5 to 30 coins", Text("DestroyWarningText"));
        Press("DestroyYes");
        Assert.Null(Hero.Head);
    }

    // The trader's room: the hero walks up to the trader and opens sell mode.
    void AtTheTrader(int trader)
    {
        Start("_shop", ("bld_trader", trader), ("Cap", 101));
        // The trash item comes from the first generated mob's first trash drop.
        var bone = Find<GenerationManager>().mobs[0].GetComponent<Mob>().dropTrash[0].GetComponent<ItemDrop>().trashItem;
        Hero.inventory.Add(bone);
        // Holding right for 0.2 s walks the hero to the trader before ShopButton opens sell mode.
        // Unequipping then puts the cap in BagSlot1, behind the bone.
        Do("axis 1 0", "wait 0.2", "axis 0 0", "press ShopButton");
        Press("EquipHead", "ItemEquip");
    }

    [Fact]
    public void TheTraderPaysHalfThePriceForTrashAndATenthForGear()
    {
        AtTheTrader(3);
        Press("BagSlot0");
        // At level 3 the bone in BagSlot0 sells for 10 and the cap for 50, 60 coins in all.
        Assert.Equal("Sell (10 coins)", Text("ItemSell"));
        Press("ItemSell");
        Assert.Equal((10, "Cap"), (GM.moneyMod, Hero.inventory.Single().Name));
        Press("BagSlot0");
        Assert.Equal("Sell (50 coins)", Text("ItemSell"));
        Press("ItemSell");
        Assert.Equal(60, GM.moneyMod);
        Assert.Empty(Hero.inventory);
    }

    [Fact]
    public void BelowTraderLevel3OnlyTrashSells()
    {
        AtTheTrader(2);
        Press("BagSlot1");
        // At level 2 the cap in BagSlot1 shows no sell button, while the bone still has one.
        Assert.Null(Text("ItemSell"));
        Press("BagSlot0");
        Assert.Equal("Sell (10 coins)", Text("ItemSell"));
    }

    [Fact]
    public void TabsSwitchTheScreensAndSellModeKeepsTheFirst()
    {
        Enter();
        Press("InventoryButton", "InvTabStats");
        // The screen dump lists the visible labels: the stats screen is up and the inventory title
        // is gone.
        var screen = host.Do("screen");
        Assert.Contains("StatsHP: 120/120", screen);
        Assert.DoesNotContain("InventoryScreenTitle", screen);
        Press("InvTabBestiary");
        Assert.Equal("Bestiary", Text("BestiaryScreenTitle"));
        AtTheTrader(1);
        // host.Do is called directly because Do would fail on the hidden reply this expects. In
        // sell mode the quests tab stays hidden and the inventory screen stays up.
        Assert.Contains("InvTabQuests is hidden", host.Do("press InvTabQuests"));
        screen = host.Do("screen");
        Assert.Contains("InventoryScreenTitle: Inventory", screen);
        Assert.DoesNotContain("QuestsScreenTitle", screen);
    }
}
