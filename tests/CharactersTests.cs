/*
 * Exercises the heroes screen: class buttons, the skill tree, and the equipment, usables, passives
 * and currency shop. Heroes starts the characters scene with a level-2 warrior guild and a level-1
 * archery range, plus the test's prefs. The local Do requires each command to come back empty, so
 * a press on a greyed or hidden control fails there. Tests that expect such a report call host.Do
 * themselves and compare its text. Shop rows are reached through Row by the index after "~" in
 * their names.
 */
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class CharactersTests : Game
{
    // A warrior's guild at level 2 and an archery range at level 1; the rest unbuilt.
    Host Heroes(params (string, int)[] prefs) =>
        Start("characters", new[] { ("bld_war", 2), ("bld_arch", 1) }.Concat(prefs).ToArray());

    static string Text(string name) => Object.FindObjectsOfType<Text>().First(t => t.name == name).text;
    static bool Shown(string name) => GameObject.Find(name) != null;
    /// <summary>
    /// GameObject.Find gives null for an absent or inactive row, and GetComponent on that null
    /// throws, failing the test.
    /// </summary>
    static Button Row(int i) => GameObject.Find("BuyButton(Clone)~" + i).GetComponent<Button>();
    /// <summary>
    /// new hides the inherited Do, so within this class every plain Do call goes through this
    /// version.
    /// </summary>
    new void Do(params string[] lines) { foreach (var l in lines) Assert.Equal("", host.Do(l)); }

    [Fact]
    public void OnlyBuiltClassesHaveAButtonAndSelectClassShowsItsSkills()
    {
        // curPoints1 belongs to the archer, and selecting the archer stores curChar 1 and shows
        // those 4 points.
        Heroes(("curPoints1", 4));
        Assert.True(Shown("WarriorButton") && Shown("ArcherButton"));
        // Only classes whose hall is built get a button; the unbuilt wizard, hunter and berserker
        // have none.
        Assert.False(Shown("WizardButton") || Shown("HunterButton") || Shown("BerserkerButton"));
        Assert.True(Shown("WarriorSkills") && !Shown("ArcherSkills"));
        Do("press ArcherButton");
        Assert.True(Shown("ArcherSkills") && !Shown("WarriorSkills"));
        Assert.Equal(("4", 1), (Text("ArcherPoints"), PlayerPrefs.GetInt("curChar")));
    }

    [Fact]
    public void ChosenSkillShowsNameStateAndNextLevelStats()
    {
        Heroes(("curPoints0", 5));
        Do("press block");
        // The chosen skill's card shows its current and next-level figures and the upgrade price
        // in points.
        Assert.Equal(("Block", "Damage taken: 72% > 69%", "Upgrade (2 pts)"), (Text("SkillTitle"), Text("SkillUpgrade"), Text("BuySkillLabel")));
        Assert.True(Shown("SkillIcon"));
        Do("press blockIron");
        Assert.Equal(("Iron block", "Buy (1 pts)"), (Text("SkillTitle"), Text("BuySkillLabel")));
        // The select button stays off while the chosen skill is not bought.
        Assert.False(Find<ChoseCharsManager>().SelectButton.interactable);
    }

    [Fact]
    public void BuyingASkillSpendsPointsSavesItAndSelectsIt()
    {
        Heroes(("curPoints0", 3));
        // The first buy costs 1 point (the label read "Buy (1 pts)") and the second costs 2, so 3
        // − 1 − 2 = 0 with the skill at level 2.
        Do("press blockIron", "press BuySkill", "press BuySkill");
        Assert.Equal((0, 2), (PlayerPrefs.GetInt("curPoints0"), PlayerPrefs.GetInt("skill_blockIron")));
        Assert.Equal(("0", "2"), (Text("WarriorPoints"), Text("Lvl_blockIron")));
        // Buying also selects the skill, which sets the warrior's special to fullBlock.
        Assert.Equal(WarriorSkillsSpecial.fullBlock, Find<ChoseCharsManager>().warriorSkill_Special);

        // With no points left the buy button is hidden, so the press is refused and the level
        // stays 2.
        Assert.Equal("BuySkill is hidden\n", host.Do("press BuySkill"));
        Assert.Equal(2, PlayerPrefs.GetInt("skill_blockIron"));
    }

    [Fact]
    public void SkillAboveItsBuildingLevelStaysLocked()
    {
        Heroes(("curPoints1", 5));
        Do("press ArcherButton", "press stealthArchAttack");
        // The skill asks for a higher archery range than the level-1 one built, so only the
        // upgrade hint shows and there is no buy button.
        Assert.Contains("Upgrade the building 'Archery Range'", Text("SkillUpgrade"));
        Assert.False(Shown("BuySkill"));
    }

    [Fact]
    public void SelectedSkillsAreSavedOnNext()
    {
        Heroes(("skill_strengthWarStun", 1));
        Do("press strengthWarStun", "press SelectSkill", "press ButtonNext");
        host.Do("wait 3");
        // Next stores the selected strength skill as 2 and the special as 0, then loads the world
        // scene.
        Assert.Equal((2, 0), (PlayerPrefs.GetInt("curSkill0_str"), PlayerPrefs.GetInt("curSkill0_spc")));
        Assert.Contains("scene: world", host.Do("screen"));
    }

    [Fact]
    public void BackGoesToTheBase()
    {
        Heroes();
        Do("press ButtonBack");
        host.Do("wait 3");
        Assert.Contains("scene: base", host.Do("screen"));
    }

    [Fact]
    public void EquipmentShopListsClosedFoundOwnedAndEquippedItems()
    {
        // With these two prefs the head shop shows the helm as bought and the crown as equipped at
        // 12/20 durability.
        Heroes(("gems", 100), ("Helm", -15), ("Crown", 112));
        Do("press Head");
        Assert.Equal("FOUND: 3 OF 3", Text("ShopInfo"));
        var rows = Find<ItemsShopManager>().ScrollContentTransform.GetComponentsInChildren<BuyButton>();
        // Only the unbought first row shows a price. The owned rows show their state instead.
        Assert.Equal(new[] { "50", "", "" }, rows.Select(r => r.Price.text));
        Assert.Equal(new[] { "", "Bought", "Equipped" }, rows.Select(r => r.EquipState.text));
        Assert.Equal("Crown<color=GREY> (12/20)</color>", rows[2].Title.text);
        Assert.Equal("12/20", Text("HeadDurability"));
        Do("press Body");
        var mail = Row(1).GetComponent<BuyButton>();
        // An item never found is shown as unknown and cannot be pressed.
        Assert.Equal(("Unknown item", "Not found yet", false), (mail.Title.text, mail.EquipState.text, Row(1).interactable));
    }

    [Fact]
    public void EquipmentIsBoughtWithGemsAfterTheWarningThenUnequipped()
    {
        Heroes(("gems", 100));
        Do("press Head");
        Assert.False(Row(1).interactable); // the helm costs 150 gems
        Do("press BuyButton(Clone)~0");
        Assert.Equal("Buy for 50 gems?", Text("BuyWarningText"));
        Do("press BuyWarningYes");
        // The cap costs 50, so 100 − 50 = 50 gems, and it comes equipped with full 20/20
        // durability.
        Assert.Equal((50, 120), (PlayerPrefs.GetInt("gems"), PlayerPrefs.GetInt("Cap")));
        Assert.Equal(("50", "20/20"), (Text("Gems"), Text("HeadDurability")));

        Do("press Head", "press BuyButton(Clone)~0");
        // Pressing the equipped row again unequips it for free, which flips the Cap pref negative.
        Assert.Equal((50, -20), (PlayerPrefs.GetInt("gems"), PlayerPrefs.GetInt("Cap")));
    }

    [Fact]
    public void UsablesAreBoughtIntoTheSlotsAndSoldBack()
    {
        Heroes(("gems", 100));
        Do("press Tab1", "press Slot0");
        Assert.Equal("Health potion", Row(0).GetComponent<BuyButton>().Title.text);
        Do("press BuyButton(Clone)~0", "press BuyWarningYes");
        // A potion costs 30 gems (100 − 30 = 70), raises the Potion pref and fills one quick slot.
        Assert.Equal((70, 2, 1), (PlayerPrefs.GetInt("gems"), PlayerPrefs.GetInt("Potion"), Find<ItemsDataBase>().items.Count));
        Do("press Slot0");
        Assert.Equal("Sell back for 30 gems?", Text("BuyWarningText"));
        Do("press BuyWarningYes");
        // Selling back refunds the full 30, returning to 100 gems and empty slots.
        Assert.Equal((100, 1, 0), (PlayerPrefs.GetInt("gems"), PlayerPrefs.GetInt("Potion"), Find<ItemsDataBase>().items.Count));
    }

    [Fact]
    public void PassivesAreBoughtOnce()
    {
        Heroes(("gems", 200));
        Do("press Tab2", "press Slot0");
        Do("press BuyButton(Clone)~0", "press BuyWarningYes");
        // The first passive costs 50 (200 − 50 = 150). Owned, its row is no longer interactable
        // from the next slot.
        Assert.Equal((150, 2), (PlayerPrefs.GetInt("gems"), PlayerPrefs.GetInt("Charm")));
        Do("press Slot1");
        Assert.False(Row(0).interactable);
    }

    [Fact]
    public void SpecialUsablesResetSkillsWithRefundAndAddPoints()
    {
        Heroes(("gems", 500), ("skill_blockIron", 2), ("curSkill0_spc", 1));
        Do("press Tab1", "press Slot0");
        Do("press BuyButton(Clone)~3");
        // Row 3 is the reset. Here it costs 150 gems and refunds the 1 + 2 = 3 points the two
        // blockIron levels cost, and it clears the skill and the special selection.
        Assert.Equal("Reset and refund the skills of Warrior for 150 gems?", Text("BuyWarningText"));
        Do("press BuyWarningYes");
        Assert.Equal((350, 3, 0, 0), (PlayerPrefs.GetInt("gems"), PlayerPrefs.GetInt("curPoints0"), PlayerPrefs.GetInt("skill_blockIron"), PlayerPrefs.GetInt("curSkill0_spc")));

        Do("press Tab1", "press Slot0");
        Do("press BuyButton(Clone)~5", "press BuyWarningYes");
        // Row 5 costs 250 more gems (350 − 250 = 100) and adds 10 points to the 3 refunded, giving
        // 13.
        Assert.Equal((100, 13, "13"), (PlayerPrefs.GetInt("gems"), PlayerPrefs.GetInt("curPoints0"), Text("WarriorPoints")));
    }

    [Fact]
    public void GoldIsBoughtFor100Gems()
    {
        Heroes(("gems", 120), ("money", 50));
        Do("press Tab4");
        Assert.True(Find<ItemsShopManager>().goldButton.interactable);
        Do("press BuyGoldButton", "press BuyGoldYes");
        // 100 gems buy 15000 coins: 120 − 100 = 20 gems and 50 + 15000 = 15050 coins.
        Assert.Equal((20, 15050), (PlayerPrefs.GetInt("gems"), PlayerPrefs.GetInt("money")));
        // Too few gems left: the gold button is greyed, so its warning's Yes stays hidden.
        Assert.Equal(("BuyGoldButton is greyed out\n", "BuyGoldYes is hidden\n"), (host.Do("press BuyGoldButton"), host.Do("press BuyGoldYes")));
        Assert.Equal(20, PlayerPrefs.GetInt("gems"));
    }

    [Fact]
    public void GoldForGemsIsOnlyInTheUltimateEdition()
    {
        Heroes(("gems", 5), ("money", 20000));
        Do("press Tab4");
        // Without the ultimate edition both controls are hidden, and neither currency changes.
        Assert.Equal(("GoldToGemsButton is hidden\n", "GoldToGemsYes is hidden\n"), (host.Do("press GoldToGemsButton"), host.Do("press GoldToGemsYes")));
        Assert.Equal((5, 20000), (PlayerPrefs.GetInt("gems"), PlayerPrefs.GetInt("money")));
    }

    [Fact]
    public void GemPacksAddGemsOnlyWhenTheStoreConfirmsThePurchase()
    {
        Heroes(("gems", 5));
        Do("press Tab4", "press gems_pack_small");
        // Unconfirmed by the store, the small pack adds no gems and leaves the ads pref at 0.
        Assert.Equal((5, 0), (PlayerPrefs.GetInt("gems"), PlayerPrefs.GetInt("ads")));
        Assert.Equal("Any gem purchase turns off ads", Text("ShopInfo"));
        // Set right before the press so the store confirms this next purchase.
        StandardPurchasingModule.TestConfirmNextPurchase = true;
        Do("press gems_pack_middle");
        // The confirmed pack adds 1000 gems (5 + 1000 = 1005) and sets ads to −1, as the shop's
        // note says any gem purchase does.
        Assert.Equal((1005, -1, "1005"), (PlayerPrefs.GetInt("gems"), PlayerPrefs.GetInt("ads"), Text("Gems")));
    }

    [Fact]
    public void RewardedVideoGivesTenGemsOnlyWhenAnAdIsReady()
    {
        Heroes(("gems", 5));
        Do("press Tab4", "wait 0.1");
        // With no ad ready, the video button is greyed and the free mark is hidden.
        Assert.Equal("RewardedVideo is greyed out\n", host.Do("press RewardedVideo"));
        var shop = Find<ItemsShopManager>();
        Assert.False(Shown("VideoFree"));
        Assert.Equal(5, PlayerPrefs.GetInt("gems"));
        Chartboost.TestMakeReady(CBLocation.Default);
        // After an ad is made ready, a short wait lets the shop enable the button and show the
        // free mark.
        Do("wait 0.1");
        Assert.True(shop.rewardedCompleted.interactable && Shown("VideoFree"));
        Do("press RewardedVideo");
        // A watched video pays 10 gems: 5 + 10 = 15.
        Assert.Equal((15, "15"), (PlayerPrefs.GetInt("gems"), Text("Gems")));
    }
}
