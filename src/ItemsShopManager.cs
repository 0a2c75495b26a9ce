/*
 * Runs the game's shop and inventory screen: per-class equipment, usable and passive items, and a
 * crystal shop that trades gems, gold and real-money gem packs. All player state lives in
 * PlayerPrefs: "gems", "money", and one integer per item name whose value tells whether the item
 * is unknown, found, owned or equipped, and how much durability it has. ItemsDataBase holds the
 * item catalogues and the carried inventory list. Awake loads that state; UI buttons then call
 * tab, slot and row handlers, which store the chosen index and open a confirmation that
 * WarningComplete carries out. UpdateShopDisplay, ShowEquipmentShop, UpdateEquipmentSlots and
 * DrawSlots rebuild the visible rows and slots after each change.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;

using SmartLocalization;

public class ItemsShopManager : MonoBehaviour 
{
	/// <summary>
	/// Order matters: tab buttons pass an int that is cast to this enum, and the tabs image array
	/// is indexed by the same value.
	/// </summary>
	private enum shopTabs {Equipment, Usables, Passives, Pets, Crystals};						//Vkladki skladov
	/// <summary>
	/// The int given to ShowEquipmentShop is compared against these values, so the category buttons
	/// must pass 0 to 3 in this order.
	/// </summary>
	private enum equipmentTypes {Head, Body, Weapon, SecondWeapon};								//Tipi ekipirovki
	/// <summary>
	/// Current tab; WarningComplete also reads it to decide which kind of purchase to apply.
	/// </summary>
	private shopTabs tab;
	/// <summary>
	/// Category whose rows were last built by ShowEquipmentShop; BuyEquipmentButton and
	/// WarningComplete read it to pick the array the stored index points into.
	/// </summary>
	private equipmentTypes equipmentTab;
	private List<Item> usablesItemsList = new List<Item> ();									//Spisok itemov
	private List<Item> passivesItemsList = new List<Item> ();

	/// <summary>
	/// Event identifiers handed to AdManager.PlayGamesSendEvent, together with the number of gems
	/// or gold involved.
	/// </summary>
	private const string EventGemsSpent = "YOUR_GEMS_SPENT_EVENT_ID";
	private const string EventGoldBought = "YOUR_GOLD_BOUGHT_EVENT_ID";
	private const string EventGemsExchanged = "YOUR_GEMS_EXCHANGED_EVENT_ID";
	private const string EventGoldSpent = "YOUR_GOLD_SPENT_EVENT_ID";
	private const string EventGemsPurchased = "YOUR_GEMS_PURCHASED_EVENT_ID";

	[Header ("UIs")]
	public Text Title;																 			//Zagolovok
	public Text BuyGemsAdsWarn;
	public Text NewUsables;

	[Header ("Equipment")]
	public GameObject EquipmentShopScreen;
	/// <summary>
	/// Equipment slot buttons; UpdateEquipmentSlots expects child 0 to hold the icon Image and
	/// child 2 to be the "new" badge.
	/// </summary>
	public GameObject HeadButton, BodyButton, WeaponButton, SecondWeaponButton;
	public GameObject HeadDefaultIcon, BodyDefaultIcon, WeaponDefaultIcon, SecondDefaultIcon;
	/// <summary>
	/// Currently equipped items, one field per slot and, for weapons and shields, one per class;
	/// null means the slot is empty.
	/// </summary>
	ItemHead   Head;																			//Ekipirovka
	ItemBody   Body;
	/// <summary>
	/// Only the weapon field matching ChoseCharsManager.classIndex (0 to 4) is used at any moment.
	/// </summary>
	ItemWeapon Weapon_WARRIOR, Weapon_ARCHER, Weapon_WIZARD, Weapon_HUNTER, Weapon_BERSERKER;
	/// <summary>
	/// Four shield fields; class 4 has no shield slot, and its button is disabled in
	/// UpdateEquipmentSlots.
	/// </summary>
	ItemShield SecondWeapon_WARRIOR, SecondWeapon_ARCHER, SecondWeapon_WIZARD, SecondWeapon_HUNTER;

	[Header ("Objects")]
	public GameObject InventorySlotsScreen;												
	public GameObject Shop;
	public GameObject BuyWarning;																//Okno podtverjdenia pokupki
	public GameObject BuyGoldWarning, BuyGoldByGemsWarning;
	public GameObject CrystalShop;
	/// <summary>
	/// Generated shop rows are parented under ScrollContentTransform; CrystalsContentTransform
	/// holds fixed rows that are only resized.
	/// </summary>
	public RectTransform ScrollContentTransform, CrystalsContentTransform;						//Peretaskivanie skrolla
	/// <summary>
	/// Inventory slot buttons; DrawSlots indexes 0 to 7, so at least eight are needed, each with
	/// its icon Image as child 0.
	/// </summary>
	public Button[] slots;			
	/// <summary>
	/// Tab highlight images, in shopTabs order.
	/// </summary>
	public Image[] tabs;

	/// <summary>
	/// rewardedCompleted starts a rewarded ad, goldButton buys gold with gems, and goldToGemsButton
	/// exchanges gold for gems.
	/// </summary>
	public Button 	 rewardedCompleted, goldButton, goldToGemsButton;
	public GameObject DiscountText, FreeText, DisabledText, FreeGemsText, DisabledGemsText;
	/// <summary>
	/// Found in Awake; its items list is the carried inventory and is rebuilt from PlayerPrefs on
	/// every Awake.
	/// </summary>
	private ItemsDataBase ItemsDB;

	[Header("Audio")]
	public AudioClip SfxOpenShop;
	public AudioClip SfxCloseShop;
	public AudioClip SfxGoldShop;
	public AudioClip SfxBuyItem;
	/// <summary>
	/// May be null; every sound call is guarded by a check on it.
	/// </summary>
	private SFXController SFX;

	[Header ("Prefabs")]
	public GameObject BuyButtonGO;

	/// <summary>
	/// Index chosen by SlotBut, BuyItemButton or BuyEquipmentButton, kept until WarningComplete
	/// applies the confirmed action.
	/// </summary>
	private int index;
	/// <summary>
	/// Counts rewarded ads started; the reward button stays enabled while it is 4 or less. It is
	/// not saved, so it starts at 0 for each new instance.
	/// </summary>
	private int rewardViewedCounter = 0;

	/// <summary>
	/// Vertical scroll offset restored by UpdateShopDisplay; ShowShop resets it to 0 and
	/// WarningComplete saves it.
	/// </summary>
	private float containerY;																	//Skroll vertikalnyi


	private void Awake()
	{
		// Starts on the Equipment tab, so the first UpdateShopDisplay shows the equipment slot
		// screen.
		tab = shopTabs.Equipment;

		// Paired with the unsubscription in OnDestroy, so a destroyed shop stops receiving gem
		// pack purchases.
		PurchaseManager.OnPurchaseConsumable += IAP_BuyGems;

		ItemsDB = FindObjectOfType<ItemsDataBase>();
		// The inventory list is replaced before LoadBuyed, so copies are not added twice when this
		// component wakes again.
		ItemsDB.items = new List<Item>();
		
		// DefaultItems must run before LoadBuyed, so that starting items already count as known
		// when LoadBuyed reads their values.
		DefaultItems();
		LoadBuyed();
			
		BuyWarning.SetActive(false);
		BuyGoldWarning.SetActive(false);
		DiscountText.SetActive(false);
		// SFX is still unassigned at this point, so ShowShop(false) plays no close sound during
		// startup.
		DrawSlots();
		ShowShop(false);
		UpdateTabsImages();
		UpdateShopDisplay();

		SFX = FindObjectOfType<SFXController>();
		DiscountText.SetActive(false);

		// Ad widgets are configured only when an AdManager exists; "loadAds" defaults to 1,
		// meaning ads are allowed.
		if(AdManager.Instance != null)
		{
			if(PlayerPrefs.GetInt("loadAds", 1) == 1)
			{
				// The "free" label needs ads allowed, a ready rewarded ad and fewer than five
				// counted views.
				FreeText.gameObject.SetActive(rewardViewedCounter <= 4 && AdManager.Instance.RewardedReady);
				FreeGemsText.SetActive(true);
				DisabledGemsText.SetActive(false);
				DisabledText.SetActive(false);
			}
			else
			{
				FreeText.gameObject.SetActive(false);
				FreeGemsText.SetActive(false);
				DisabledGemsText.SetActive(true);
				DisabledText.SetActive(true);
			}
		}

		// The gold-to-gems exchange is offered only when "Ultimate" is stored as 1.
		goldToGemsButton.gameObject.SetActive(PlayerPrefs.GetInt("Ultimate") == 1);
		BuyGemsAdsWarn.transform.parent.gameObject.SetActive(false);
		// Badge for new usables; UpdateShopDisplay clears the flag when the Usables tab is opened.
		NewUsables.gameObject.SetActive(PlayerPrefs.GetInt("NewUsable") == 1);
	}
	/// <summary>
	/// Runs every physics step and reapplies the ad-related visibility, so the rewarded button
	/// follows AdManager readiness and the view counter; it does nothing while AdManager.Instance
	/// is null.
	/// </summary>
	private void FixedUpdate()
	{
		if(AdManager.Instance != null)
		{
			if(PlayerPrefs.GetInt("loadAds", 1) == 1)
			{
				FreeText.gameObject.SetActive(rewardViewedCounter <= 4 && AdManager.Instance.RewardedReady);
				FreeGemsText.SetActive(true);
				DisabledGemsText.SetActive(false);
				DisabledText.SetActive(false);

				DiscountText.SetActive(false);
				// Same limit as the label: enabled only for counter values 0 to 4 with an ad
				// ready.
				rewardedCompleted.interactable = rewardViewedCounter <= 4 && AdManager.Instance.RewardedReady;
			}
			else
			{
				FreeText.gameObject.SetActive(false);
				FreeGemsText.SetActive(false);
				DisabledGemsText.SetActive(true);
				DisabledText.SetActive(true);
				rewardedCompleted.interactable = false;
			}
		}
	}


	//Dobavit itemy po umolchaniu
	void DefaultItems()
	{
		// Marks each default item as known by setting its value to 1. This happens only when the
		// stored value is 0 or absent (GetInt returns 0), so existing counts or equipment states
		// are left alone.
		foreach(Item item in ItemsDB.defaultItems)
		{
			if(PlayerPrefs.GetInt(item.Name) == 0)
			{
				PlayerPrefs.SetInt(item.Name, 1);
			}
		}
	}

	/// <summary>
	/// Hides the shop list and refreshes the equipment slots only when the Equipment tab is active.
	/// </summary>
	public void UpdateSlotsScreen()
	{
		ShowShop(false);

		if(tab == shopTabs.Equipment)
		{
			UpdateEquipmentSlots();
		}
	}


	//Zagruzka franimixsa
	void LoadBuyed()
	{
		// Rebuilds the carried inventory and the owned and equipped equipment from the per-item
		// PlayerPrefs values.
		foreach(Item usable in ItemsDB.usableItems)
		{
			// For usables and passives, each value above 1 is one carried copy. A stored 3 loops
			// for i = 3 and 2 and adds two copies; 0 or 1 adds none.
			for(int i = PlayerPrefs.GetInt(usable.Name); i > 1; i --)
			{
				ItemsDB.items.Add(usable);
			}
		}
		foreach(Item passive in ItemsDB.passiveItems)
		{
			for(int i = PlayerPrefs.GetInt(passive.Name); i > 1; i --)
			{
				ItemsDB.items.Add(passive);
			}
		}
		// Equipment values: 0 is not found, 1 to 100 is found but not bought, a negative value is
		// owned with that durability (-25 is 25 left), and above 100 is equipped with value minus
		// 100 durability (130 is 30 left).
		foreach(ItemHead head in ItemsDB.equipmentHead)
		{
			int a = PlayerPrefs.GetInt(head.Name);
			// Any nonzero value puts the item into the found list, and ShowEquipmentShop uses that
			// list to unlock its row.
			if(a != 0)
			{
				ItemsDB.itemsHead.Add(head);
			}
			// The last equipped item in catalogue order becomes the slot's current item.
			if(a > 100)
			{
				Head = head;
			}
			else if(a == 100)
			{
				// A stored 100 is equipped with zero durability left (100 - 100); it is reset to
				// 1, so the item is back to found and shows a buy price.
				PlayerPrefs.SetInt(head.Name, 1);
			}
		}
		foreach(ItemBody body in ItemsDB.equipmentBody)
		{
			int a = PlayerPrefs.GetInt(body.Name);
			if(a != 0)
			{
				ItemsDB.itemsBody.Add(body);
			}
			if(a > 100)
			{
				Body = body;
			}
			else if(a == 100)
			{
				PlayerPrefs.SetInt(body.Name, 1);
			}
		}
		// The same value rules as heads and bodies, applied to each class's weapon catalogue and
		// owned list.
		foreach(ItemWeapon weapon in ItemsDB.equipmentWeapon_WARRIOR)
		{
			int a = PlayerPrefs.GetInt(weapon.Name);
			if(a != 0)
			{
				ItemsDB.itemsWeapon_WARRIOR.Add(weapon);
			}
			if(a > 100)
			{
				Weapon_WARRIOR = weapon;
			}
			else if(a == 100)
			{
				PlayerPrefs.SetInt(weapon.Name, 1);
			}
		}
		foreach(ItemWeapon weapon in ItemsDB.equipmentWeapon_ARCHER)
		{
			int a = PlayerPrefs.GetInt(weapon.Name);
			if(a != 0)
			{
				ItemsDB.itemsWeapon_ARCHER.Add(weapon);
			}
			if(a > 100)
			{
				Weapon_ARCHER = weapon;
			}
			else if(a == 100)
			{
				PlayerPrefs.SetInt(weapon.Name, 1);
			}
		}
		foreach(ItemWeapon weapon in ItemsDB.equipmentWeapon_WIZARD)
		{
			int a = PlayerPrefs.GetInt(weapon.Name);
			if(a != 0)
			{
				ItemsDB.itemsWeapon_WIZARD.Add(weapon);
			}
			if(a > 100)
			{
				Weapon_WIZARD = weapon;
			}
			else if(a == 100)
			{
				PlayerPrefs.SetInt(weapon.Name, 1);
			}
		}
		foreach(ItemWeapon weapon in ItemsDB.equipmentWeapon_HUNTER)
		{
			int a = PlayerPrefs.GetInt(weapon.Name);
			if(a != 0)
			{
				ItemsDB.itemsWeapon_HUNTER.Add(weapon);
			}
			if(a > 100)
			{
				Weapon_HUNTER = weapon;
			}
			else if(a == 100)
			{
				PlayerPrefs.SetInt(weapon.Name, 1);
			}
		}
		foreach(ItemWeapon weapon in ItemsDB.equipmentWeapon_BERSERKER)
		{
			int a = PlayerPrefs.GetInt(weapon.Name);
			if(a != 0)
			{
				ItemsDB.itemsWeapon_BERSERKER.Add(weapon);
			}
			if(a > 100)
			{
				Weapon_BERSERKER = weapon;
			}
			else if(a == 100)
			{
				PlayerPrefs.SetInt(weapon.Name, 1);
			}
		}

		// The same value rules for shields; BERSERKER has no shield catalogue here.
		foreach(ItemShield weapon in ItemsDB.equipmentSecondWeapon_WARRIOR)
		{
			int a = PlayerPrefs.GetInt(weapon.Name);
			if(a != 0)
			{
				ItemsDB.itemsSecondWeapon_WARRIOR.Add(weapon);
			}
			if(a > 100)
			{
				SecondWeapon_WARRIOR = weapon;
			}
			else if(a == 100)
			{
				PlayerPrefs.SetInt(weapon.Name, 1);
			}
		}
		foreach(ItemShield weapon in ItemsDB.equipmentSecondWeapon_ARCHER)
		{
			int a = PlayerPrefs.GetInt(weapon.Name);
			if(a != 0)
			{
				ItemsDB.itemsSecondWeapon_ARCHER.Add(weapon);
			}
			if(a > 100)
			{
				SecondWeapon_ARCHER = weapon;
			}
			else if(a == 100)
			{
				PlayerPrefs.SetInt(weapon.Name, 1);
			}
		}
		foreach(ItemShield weapon in ItemsDB.equipmentSecondWeapon_WIZARD)
		{
			int a = PlayerPrefs.GetInt(weapon.Name);
			if(a != 0)
			{
				ItemsDB.itemsSecondWeapon_WIZARD.Add(weapon);
			}
			if(a > 100)
			{
				SecondWeapon_WIZARD = weapon;
			}
			else if(a == 100)
			{
				PlayerPrefs.SetInt(weapon.Name, 1);
			}
		}
		foreach(ItemShield weapon in ItemsDB.equipmentSecondWeapon_HUNTER)
		{
			int a = PlayerPrefs.GetInt(weapon.Name);
			if(a != 0)
			{
				ItemsDB.itemsSecondWeapon_HUNTER.Add(weapon);
			}
			if(a > 100)
			{
				SecondWeapon_HUNTER = weapon;
			}
			else if(a == 100)
			{
				PlayerPrefs.SetInt(weapon.Name, 1);
			}
		}
	}


	//Udalenie franimixsa
	public void SlotBut(int index)
	{
		// Slots at or past the inventory count are empty; clicking one opens the shop instead of
		// selling.
		if(index >= ItemsDB.items.Count)
		{
			ShowShop(true);
		}
		else
		{
			// Stored for WarningComplete, which takes the sell-back branch because the shop is
			// closed at that point.
			this.index = index;
			// Sell-back pays a tenth of PriceNormal with integer division; a price of 255 offers
			// 25 gems.
			ShowWarning(LanguageManager.Instance.GetTextValue("ui_buyBack") + " " + ItemsDB.items[index].PriceNormal/ 10 + " " + LanguageManager.Instance.GetTextValue("ui_gems") + "?");
		}
	}

	//Otkrit/chakrit shop
	public void ShowShop(bool show)
	{
		// containerY is reset, so opening or closing the shop starts the list scrolled to the top.
		Shop.SetActive(show);
		containerY = 0;

		// Opening plays a sound, rebuilds the rows for the current tab, and shows the info panel
		// only if the shop really became active.
		if(show)
		{
			if(SFX)
			{
				SFX.PlaySFX(SfxOpenShop, SFX.transform.position);
			}
			UpdateShopDisplay();
			BuyGemsAdsWarn.transform.parent.gameObject.SetActive(Shop.activeInHierarchy);
		}
		else if(CrystalShop)
		{
			// Closing runs only when CrystalShop is assigned: it plays the close sound, hides the
			// crystal shop and info panel, and refreshes the ad warning text.
			if(SFX)
			{
				SFX.PlaySFX(SfxCloseShop, SFX.transform.position);
			}
			CrystalShop.SetActive(show);
			BuyGemsAdsWarn.transform.parent.gameObject.SetActive(show);
			// The warning text is blank once "ads" is -1 (set by any gem pack purchase) or
			// "Ultimate" is 1.
			BuyGemsAdsWarn.text = PlayerPrefs.GetInt("ads") == -1 || PlayerPrefs.GetInt("Ultimate") == 1 ? string.Empty : LanguageManager.Instance.GetTextValue("ui_adsWand");
		}

		// The slots and equipment buttons are redrawn in both cases, so they reflect the last
		// purchase or sale.
		DrawSlots();
		UpdateEquipmentSlots();
	}

	//Vkladki v shope
	public void TabButton(int index)
	{
		// Tabs are locked while a buy confirmation is open, so the stored index and tab cannot
		// change underneath the dialog.
		if(BuyWarning.activeInHierarchy || BuyGoldWarning.activeInHierarchy)
		{
			return;
		}
		bool t = false;
		// Because && binds tighter than ||, t is true for the same tab again, or when moving among
		// Usables, Passives and Crystals. For example Usables to Passives opens the shop list,
		// while Equipment to Usables only refreshes the display.
		if(tab == (shopTabs)index ||
			(tab == shopTabs.Usables || tab == shopTabs.Passives || tab == shopTabs.Crystals) &&
			(index == (int)shopTabs.Usables || index == (int)shopTabs.Passives || index == (int)shopTabs.Crystals))
		{
			t = true;
		}

		// The tab is changed before the refresh, so the images and rows reflect the new tab.
		tab = (shopTabs)index;
			
		UpdateTabsImages();

		// ShowShop(true) also calls UpdateShopDisplay, so both branches rebuild the rows for the
		// new tab.
		if(t)
		{
			ShowShop(t);
		}
		else
		{
			UpdateShopDisplay();
		}
	}
		
	//Deactiv vkladki, aktiv
	void UpdateTabsImages()
	{
		// The selected tab turns grey and every other tab is dark.
		for(int i = 0; i < tabs.Length; i ++)
		{
			if(i == (int)tab)
			{
				tabs[i].color = Color.grey;
			}
			else
			{
				tabs[i].color = new Color(0.15f, 0.15f, 0.15f, 1);
			}
		}
	}

	//Otkrit shop ekirovki
	public void ShowEquipmentShop(int index)
	{
		// Builds one row per catalogue item of the chosen category: the category buttons pass
		// their equipmentTypes value to select it.
		if(SFX)
		{
			SFX.PlaySFX(SfxOpenShop, SFX.transform.position);
		}
		Shop.SetActive(true);

		GameObject clone;
		BuyButton cloneBut;
		bool a;

		// Old rows are destroyed only while the list is active; new rows carry their own "~n"
		// suffix, so index lookup does not depend on sibling order.
		if(ScrollContentTransform.gameObject.activeInHierarchy && ScrollContentTransform.childCount > 0)		
		{
			for(int i = ScrollContentTransform.childCount - 1; i >= 0; i --)
			{
				Destroy(ScrollContentTransform.GetChild(i).gameObject);
			}
		}
			
		// num becomes both each row's name suffix (its catalogue index) and the row count used for
		// the list height.
		int num = 0;
		int gems = PlayerPrefs.GetInt("gems");
		// The class decides which weapon and shield arrays are listed and which "new" flag is
		// cleared.
		int type = FindObjectOfType<ChoseCharsManager>().classIndex;
		Title.text = LanguageManager.Instance.GetTextValue("ui_shopEquipment");
		BuyGemsAdsWarn.transform.parent.gameObject.SetActive(Shop.activeInHierarchy);

		if(index == (int)equipmentTypes.Head)
		{
			equipmentTab = equipmentTypes.Head;
			// Opening a category clears its "new" flag, and UpdateEquipmentSlots then hides the
			// slot badge.
			PlayerPrefs.SetInt("NewHead", 0);
			foreach(ItemHead item in ItemsDB.equipmentHead)
			{
				cloneBut = Instantiate(BuyButtonGO, ScrollContentTransform).GetComponent<BuyButton>();
				// Only items in the found list show their name and stats; the rest are shown as
				// locked, disabled rows.
				if(ItemsDB.itemsHead.Contains(item))
				{
					cloneBut.Title.text = LanguageManager.Instance.GetTextValue("item_" + item.Name);
					cloneBut.Description.text = LanguageManager.Instance.GetTextValue("itemStats_armorDefence") + ": +" + item.Armor;
					cloneBut.Description.text += "\n";
					cloneBut.Description.text += LanguageManager.Instance.GetTextValue("itemStats_helmetView") + ": " +  item.FOW_main/ 4 * 100 + "%";
					// Buying needs gems to cover a tenth of PriceNormal, so a price of 800 needs
					// 80 gems. Owned or equipped rows are then forced enabled, so a click toggles
					// whether they are worn.
					a = gems >= item.PriceNormal / 10;
					if(PlayerPrefs.GetInt(item.Name) == 0)
					{
						a = false;
					}
					else if(PlayerPrefs.GetInt(item.Name) > 100)
					{
						// An equipped item shows value minus 100 as durability: 130 with
						// maxDurability 40 reads (30/40), and no price is shown.
						cloneBut.Title.text += "<color=GREY> (" + (PlayerPrefs.GetInt(item.Name) - 100) +  "/" + item.maxDurability + ")</color>";
						cloneBut.GemsIcon.color = Color.clear;
						cloneBut.Price.text = string.Empty;
						cloneBut.EquipState.text = LanguageManager.Instance.GetTextValue("shop_itemEquiped");
						a = true;
					}
					else if(PlayerPrefs.GetInt(item.Name) < 0)
					{
						// An owned, unequipped item shows the absolute value: -25 with
						// maxDurability 40 reads (25/40).
						cloneBut.Title.text += "<color=GREY> (" + Mathf.Abs(PlayerPrefs.GetInt(item.Name)) + "/" + item.maxDurability + ")</color>";
						cloneBut.GemsIcon.color = Color.clear;
						cloneBut.Price.text = string.Empty;
						cloneBut.EquipState.text = LanguageManager.Instance.GetTextValue("shop_itemBuyed");
						a = true;
					}
					else
					{
						// A found but unbought item shows full durability and its price in gems.
						cloneBut.Title.text += "<color=GREY> (" + item.maxDurability + "/" + item.maxDurability + ")</color>";
						cloneBut.Price.text = (item.PriceNormal / 10).ToString();
					}
					cloneBut.GetComponent<Button>().interactable = a;
					cloneBut.Icon.sprite = item.Icon;
					// Every unlocked row calls BuyEquipmentButton, which works out the row from
					// the clicked object's name.
					cloneBut.GetComponent<Button>().onClick.AddListener(() => {BuyEquipmentButton();});
				}
				else
				{
					// Locked rows take the default head icon's color in every category.
					cloneBut.Title.text = LanguageManager.Instance.GetTextValue("shop_itemClosed");						
					cloneBut.Description.text = "???";
					cloneBut.GemsIcon.color = Color.clear;
					cloneBut.Icon.sprite = item.Icon;
					cloneBut.Icon.color = HeadDefaultIcon.GetComponent<Image>().color;
					cloneBut.EquipState.text = LanguageManager.Instance.GetTextValue("shop_itemNotFounded"); 
					cloneBut.EquipState.color = Color.grey;
					cloneBut.Price.text = string.Empty;
					cloneBut.GetComponent<Button>().interactable = false;
				}
				clone = cloneBut.gameObject;
				// The "~n" suffix is parsed back by BuyEquipmentButton as the index into this
				// category's array.
				clone.name = clone.name + "~" + num;
				num ++;
			}
			// Info panel text: how many items of the category are found out of how many exist.
			BuyGemsAdsWarn.text = LanguageManager.Instance.GetTextValue("ui_itemFoundedAll") + ": " + ItemsDB.itemsHead.Count + " " + LanguageManager.Instance.GetTextValue("_outOf_CAPS") + " " + ItemsDB.equipmentHead.Length;
		}
		if(index == (int)equipmentTypes.Body)
		{
			equipmentTab = equipmentTypes.Body;
			PlayerPrefs.SetInt("NewBody", 0);
			foreach(ItemBody item in ItemsDB.equipmentBody)
			{
				cloneBut = Instantiate(BuyButtonGO, ScrollContentTransform).GetComponent<BuyButton>();
				if(ItemsDB.itemsBody.Contains(item))
				{	
					cloneBut.Title.text = LanguageManager.Instance.GetTextValue("item_" + item.Name);
					cloneBut.Description.text = LanguageManager.Instance.GetTextValue("itemStats_armorDefence") + ": +" + item.Armor;
					cloneBut.Description.text += "\n";
					// Body rows show a speed line in place of the helmet's view line.
					cloneBut.Description.text += LanguageManager.Instance.GetTextValue("itemStats_weaponSpeed") + ": " + item.Speed + "%";
					a = gems >= item.PriceNormal / 10;
					if(PlayerPrefs.GetInt(item.Name) == 0)
					{
						a = false;
					}
					else if(PlayerPrefs.GetInt(item.Name) > 100)
					{
						cloneBut.Title.text += "<color=GREY> (" + (PlayerPrefs.GetInt(item.Name) - 100) +  "/" + item.maxDurability + ")</color>";
						cloneBut.GemsIcon.color = Color.clear;
						cloneBut.Price.text = string.Empty;
						cloneBut.EquipState.text = LanguageManager.Instance.GetTextValue("shop_itemEquiped");
						a = true;
					}
					else if(PlayerPrefs.GetInt(item.Name) < 0)
					{
						cloneBut.Title.text += "<color=GREY> (" + Mathf.Abs(PlayerPrefs.GetInt(item.Name)) + "/" + item.maxDurability + ")</color>";
						cloneBut.GemsIcon.color = Color.clear;
						cloneBut.Price.text = string.Empty;
						cloneBut.EquipState.text = LanguageManager.Instance.GetTextValue("shop_itemBuyed");
						a = true;
					}
					else
					{
						cloneBut.Title.text += "<color=GREY> (" + item.maxDurability + "/" + item.maxDurability + ")</color>";
						cloneBut.Price.text = (item.PriceNormal / 10).ToString();
					}
					cloneBut.GetComponent<Button>().interactable = a;
					cloneBut.Icon.sprite = item.Icon;
					cloneBut.GetComponent<Button>().onClick.AddListener(() => {BuyEquipmentButton();});
				}
				else
				{
					cloneBut.Title.text = LanguageManager.Instance.GetTextValue("shop_itemClosed");						
					cloneBut.Description.text = "???";
					cloneBut.GemsIcon.color = Color.clear;
					cloneBut.Icon.sprite = item.Icon;
					cloneBut.Icon.color = HeadDefaultIcon.GetComponent<Image>().color;
					cloneBut.EquipState.text = LanguageManager.Instance.GetTextValue("shop_itemNotFounded"); 
					cloneBut.EquipState.color = Color.grey;
					cloneBut.Price.text = string.Empty;
					cloneBut.GetComponent<Button>().interactable = false;
				}
				clone = cloneBut.gameObject;
				clone.name = clone.name + "~" + num;
				num ++;
			}
			BuyGemsAdsWarn.text = LanguageManager.Instance.GetTextValue("ui_itemFoundedAll") + ": " + ItemsDB.itemsBody.Count + " " + LanguageManager.Instance.GetTextValue("_outOf_CAPS") + " " + ItemsDB.equipmentBody.Length;
		}
		if(index == (int)equipmentTypes.Weapon)
		{
			equipmentTab = equipmentTypes.Weapon;
			PlayerPrefs.SetInt("NewWeapon" + type, 0);
			// classIndex 0 to 3 select their own list; any other value falls through to the
			// BERSERKER list.
			var weaponsList = (type == 0 ? ItemsDB.equipmentWeapon_WARRIOR : type == 1 ? ItemsDB.equipmentWeapon_ARCHER : type == 2 ? ItemsDB.equipmentWeapon_WIZARD : type == 3 ? ItemsDB.equipmentWeapon_HUNTER : ItemsDB.equipmentWeapon_BERSERKER);
			foreach(ItemWeapon item in weaponsList)
			{
				cloneBut = Instantiate(BuyButtonGO, ScrollContentTransform).GetComponent<BuyButton>();
				// The row unlocks only if the item is in the found list of the same class that
				// chose the catalogue.
				if((type == 0 && ItemsDB.itemsWeapon_WARRIOR.Contains(item)) || (type == 1 && ItemsDB.itemsWeapon_ARCHER.Contains(item)) || (type == 2 && ItemsDB.itemsWeapon_WIZARD.Contains(item)) || (type == 3 && ItemsDB.itemsWeapon_HUNTER.Contains(item)) || (type == 4 && ItemsDB.itemsWeapon_BERSERKER.Contains(item)))
				{						
					cloneBut.Title.text = LanguageManager.Instance.GetTextValue("item_" + item.Name);
					cloneBut.Description.text = LanguageManager.Instance.GetTextValue("itemStats_weaponDamage") + ": +" + item.Damage;
					cloneBut.Description.text += ",  ";
					// SpeedAttack is shown scaled by 50: 0.2 reads "+10%", and negative values
					// keep their minus sign with no plus.
					cloneBut.Description.text += LanguageManager.Instance.GetTextValue("itemStats_weaponSpeed") + ": " + (item.SpeedAttack > 0 ? "+" : string.Empty) + (item.SpeedAttack * 50f) + "%";
					cloneBut.Description.text += "\n";
					cloneBut.Description.text += LanguageManager.Instance.GetTextValue("itemStats_critical") + ": " + item.CriticalChance + "%";
					a = gems >= item.PriceNormal / 10;
					if(PlayerPrefs.GetInt(item.Name) == 0)
					{
						a = false;
					}
					else if(PlayerPrefs.GetInt(item.Name) > 100)
					{
						cloneBut.Title.text += "<color=GREY> (" + (PlayerPrefs.GetInt(item.Name) - 100) +  "/" + item.maxDurability + ")</color>";
						cloneBut.GemsIcon.color = Color.clear;
						cloneBut.Price.text = string.Empty;
						cloneBut.EquipState.text = LanguageManager.Instance.GetTextValue("shop_itemEquiped");
						a = true;
					}
					else if(PlayerPrefs.GetInt(item.Name) < 0)
					{
						cloneBut.Title.text += "<color=GREY> (" + Mathf.Abs(PlayerPrefs.GetInt(item.Name)) + "/" + item.maxDurability + ")</color>";
						cloneBut.GemsIcon.color = Color.clear;
						cloneBut.Price.text = string.Empty;
						cloneBut.EquipState.text = LanguageManager.Instance.GetTextValue("shop_itemBuyed");
						a = true;
					}
					else
					{
						cloneBut.Title.text += "<color=GREY> (" + item.maxDurability + "/" + item.maxDurability + ")</color>";
						cloneBut.Price.text = (item.PriceNormal / 10).ToString();
					}
					cloneBut.GetComponent<Button>().interactable = a;
					cloneBut.Icon.sprite = item.Icon;
					cloneBut.GetComponent<Button>().onClick.AddListener(() => {BuyEquipmentButton();});
				}
				else
				{
					cloneBut.Title.text = LanguageManager.Instance.GetTextValue("shop_itemClosed");						
					cloneBut.Description.text = "???";
					cloneBut.GemsIcon.color = Color.clear;
					cloneBut.Icon.sprite = item.Icon;
					cloneBut.Icon.color = HeadDefaultIcon.GetComponent<Image>().color;
					cloneBut.EquipState.text = LanguageManager.Instance.GetTextValue("shop_itemNotFounded");
					cloneBut.EquipState.color = Color.grey;
					cloneBut.Price.text = string.Empty;
					cloneBut.GetComponent<Button>().interactable = false;
				}
				clone = cloneBut.gameObject;
				clone.name = clone.name + "~" + num;
				num ++;
			}
			BuyGemsAdsWarn.text = LanguageManager.Instance.GetTextValue("ui_itemFoundedAll") + ": " + (type == 0 ? ItemsDB.itemsWeapon_WARRIOR.Count : type == 1 ? ItemsDB.itemsWeapon_ARCHER.Count : type == 2 ? ItemsDB.itemsWeapon_WIZARD.Count : type == 3 ? ItemsDB.itemsWeapon_HUNTER.Count : ItemsDB.itemsWeapon_BERSERKER.Count) + " " + LanguageManager.Instance.GetTextValue("_outOf_CAPS") + " " + (type == 0 ? ItemsDB.equipmentWeapon_WARRIOR.Length : type == 1 ? ItemsDB.equipmentWeapon_ARCHER.Length : type == 2 ? ItemsDB.equipmentWeapon_WIZARD.Length : type == 3 ? ItemsDB.equipmentWeapon_HUNTER.Length : ItemsDB.equipmentWeapon_BERSERKER.Length);
		}
		if(index == (int)equipmentTypes.SecondWeapon)
		{
			equipmentTab = equipmentTypes.SecondWeapon;
			PlayerPrefs.SetInt("NewShield" + type, 0);
			// Class 3 and any other value use the HUNTER list; class 4 cannot open this category
			// because its button is disabled.
			var shieldsList = (type == 0 ? ItemsDB.equipmentSecondWeapon_WARRIOR : type == 1 ? ItemsDB.equipmentSecondWeapon_ARCHER : type == 2 ? ItemsDB.equipmentSecondWeapon_WIZARD : ItemsDB.equipmentSecondWeapon_HUNTER);
			foreach(ItemShield item in shieldsList)
			{
				cloneBut = Instantiate(BuyButtonGO, ScrollContentTransform).GetComponent<BuyButton>();
				if((type == 0 && ItemsDB.itemsSecondWeapon_WARRIOR.Contains(item))|| (type == 1 && ItemsDB.itemsSecondWeapon_ARCHER.Contains(item)) || (type == 2 && ItemsDB.itemsSecondWeapon_WIZARD.Contains(item)) || (type == 3 && ItemsDB.itemsSecondWeapon_HUNTER.Contains(item)))
				{						
					cloneBut.Title.text = LanguageManager.Instance.GetTextValue("item_" + item.Name);
					// The same Armor and DamageDefence fields appear under labels that depend on
					// the class. Any other class keeps the prefab's description text.
					switch (FindObjectOfType<ChoseCharsManager>().classIndex)
					{
					case 0:
						cloneBut.Description.text = LanguageManager.Instance.GetTextValue("itemStats_armorDefence") + ": +" + item.Armor;
						cloneBut.Description.text += "\n";
						// DamageDefence is shown as a percentage: 0.15 reads +15%.
						cloneBut.Description.text += LanguageManager.Instance.GetTextValue("itemStats_shieldDamageDefence") + ": +" + ((item.DamageDefence * 100)).ToString() + "%";
						break;
					case 1:
					case 3:
						// Archer and hunter both show Armor labelled as damage.
						cloneBut.Description.text = LanguageManager.Instance.GetTextValue("itemStats_weaponDamage") + ": +" + item.Armor;
						break;
					case 2:
						cloneBut.Description.text = LanguageManager.Instance.GetTextValue("itemStats_maxMana") + ": +" + item.Armor;
						cloneBut.Description.text += "\n";
						// For the wizard, DamageDefence is shown as a mana reduction: 0.2 reads
						// -20%.
						cloneBut.Description.text += LanguageManager.Instance.GetTextValue("itemStats_manaMod") + ": -" + ((item.DamageDefence * 100)).ToString() + "%";
						break;
					}
					a = gems >= item.PriceNormal / 10;
					if(PlayerPrefs.GetInt(item.Name) == 0)
					{
						a = false;
					}
					else if(PlayerPrefs.GetInt(item.Name) > 100)
					{
						cloneBut.Title.text += "<color=GREY> (" + (PlayerPrefs.GetInt(item.Name) - 100) +  "/" + item.maxDurability + ")</color>";
						cloneBut.GemsIcon.color = Color.clear;
						cloneBut.Price.text = string.Empty;
						cloneBut.EquipState.text = LanguageManager.Instance.GetTextValue("shop_itemEquiped");
						a = true;
					}
					else if(PlayerPrefs.GetInt(item.Name) < 0)
					{
						cloneBut.Title.text += "<color=GREY> (" + Mathf.Abs(PlayerPrefs.GetInt(item.Name)) + "/" + item.maxDurability + ")</color>";
						cloneBut.GemsIcon.color = Color.clear;
						cloneBut.Price.text = string.Empty;
						cloneBut.EquipState.text = LanguageManager.Instance.GetTextValue("shop_itemBuyed");
						a = true;
					}
					else
					{
						cloneBut.Title.text += "<color=GREY> (" + item.maxDurability + "/" + item.maxDurability + ")</color>";
						cloneBut.Price.text = (item.PriceNormal / 10).ToString();
					}
					cloneBut.GetComponent<Button>().interactable = a;
					cloneBut.Icon.sprite = item.Icon;
					cloneBut.GetComponent<Button>().onClick.AddListener(() => {BuyEquipmentButton();});
				}
				else
				{
					cloneBut.Title.text = LanguageManager.Instance.GetTextValue("shop_itemClosed");						
					cloneBut.Description.text = "???";
					cloneBut.GemsIcon.color = Color.clear;
					cloneBut.Icon.sprite = item.Icon;
					cloneBut.Icon.color = HeadDefaultIcon.GetComponent<Image>().color;
					cloneBut.EquipState.text = LanguageManager.Instance.GetTextValue("shop_itemNotFounded");
					cloneBut.EquipState.color = Color.grey;
					cloneBut.Price.text = string.Empty;
					cloneBut.GetComponent<Button>().interactable = false;
				}
				clone = cloneBut.gameObject;
				clone.name = clone.name + "~" + num;
				num ++;
			}
			BuyGemsAdsWarn.text = LanguageManager.Instance.GetTextValue("ui_itemFoundedAll") + ": " + (type == 0 ? ItemsDB.itemsSecondWeapon_WARRIOR.Count : type == 1 ? ItemsDB.itemsSecondWeapon_ARCHER.Count : type == 2 ? ItemsDB.itemsSecondWeapon_WIZARD.Count : ItemsDB.itemsSecondWeapon_HUNTER.Count) + " " + LanguageManager.Instance.GetTextValue("_outOf_CAPS") + " " + (type == 0 ? ItemsDB.equipmentSecondWeapon_WARRIOR.Length : type == 1 ? ItemsDB.equipmentSecondWeapon_ARCHER.Length : type == 2 ? ItemsDB.equipmentSecondWeapon_WIZARD.Length : ItemsDB.equipmentSecondWeapon_HUNTER.Length);
		}

		// The list jumps to the top for each newly opened category.
		ScrollContentTransform.localPosition = Vector2.zero;
		// Each row is given 130 units of height: 12 rows make 1560.
		ScrollContentTransform.sizeDelta = new Vector2(ScrollContentTransform.sizeDelta.x, 130 * num);
	}
	
	//Obnovlenie slotov ekipirovki
	void UpdateEquipmentSlots()
	{
		// The badge shows while the category's "new" flag is 1; ShowEquipmentShop clears it.
		HeadButton.transform.GetChild(2).gameObject.SetActive(PlayerPrefs.GetInt("NewHead") == 1);
		// An empty slot hides the icon, shows the placeholder and blanks the durability text.
		if(Head == null)
		{
			HeadButton.transform.GetChild(0).GetComponent<Image>().color = Color.clear;
			HeadDefaultIcon.SetActive(true);
			HeadButton.GetComponentInChildren<Text>().text = string.Empty;
		}
		else
		{
			HeadButton.transform.GetChild(0).GetComponent<Image>().sprite = Head.Icon;
			HeadButton.transform.GetChild(0).GetComponent<Image>().color = Color.white;
			HeadDefaultIcon.SetActive(false);
			// Durability text is stored value minus 100: 135 with maxDurability 50 reads "35/50".
			HeadButton.GetComponentInChildren<Text>().text = (PlayerPrefs.GetInt(Head.Name) - 100).ToString() + '/' + Head.maxDurability;
		}

		BodyButton.transform.GetChild(2).gameObject.SetActive(PlayerPrefs.GetInt("NewBody") == 1);
		if(Body == null)
		{
			BodyButton.transform.GetChild(0).GetComponent<Image>().color = Color.clear;
			BodyDefaultIcon.SetActive(true);
			BodyButton.GetComponentInChildren<Text>().text = string.Empty;
		}
		else
		{
			BodyButton.transform.GetChild(0).GetComponent<Image>().sprite = Body.Icon;
			BodyButton.transform.GetChild(0).GetComponent<Image>().color = Color.white;
			BodyDefaultIcon.SetActive(false);
			BodyButton.GetComponentInChildren<Text>().text = (PlayerPrefs.GetInt(Body.Name) - 100).ToString() + '/' + Body.maxDurability;
		}

		// Weapon and shield slots follow the class chosen in ChoseCharsManager, and the badge key
		// has the class index appended.
		int type = FindObjectOfType<ChoseCharsManager>().classIndex;
		WeaponButton.transform.GetChild(2).gameObject.SetActive(PlayerPrefs.GetInt("NewWeapon" + type) == 1);
		// The class's own weapon field decides between empty and filled; class values outside 0 to
		// 4 go to the filled branch.
		if((type == 0 && Weapon_WARRIOR == null) || (type == 1 && Weapon_ARCHER == null) || (type == 2 && Weapon_WIZARD == null) || (type == 3 && Weapon_HUNTER == null) || (type == 4 && Weapon_BERSERKER == null))
		{
			WeaponButton.transform.GetChild(0).GetComponent<Image>().color = Color.clear;
			WeaponDefaultIcon.SetActive(true);
			WeaponButton.GetComponentInChildren<Text>().text = string.Empty;
		}
		else
		{
			if(type == 0)
			{
				WeaponButton.transform.GetChild(0).GetComponent<Image>().sprite = Weapon_WARRIOR.Icon;
				WeaponButton.GetComponentInChildren<Text>().text = (PlayerPrefs.GetInt(Weapon_WARRIOR.Name) - 100).ToString() + '/' + Weapon_WARRIOR.maxDurability;
			}
			else if(type == 1)
			{
				WeaponButton.transform.GetChild(0).GetComponent<Image>().sprite = Weapon_ARCHER.Icon;
				WeaponButton.GetComponentInChildren<Text>().text = (PlayerPrefs.GetInt(Weapon_ARCHER.Name) - 100).ToString() + '/' + Weapon_ARCHER.maxDurability;
			}
			else if(type == 2)
			{
				WeaponButton.transform.GetChild(0).GetComponent<Image>().sprite = Weapon_WIZARD.Icon;
				WeaponButton.GetComponentInChildren<Text>().text = (PlayerPrefs.GetInt(Weapon_WIZARD.Name) - 100).ToString() + '/' + Weapon_WIZARD.maxDurability;
			}
			else if(type == 3)
			{
				WeaponButton.transform.GetChild(0).GetComponent<Image>().sprite = Weapon_HUNTER.Icon;
				WeaponButton.GetComponentInChildren<Text>().text = (PlayerPrefs.GetInt(Weapon_HUNTER.Name) - 100).ToString() + '/' + Weapon_HUNTER.maxDurability;
			}
			else if(type == 4)
			{
				WeaponButton.transform.GetChild(0).GetComponent<Image>().sprite = Weapon_BERSERKER.Icon;
				WeaponButton.GetComponentInChildren<Text>().text = (PlayerPrefs.GetInt(Weapon_BERSERKER.Name) - 100).ToString() + '/' + Weapon_BERSERKER.maxDurability;
			}
			WeaponButton.transform.GetChild(0).GetComponent<Image>().color = Color.white;
			WeaponDefaultIcon.SetActive(false);
		}

		// Class 4 has no shield slot, so its button is disabled and its icon, badge and text are
		// cleared.
		if(type == 4)
		{
			SecondWeaponButton.GetComponent<Button>().interactable = false;
			SecondWeaponButton.transform.GetChild(0).GetComponent<Image>().color = Color.clear;
			SecondWeaponButton.transform.GetChild(2).gameObject.SetActive(false);
			SecondWeaponButton.GetComponentInChildren<Text>().text = string.Empty;
		}
		else
		{
			// Other classes re-enable the shield button, because switching class can leave it
			// disabled.
			SecondWeaponButton.GetComponent<Button>().interactable = true;
			SecondWeaponButton.transform.GetChild(2).gameObject.SetActive(PlayerPrefs.GetInt("NewShield" + type) == 1);
			if((type == 0 && SecondWeapon_WARRIOR == null) || (type == 1 && SecondWeapon_ARCHER == null) || (type == 2 && SecondWeapon_WIZARD == null) || (type == 3 && SecondWeapon_HUNTER == null))
			{
				SecondWeaponButton.transform.GetChild(0).GetComponent<Image>().color = Color.clear;
				SecondWeaponButton.GetComponentInChildren<Text>().text = string.Empty;
				SecondDefaultIcon.SetActive(true);
			}
			else
			{
				if(type == 0)
				{
					SecondWeaponButton.transform.GetChild(0).GetComponent<Image>().sprite = SecondWeapon_WARRIOR.Icon;
					SecondWeaponButton.GetComponentInChildren<Text>().text = (PlayerPrefs.GetInt(SecondWeapon_WARRIOR.Name) - 100).ToString() + '/' + SecondWeapon_WARRIOR.maxDurability;
				}
				else if(type == 1)
				{
					SecondWeaponButton.transform.GetChild(0).GetComponent<Image>().sprite = SecondWeapon_ARCHER.Icon;
					SecondWeaponButton.GetComponentInChildren<Text>().text = (PlayerPrefs.GetInt(SecondWeapon_ARCHER.Name) - 100).ToString() + '/' + SecondWeapon_ARCHER.maxDurability;
				}
				else if(type == 2)
				{
					SecondWeaponButton.transform.GetChild(0).GetComponent<Image>().sprite = SecondWeapon_WIZARD.Icon;
					SecondWeaponButton.GetComponentInChildren<Text>().text = (PlayerPrefs.GetInt(SecondWeapon_WIZARD.Name) - 100).ToString() + '/' + SecondWeapon_WIZARD.maxDurability;
				}
				else if(type == 3)
				{
					SecondWeaponButton.transform.GetChild(0).GetComponent<Image>().sprite = SecondWeapon_HUNTER.Icon;
					SecondWeaponButton.GetComponentInChildren<Text>().text = (PlayerPrefs.GetInt(SecondWeapon_HUNTER.Name) - 100).ToString() + '/' + SecondWeapon_HUNTER.maxDurability;
				}
				SecondWeaponButton.transform.GetChild(0).GetComponent<Image>().color = Color.white;
				SecondDefaultIcon.SetActive(false);
			}
		}
	}

	//Obnovit otobrajenie v shope
	public void UpdateShopDisplay()
	{
		GameObject clone;
		BuyButton cloneBut;
		bool a;

		// The same clearing as ShowEquipmentShop; the rows are rebuilt below for the active tab.
		if(ScrollContentTransform.gameObject.activeInHierarchy && ScrollContentTransform.childCount > 0)		
		{
			for(int i = ScrollContentTransform.childCount - 1; i >= 0; i --)
			{
				Destroy(ScrollContentTransform.GetChild(i).gameObject);
			}
		}

		// For Usables and Passives, num counts every catalogue entry and buyedItems counts only
		// the rows shown.
		int num = 0;
		int buyedItems = 0;
		int gems = PlayerPrefs.GetInt("gems");

		switch (tab)													//Esli vkladka ravna
		{
		// The Equipment tab hides the item list and crystal shop, shows the slot screen and
		// refreshes the equipped icons.
		case shopTabs.Equipment:
			Title.text = LanguageManager.Instance.GetTextValue("ui_shopEquipment");
			CrystalShop.SetActive(false);
			InventorySlotsScreen.SetActive(false);
			EquipmentShopScreen.SetActive(true);
			Shop.SetActive(false);
			UpdateEquipmentSlots();
			BuyGemsAdsWarn.transform.parent.gameObject.SetActive(Shop.activeInHierarchy);
			break;


		case shopTabs.Usables:
		case shopTabs.Passives:
			if(tab == shopTabs.Usables)
			{
				// Opening Usables clears the new-usables flag and its badge.
				PlayerPrefs.SetInt("NewUsable", 0);
				NewUsables.gameObject.SetActive(false);
			}
			Title.text = LanguageManager.Instance.GetTextValue(tab == shopTabs.Usables ? "ui_shopUsables" : "ui_shopPassives");
			EquipmentShopScreen.SetActive(false);
			InventorySlotsScreen.SetActive(true);

			// Both arrays are read as ItemUsable, so every entry in them must be of that type or
			// the cast throws.
			foreach(ItemUsable item in (tab == shopTabs.Usables ? ItemsDB.usableItems : ItemsDB.passiveItems))
			{
				// Only known items (value above 0) get a row.
				if(PlayerPrefs.GetInt(item.Name) > 0)
				{
					cloneBut = Instantiate(BuyButtonGO, ScrollContentTransform).GetComponent<BuyButton>();
					cloneBut.Title.text = LanguageManager.Instance.GetTextValue("trash_" + item.Name);
					// These four classes act on the character right away and cost the full
					// PriceNormal in gems; they are never stored in the inventory.
					if(item.itemClass == ItemsClasses._OBLIVION || item.itemClass == ItemsClasses._OBLIVIONGREAT || item.itemClass == ItemsClasses._ADD_XP || item.itemClass == ItemsClasses._ADD_XP_GREAT)
					{
						cloneBut.Description.text = LanguageManager.Instance.GetTextValue("itemUsableTypes_" + item.Name);
						// Full price here, so 50 means 50 gems, unlike a tenth for other items.
						cloneBut.Price.text = item.PriceNormal.ToString();
						a = gems >= item.PriceNormal;
						cloneBut.GetComponent<Button>().interactable = a;
					}
					else
					{
						cloneBut.Description.text = LanguageManager.Instance.GetTextValue("itemUsableTypes_" + item.effect.buffType);
						// Ordinary items cost a tenth of PriceNormal: 300 is 30 gems.
						cloneBut.Price.text = (item.PriceNormal / 10).ToString();
						a = gems >= (item.PriceNormal / 10);
						// A passive with value above 1 is already carried, so it cannot be bought
						// twice.
						if(item.passive && (PlayerPrefs.GetInt(item.Name) > 1))
						{
							a = false;
						}
						// Carried items are capped at 8, matching the eight inventory slots.
						cloneBut.GetComponent<Button>().interactable = a && ItemsDB.items.Count < 8;
					}
					cloneBut.Icon.sprite = item.Icon;
					cloneBut.GetComponent<Button>().onClick.AddListener(() => {BuyItemButton();});
					clone = cloneBut.gameObject;
					// The suffix is the item's index in its catalogue array, which BuyItemButton
					// uses directly.
					clone.name = clone.name + "~" + num;
					buyedItems ++;
				}
				// num grows even for hidden entries: if entry 0 is unknown, the first visible row
				// is named "~1" and buys usableItems[1].
				num ++;
			}
			// Info panel text: how many items in this tab are known out of the catalogue size.
			BuyGemsAdsWarn.text = LanguageManager.Instance.GetTextValue("ui_itemFoundedAll") + " " + buyedItems + " " + LanguageManager.Instance.GetTextValue("_outOf_CAPS") + " " + (tab == shopTabs.Usables ? ItemsDB.usableItems.Length : ItemsDB.passiveItems.Length);
			BuyGemsAdsWarn.transform.parent.gameObject.SetActive(Shop.activeInHierarchy);
			CrystalShop.SetActive(false);
			break;


		case shopTabs.Pets:
			// Pets has no content; only the shared scroll reset and slot redraw below run.
			break;


		case shopTabs.Crystals:
			DiscountText.SetActive(false);
			CrystalShop.SetActive(true);
			Shop.SetActive(false);
			EquipmentShopScreen.SetActive(false);
			InventorySlotsScreen.SetActive(true);
			// The crystal rows are fixed children; height is 130 per child, so 5 children give
			// 650.
			CrystalsContentTransform.sizeDelta = new Vector2(CrystalsContentTransform.sizeDelta.x, 130 * CrystalsContentTransform.childCount);
			CrystalsContentTransform.localPosition = Vector2.zero;
			BuyGemsAdsWarn.transform.parent.gameObject.SetActive(true);
			// Same rule as ShowShop: blank once ads are removed by a purchase or "Ultimate" is 1.
			BuyGemsAdsWarn.text = PlayerPrefs.GetInt("ads") == -1 || PlayerPrefs.GetInt("Ultimate") == 1 ? string.Empty : LanguageManager.Instance.GetTextValue("ui_adsWand");
			if(AdManager.Instance)
			{
				if(PlayerPrefs.GetInt("loadAds", 1) == 1)
				{
					// The rewarded button is enabled only for counter 0 to 4 with an ad ready, and
					// the free label follows it.
					rewardedCompleted.interactable = rewardViewedCounter <= 4 && AdManager.Instance.RewardedReady;
					FreeText.gameObject.SetActive(rewardViewedCounter <= 4 && rewardedCompleted.interactable);
					FreeGemsText.SetActive(true);
					DisabledGemsText.SetActive(false);
					DisabledText.SetActive(false);
				}
				else
				{
					FreeText.gameObject.SetActive(false);
					FreeGemsText.SetActive(false);
					DisabledGemsText.SetActive(true);
					DisabledText.SetActive(true);
					rewardedCompleted.interactable = false;
				}
			}

			// The exchange spends 15000 gold (BuyGemsByGold), so the button needs at least that
			// much.
			if(goldToGemsButton.gameObject.activeInHierarchy)
			{
				goldToGemsButton.interactable = PlayerPrefs.GetInt("money") >= 15000;
			}
			// Buying gold spends 100 gems (BuyGold), so the button needs at least 100.
			if(gems >= 100)
			{
				goldButton.interactable = true;
			}
			else
			{
				goldButton.interactable = false;
			}
			break;
		}

		// Restores the scroll offset that WarningComplete saved; containerY is 0 after ShowShop.
		ScrollContentTransform.localPosition = new Vector2(0, containerY);//Ingeritanse skrola dlia vkladok
		// Height follows only the rows shown on item tabs; on the other tabs buyedItems stays 0.
		ScrollContentTransform.sizeDelta = new Vector2(ScrollContentTransform.sizeDelta.x, 130 * buyedItems);

		DrawSlots();
	}

	//Nacertit sloty
	public void DrawSlots()
	{
		// Fills the first slots with inventory icons in list order and clears the rest.
		for(int i = 0; i < 8; i ++)
		{
			// Icons are tinted grey; the tint is replaced by clear when a slot becomes empty
			// again.
			if(i < ItemsDB.items.Count)
			{
				slots[i].transform.GetChild(0).GetComponent<Image>().color = Color.grey;
				slots[i].transform.GetChild(0).GetComponent<Image>().sprite = ItemsDB.items[i].Icon;
			}
			else
			{
				slots[i].transform.GetChild(0).GetComponent<Image>().color = Color.clear;
			}
		}
	}


	//Pokupka franimixsa
	public void BuyItemButton()
	{
		// The clicked row must be EventSystem's current selected object, and its name must end in
		// "~n".
		string[] parentSplit = EventSystem.current.currentSelectedGameObject.name.Split('~');
		// The text after the last '~' is the catalogue index, so a name like "BuyButton(Clone)~3"
		// yields 3.
		int ind = int.Parse(parentSplit[parentSplit.Length - 1]);
		index = ind;
		// The four special usable classes get their own confirmation text at full price with the
		// class name; every other usable or passive is confirmed at a tenth.
		if(tab == shopTabs.Usables)
		{
			if(ItemsDB.usableItems[index].itemClass == ItemsClasses._OBLIVION)
			{
				ShowWarning(LanguageManager.Instance.GetTextValue("ui_resSkills") + " " + charClass() + " " + LanguageManager.Instance.GetTextValue("ui_buyBy") + " " + ItemsDB.usableItems[index].PriceNormal + " " + LanguageManager.Instance.GetTextValue("ui_gems") + "?");
			}
			else if(ItemsDB.usableItems[index].itemClass == ItemsClasses._OBLIVIONGREAT)
			{
				ShowWarning(LanguageManager.Instance.GetTextValue("ui_resSkillsBack") + " " + charClass() + " " + LanguageManager.Instance.GetTextValue("ui_buyBy") + " " + ItemsDB.usableItems[index].PriceNormal + " " + LanguageManager.Instance.GetTextValue("ui_gems") + "?");
			}
			else if(ItemsDB.usableItems[index].itemClass == ItemsClasses._ADD_XP)
			{
				ShowWarning(LanguageManager.Instance.GetTextValue("ui_buySkill") + " " + charClass() + " " + LanguageManager.Instance.GetTextValue("ui_buyBy") + " " + ItemsDB.usableItems[index].PriceNormal + " " + LanguageManager.Instance.GetTextValue("ui_gems") + "?");
			}
			else if(ItemsDB.usableItems[index].itemClass == ItemsClasses._ADD_XP_GREAT)
			{
				ShowWarning(LanguageManager.Instance.GetTextValue("ui_buySkillGreat") + " " + charClass() + " " + LanguageManager.Instance.GetTextValue("ui_buyBy") + " " + ItemsDB.usableItems[index].PriceNormal + " " + LanguageManager.Instance.GetTextValue("ui_gems") + "?");
			}
			else
			{
				// Standard price: PriceNormal 450 asks for 45 gems.
				ShowWarning(LanguageManager.Instance.GetTextValue("ui_buy") + " " + ItemsDB.usableItems[ind].PriceNormal / 10 + " " + LanguageManager.Instance.GetTextValue("ui_gems") + "?");
			}
		}
		else if(tab == shopTabs.Passives)
		{
			ShowWarning(LanguageManager.Instance.GetTextValue("ui_buy") + " " + ItemsDB.passiveItems[ind].PriceNormal / 10 + " " + LanguageManager.Instance.GetTextValue("ui_gems") + "?");
		}
	}
	//Pokupka ekipirovki
	public void BuyEquipmentButton()
	{
		// Same name parsing as BuyItemButton; the index points into the array of equipmentTab and,
		// for weapons and shields, the current class.
		string[] parentSplit = EventSystem.current.currentSelectedGameObject.name.Split('~');
		int ind = int.Parse(parentSplit[parentSplit.Length - 1]);
		this.index = ind;

		switch (equipmentTab)
		{
		case equipmentTypes.Head:
			// A negative value means owned but not worn, so the click equips it without any cost.
			if(PlayerPrefs.GetInt(ItemsDB.equipmentHead[ind].Name) < 0)
			{
				if(Head != null)
				{
					print("Old head: " + -(PlayerPrefs.GetInt(Head.Name) - 100));
					// The previous item is unequipped into the owned encoding: 140 becomes -40.
					PlayerPrefs.SetInt(Head.Name, -(PlayerPrefs.GetInt(Head.Name) - 100));
				}
				Head = ItemsDB.equipmentHead[ind];
				print("New head: " + (Mathf.Abs(PlayerPrefs.GetInt(Head.Name)) + 100));
				// The new item is equipped: -30 becomes 130, keeping 30 durability.
				PlayerPrefs.SetInt(Head.Name, Mathf.Abs(PlayerPrefs.GetInt(Head.Name)) + 100);
				// On the Equipment tab UpdateShopDisplay hides the list and refreshes the slot
				// icons.
				UpdateShopDisplay();
			}
			else if(ItemsDB.equipmentHead[ind] == Head)
			{
				// Clicking the item already worn unequips it: 125 becomes -25 and the slot
				// empties.
				PlayerPrefs.SetInt(Head.Name, -(PlayerPrefs.GetInt(Head.Name) - 100));
				Head = null;
				UpdateShopDisplay();
			}
			else
			{
				// Anything else is found but not owned, so a purchase is confirmed;
				// WarningComplete finishes it with the stored index.
				ShowWarning(LanguageManager.Instance.GetTextValue("ui_buy") + " " + ItemsDB.equipmentHead[ind].PriceNormal / 10 + " " + LanguageManager.Instance.GetTextValue("ui_gems") + "?");
			}
			break;
		case equipmentTypes.Body:
			if(PlayerPrefs.GetInt(ItemsDB.equipmentBody[ind].Name) < 0)
			{
				if(Body != null)
				{
					print("Old body: " + -(PlayerPrefs.GetInt(Body.Name) - 100));
					PlayerPrefs.SetInt(Body.Name, -(PlayerPrefs.GetInt(Body.Name) - 100));
				}
				Body = ItemsDB.equipmentBody[ind];
				print("New body: " + (Mathf.Abs(PlayerPrefs.GetInt(Body.Name)) + 100));
				PlayerPrefs.SetInt(Body.Name, Mathf.Abs(PlayerPrefs.GetInt(Body.Name)) + 100);
				UpdateShopDisplay();
			}
			else if(ItemsDB.equipmentBody[ind] == Body)
			{
				PlayerPrefs.SetInt(Body.Name, -(PlayerPrefs.GetInt(Body.Name) - 100));
				Body = null;
				UpdateShopDisplay();
			}
			else
			{
				ShowWarning(LanguageManager.Instance.GetTextValue("ui_buy") + " " + ItemsDB.equipmentBody[ind].PriceNormal / 10 + " " + LanguageManager.Instance.GetTextValue("ui_gems") + "?");
			}
			break;
		case equipmentTypes.Weapon:
			// classIndex is read at click time to pick the matching weapon array and field.
			switch (FindObjectOfType<ChoseCharsManager>().classIndex)
			{
			case 0:
				if(PlayerPrefs.GetInt(ItemsDB.equipmentWeapon_WARRIOR[ind].Name) < 0)
				{
					if(Weapon_WARRIOR != null)
					{
						print("Old Weapon: " + -(PlayerPrefs.GetInt(Weapon_WARRIOR.Name) - 100));
						PlayerPrefs.SetInt(Weapon_WARRIOR.Name, -(PlayerPrefs.GetInt(Weapon_WARRIOR.Name) - 100));
					}
					Weapon_WARRIOR = ItemsDB.equipmentWeapon_WARRIOR[ind];
					print("New Weapon: " + (Mathf.Abs(PlayerPrefs.GetInt(Weapon_WARRIOR.Name)) + 100));
					PlayerPrefs.SetInt(Weapon_WARRIOR.Name, Mathf.Abs(PlayerPrefs.GetInt(Weapon_WARRIOR.Name)) + 100);
					UpdateShopDisplay();
				}
				else if(ItemsDB.equipmentWeapon_WARRIOR[ind] == Weapon_WARRIOR)
				{
					PlayerPrefs.SetInt(Weapon_WARRIOR.Name, -(PlayerPrefs.GetInt(Weapon_WARRIOR.Name) - 100));
					Weapon_WARRIOR = null;
					UpdateShopDisplay();
				}
				else
				{
					ShowWarning(LanguageManager.Instance.GetTextValue("ui_buy") + " " + ItemsDB.equipmentWeapon_WARRIOR[ind].PriceNormal / 10 + " " + LanguageManager.Instance.GetTextValue("ui_gems") + "?");
				}
				break;
			case 1:
				if(PlayerPrefs.GetInt(ItemsDB.equipmentWeapon_ARCHER[ind].Name) < 0)
				{
					if(Weapon_ARCHER != null)
					{
						print("Old Weapon: " + -(PlayerPrefs.GetInt(Weapon_ARCHER.Name) - 100));
						PlayerPrefs.SetInt(Weapon_ARCHER.Name, -(PlayerPrefs.GetInt(Weapon_ARCHER.Name) - 100));
					}
					Weapon_ARCHER = ItemsDB.equipmentWeapon_ARCHER[ind];
					print("New Weapon: " + (Mathf.Abs(PlayerPrefs.GetInt(Weapon_ARCHER.Name)) + 100));
					PlayerPrefs.SetInt(Weapon_ARCHER.Name, Mathf.Abs(PlayerPrefs.GetInt(Weapon_ARCHER.Name)) + 100);
					UpdateShopDisplay();
				}
				else if(ItemsDB.equipmentWeapon_ARCHER[ind] == Weapon_ARCHER)
				{
					PlayerPrefs.SetInt(Weapon_ARCHER.Name, -(PlayerPrefs.GetInt(Weapon_ARCHER.Name) - 100));
					Weapon_ARCHER = null;
					UpdateShopDisplay();
				}
				else
				{
					ShowWarning(LanguageManager.Instance.GetTextValue("ui_buy") + " " + ItemsDB.equipmentWeapon_ARCHER[ind].PriceNormal / 10 + " " + LanguageManager.Instance.GetTextValue("ui_gems") + "?");
				}
				break;
			case 2:
				if(PlayerPrefs.GetInt(ItemsDB.equipmentWeapon_WIZARD[ind].Name) < 0)
				{						
					if(Weapon_WIZARD != null)
					{	
						print("Old Weapon: " + -(PlayerPrefs.GetInt(Weapon_WIZARD.Name) - 100));
						PlayerPrefs.SetInt(Weapon_WIZARD.Name, -(PlayerPrefs.GetInt(Weapon_WIZARD.Name) - 100));
					}
					Weapon_WIZARD = ItemsDB.equipmentWeapon_WIZARD[ind];
					print("New Weapon: " + (Mathf.Abs(PlayerPrefs.GetInt(Weapon_WIZARD.Name)) + 100));
					PlayerPrefs.SetInt(Weapon_WIZARD.Name, Mathf.Abs(PlayerPrefs.GetInt(Weapon_WIZARD.Name)) + 100);
					UpdateShopDisplay();
				}
				else if(ItemsDB.equipmentWeapon_WIZARD[ind] == Weapon_WIZARD)
				{
					PlayerPrefs.SetInt(Weapon_WIZARD.Name, -(PlayerPrefs.GetInt(Weapon_WIZARD.Name) - 100));
					Weapon_WIZARD = null;
					UpdateShopDisplay();
				}
				else
				{
					ShowWarning(LanguageManager.Instance.GetTextValue("ui_buy") + " " + ItemsDB.equipmentWeapon_WIZARD[ind].PriceNormal / 10 + " " + LanguageManager.Instance.GetTextValue("ui_gems") + "?");
				}
				break;
			case 3:
				if(PlayerPrefs.GetInt(ItemsDB.equipmentWeapon_HUNTER[ind].Name) < 0)
				{						
					if(Weapon_HUNTER != null)
					{	
						print("Old Weapon: " + -(PlayerPrefs.GetInt(Weapon_HUNTER.Name) - 100));
						PlayerPrefs.SetInt(Weapon_HUNTER.Name, -(PlayerPrefs.GetInt(Weapon_HUNTER.Name) - 100));
					}
					Weapon_HUNTER = ItemsDB.equipmentWeapon_HUNTER[ind];
					print("New Weapon: " + (Mathf.Abs(PlayerPrefs.GetInt(Weapon_HUNTER.Name)) + 100));
					PlayerPrefs.SetInt(Weapon_HUNTER.Name, Mathf.Abs(PlayerPrefs.GetInt(Weapon_HUNTER.Name)) + 100);
					UpdateShopDisplay();
				}
				else if(ItemsDB.equipmentWeapon_HUNTER[ind] == Weapon_HUNTER)
				{
					PlayerPrefs.SetInt(Weapon_HUNTER.Name, -(PlayerPrefs.GetInt(Weapon_HUNTER.Name) - 100));
					Weapon_HUNTER = null;
					UpdateShopDisplay();
				}
				else
				{
					ShowWarning(LanguageManager.Instance.GetTextValue("ui_buy") + " " + ItemsDB.equipmentWeapon_HUNTER[ind].PriceNormal / 10 + " " + LanguageManager.Instance.GetTextValue("ui_gems") + "?");
				}
				break;
			case 4:
				if(PlayerPrefs.GetInt(ItemsDB.equipmentWeapon_BERSERKER[ind].Name) < 0)
				{						
					if(Weapon_BERSERKER != null)
					{	
						print("Old Weapon: " + -(PlayerPrefs.GetInt(Weapon_BERSERKER.Name) - 100));
						PlayerPrefs.SetInt(Weapon_BERSERKER.Name, -(PlayerPrefs.GetInt(Weapon_BERSERKER.Name) - 100));
					}
					Weapon_BERSERKER = ItemsDB.equipmentWeapon_BERSERKER[ind];
					print("New Weapon: " + (Mathf.Abs(PlayerPrefs.GetInt(Weapon_BERSERKER.Name)) + 100));
					PlayerPrefs.SetInt(Weapon_BERSERKER.Name, Mathf.Abs(PlayerPrefs.GetInt(Weapon_BERSERKER.Name)) + 100);
					UpdateShopDisplay();
				}
				else if(ItemsDB.equipmentWeapon_BERSERKER[ind] == Weapon_BERSERKER)
				{
					PlayerPrefs.SetInt(Weapon_BERSERKER.Name, -(PlayerPrefs.GetInt(Weapon_BERSERKER.Name) - 100));
					Weapon_BERSERKER = null;
					UpdateShopDisplay();
				}
				else
				{
					ShowWarning(LanguageManager.Instance.GetTextValue("ui_buy") + " " + ItemsDB.equipmentWeapon_BERSERKER[ind].PriceNormal / 10 + " " + LanguageManager.Instance.GetTextValue("ui_gems") + "?");
				}
				break;
			}
			break;

				
		case equipmentTypes.SecondWeapon:
			// The same three cases for shields, with one array and field per class 0 to 3.
			switch (FindObjectOfType<ChoseCharsManager>().classIndex)
			{
			case 0:
				if(PlayerPrefs.GetInt(ItemsDB.equipmentSecondWeapon_WARRIOR[ind].Name) < 0)
				{
					if(SecondWeapon_WARRIOR != null)
					{	
						print("Old body: " + -(PlayerPrefs.GetInt(SecondWeapon_WARRIOR.Name) - 100));
						PlayerPrefs.SetInt(SecondWeapon_WARRIOR.Name, -(PlayerPrefs.GetInt(SecondWeapon_WARRIOR.Name) - 100));
					}
					SecondWeapon_WARRIOR = ItemsDB.equipmentSecondWeapon_WARRIOR[ind];
					print("New body: " + (Mathf.Abs(PlayerPrefs.GetInt(SecondWeapon_WARRIOR.Name)) + 100));
					PlayerPrefs.SetInt(SecondWeapon_WARRIOR.Name, Mathf.Abs(PlayerPrefs.GetInt(SecondWeapon_WARRIOR.Name)) + 100);
					UpdateShopDisplay();
				}
				else if(ItemsDB.equipmentSecondWeapon_WARRIOR[ind] == SecondWeapon_WARRIOR)
				{
					PlayerPrefs.SetInt(SecondWeapon_WARRIOR.Name, -(PlayerPrefs.GetInt(SecondWeapon_WARRIOR.Name) - 100));
					SecondWeapon_WARRIOR = null;
					UpdateShopDisplay();
				}
				else
				{
					ShowWarning(LanguageManager.Instance.GetTextValue("ui_buy") + " " + ItemsDB.equipmentSecondWeapon_WARRIOR[ind].PriceNormal / 10 + " " + LanguageManager.Instance.GetTextValue("ui_gems") + "?");
				}
				break;
			case 1:
				if(PlayerPrefs.GetInt(ItemsDB.equipmentSecondWeapon_ARCHER[ind].Name) < 0)
				{
					if(SecondWeapon_ARCHER != null)
					{	
						print("Old body: " + -(PlayerPrefs.GetInt(SecondWeapon_ARCHER.Name) - 100));
						PlayerPrefs.SetInt(SecondWeapon_ARCHER.Name, -(PlayerPrefs.GetInt(SecondWeapon_ARCHER.Name) - 100));
					}
					SecondWeapon_ARCHER = ItemsDB.equipmentSecondWeapon_ARCHER[ind];
					print("New body: " + (Mathf.Abs(PlayerPrefs.GetInt(SecondWeapon_ARCHER.Name)) + 100));
					PlayerPrefs.SetInt(SecondWeapon_ARCHER.Name, Mathf.Abs(PlayerPrefs.GetInt(SecondWeapon_ARCHER.Name)) + 100);
					UpdateShopDisplay();
				}
				else if(ItemsDB.equipmentSecondWeapon_ARCHER[ind] == SecondWeapon_ARCHER)
				{
					PlayerPrefs.SetInt(SecondWeapon_ARCHER.Name, -(PlayerPrefs.GetInt(SecondWeapon_ARCHER.Name) - 100));
					SecondWeapon_ARCHER = null;
					UpdateShopDisplay();
				}
				else
				{
					ShowWarning(LanguageManager.Instance.GetTextValue("ui_buy") + " " + ItemsDB.equipmentSecondWeapon_ARCHER[ind].PriceNormal / 10 + " " + LanguageManager.Instance.GetTextValue("ui_gems") + "?");
				}
				break;
			case 2:
				if(PlayerPrefs.GetInt(ItemsDB.equipmentSecondWeapon_WIZARD[ind].Name) < 0)
				{						
					if(SecondWeapon_WIZARD != null)
					{	
						print("Old body: " + -(PlayerPrefs.GetInt(SecondWeapon_WIZARD.Name) - 100));
						PlayerPrefs.SetInt(SecondWeapon_WIZARD.Name, -(PlayerPrefs.GetInt(SecondWeapon_WIZARD.Name) - 100));
					}
					SecondWeapon_WIZARD = ItemsDB.equipmentSecondWeapon_WIZARD[ind];
					print("New body: " + (Mathf.Abs(PlayerPrefs.GetInt(SecondWeapon_WIZARD.Name)) + 100));
					PlayerPrefs.SetInt(SecondWeapon_WIZARD.Name, Mathf.Abs(PlayerPrefs.GetInt(SecondWeapon_WIZARD.Name)) + 100);
					UpdateShopDisplay();
				}
				else if(ItemsDB.equipmentSecondWeapon_WIZARD[ind] == SecondWeapon_WIZARD)
				{
					PlayerPrefs.SetInt(SecondWeapon_WIZARD.Name, -(PlayerPrefs.GetInt(SecondWeapon_WIZARD.Name) - 100));
					SecondWeapon_WIZARD = null;
					UpdateShopDisplay();
				}
				else
				{
					ShowWarning(LanguageManager.Instance.GetTextValue("ui_buy") + " " + ItemsDB.equipmentSecondWeapon_WIZARD[ind].PriceNormal / 10 + " " + LanguageManager.Instance.GetTextValue("ui_gems") + "?");
				}
				break;
			case 3:
				if(PlayerPrefs.GetInt(ItemsDB.equipmentSecondWeapon_HUNTER[ind].Name) < 0)
				{						
					if(SecondWeapon_HUNTER != null)
					{	
						print("Old body: " + -(PlayerPrefs.GetInt(SecondWeapon_HUNTER.Name) - 100));
						PlayerPrefs.SetInt(SecondWeapon_HUNTER.Name, -(PlayerPrefs.GetInt(SecondWeapon_HUNTER.Name) - 100));
					}
					SecondWeapon_HUNTER = ItemsDB.equipmentSecondWeapon_HUNTER[ind];
					print("New body: " + (Mathf.Abs(PlayerPrefs.GetInt(SecondWeapon_HUNTER.Name)) + 100));
					PlayerPrefs.SetInt(SecondWeapon_HUNTER.Name, Mathf.Abs(PlayerPrefs.GetInt(SecondWeapon_HUNTER.Name)) + 100);
					UpdateShopDisplay();
				}
				else if(ItemsDB.equipmentSecondWeapon_HUNTER[ind] == SecondWeapon_HUNTER)
				{
					PlayerPrefs.SetInt(SecondWeapon_HUNTER.Name, -(PlayerPrefs.GetInt(SecondWeapon_HUNTER.Name) - 100));
					SecondWeapon_HUNTER = null;
					UpdateShopDisplay();
				}
				else
				{
					ShowWarning(LanguageManager.Instance.GetTextValue("ui_buy") + " " + ItemsDB.equipmentSecondWeapon_HUNTER[ind].PriceNormal / 10 + " " + LanguageManager.Instance.GetTextValue("ui_gems") + "?");
				}
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Returns the localized class name used in the skill and level confirmation texts; values
	/// outside 0 to 4 give "???".
	/// </summary>
	string charClass()
	{
		int a = FindObjectOfType<ChoseCharsManager>().classIndex;
		if(a == 0)
		{
			return LanguageManager.Instance.GetTextValue("WARRIOR");
		}
		else if(a == 1)
		{
			return LanguageManager.Instance.GetTextValue("ARCHER");
		}
		else if(a == 2)
		{
			return LanguageManager.Instance.GetTextValue("WIZARD");
		}
		else if(a == 3)
		{
			return LanguageManager.Instance.GetTextValue("HUNTER");
		}
		else if(a == 4)
		{
			return LanguageManager.Instance.GetTextValue("BERSERKER");
		}
		else 
		{
			return "???";
		}
	}

	/// <summary>
	/// Removes the purchase handler added in Awake.
	/// </summary>
	void OnDestroy()
	{
		PurchaseManager.OnPurchaseConsumable -= IAP_BuyGems;
	}

	//Uvedomlenie o pokupke
	public void ShowWarning(string text)
	{
		// Shows the confirmation dialog; WarningComplete or CloseWarning dismisses it.
		BuyWarning.SetActive(true);
		BuyWarning.GetComponentInChildren<Text>().text = text;
	}

	//Podtverjdenie pokupki
	public void WarningComplete()
	{
		// An open shop means a purchase from the shop list; a closed shop means a sale started
		// from an inventory slot by SlotBut.
		if(Shop.activeInHierarchy)
		{
			if(tab == shopTabs.Equipment)
			{
				// Buying equipment also equips it, after unequipping the current item of that
				// slot.
				switch (equipmentTab)
				{
				case equipmentTypes.Head:
					if(Head != null)
					{
						print("Old head: " + -(PlayerPrefs.GetInt(Head.Name) - 100));
						PlayerPrefs.SetInt(Head.Name, -(PlayerPrefs.GetInt(Head.Name) - 100));
					}
					Head = ItemsDB.equipmentHead[index];
					print("New head: " + (Mathf.Abs(PlayerPrefs.GetInt(Head.Name)) + 100));
					// A new item is stored equipped at full durability: maxDurability 40 is saved
					// as 140.
					PlayerPrefs.SetInt(Head.Name, Head.maxDurability + 100);
					// The charge is the tenth shown in the confirmation: PriceNormal 600 takes 60
					// gems.
					PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") - Head.PriceNormal / 10);
					// The gems spent are reported as an event.
					AdManager.PlayGamesSendEvent(EventGemsSpent, (uint)(Head.PriceNormal/10));
					UpdateShopDisplay();
					break;
				case equipmentTypes.Body:
					if(Body != null)
					{
						print("Old head: " + -(PlayerPrefs.GetInt(Body.Name) - 100));
						PlayerPrefs.SetInt(Body.Name, -(PlayerPrefs.GetInt(Body.Name) - 100));
					}
					Body = ItemsDB.equipmentBody[index];
					print("New head: " + (Mathf.Abs(PlayerPrefs.GetInt(Body.Name)) + 100));
					PlayerPrefs.SetInt(Body.Name, Body.maxDurability + 100);
					PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") - Body.PriceNormal / 10);
					AdManager.PlayGamesSendEvent(EventGemsSpent, (uint)(Body.PriceNormal/10));
					UpdateShopDisplay();
					break;
				case equipmentTypes.Weapon:
					// The class at confirmation time selects the weapon array; the index came from
					// a row built for that class.
					switch (FindObjectOfType<ChoseCharsManager>().classIndex)
					{
					case 0:
						if(Weapon_WARRIOR != null)
						{
							print("Old head: " + -(PlayerPrefs.GetInt(Weapon_WARRIOR.Name) - 100));
							PlayerPrefs.SetInt(Weapon_WARRIOR.Name, -(PlayerPrefs.GetInt(Weapon_WARRIOR.Name) - 100));
						}
						Weapon_WARRIOR = ItemsDB.equipmentWeapon_WARRIOR[index];
						print("New Weapon: " + (Mathf.Abs(PlayerPrefs.GetInt(Weapon_WARRIOR.Name)) + 100));
						PlayerPrefs.SetInt(Weapon_WARRIOR.Name, Weapon_WARRIOR.maxDurability + 100);
						PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") - Weapon_WARRIOR.PriceNormal / 10);
						AdManager.PlayGamesSendEvent(EventGemsSpent, (uint)(Weapon_WARRIOR.PriceNormal/10));
						UpdateShopDisplay();
						break;
					case 1:
						if(Weapon_ARCHER != null)
						{
							print("Old head: " + -(PlayerPrefs.GetInt(Weapon_ARCHER.Name) - 100));
							PlayerPrefs.SetInt(Weapon_ARCHER.Name, -(PlayerPrefs.GetInt(Weapon_ARCHER.Name) - 100));
						}
						Weapon_ARCHER = ItemsDB.equipmentWeapon_ARCHER[index];
						print("New Weapon: " + Weapon_ARCHER.maxDurability + 100);
						PlayerPrefs.SetInt(Weapon_ARCHER.Name, Weapon_ARCHER.maxDurability + 100);
						PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") - Weapon_ARCHER.PriceNormal / 10);
						AdManager.PlayGamesSendEvent(EventGemsSpent, (uint)(Weapon_ARCHER.PriceNormal/10));
						UpdateShopDisplay();
						break;
					case 2:
						if(Weapon_WIZARD != null)
						{
							print("Old head: " + -(PlayerPrefs.GetInt(Weapon_WIZARD.Name) - 100));
							PlayerPrefs.SetInt(Weapon_WIZARD.Name, -(PlayerPrefs.GetInt(Weapon_WIZARD.Name) - 100));
						}
						Weapon_WIZARD = ItemsDB.equipmentWeapon_WIZARD[index];
						print("New Weapon: " + Weapon_WIZARD.maxDurability + 100);
						PlayerPrefs.SetInt(Weapon_WIZARD.Name, Weapon_WIZARD.maxDurability + 100);
						PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") - Weapon_WIZARD.PriceNormal / 10);
						AdManager.PlayGamesSendEvent(EventGemsSpent, (uint)(Weapon_WIZARD.PriceNormal/10));
						UpdateShopDisplay();
						break;
					case 3:
						if(Weapon_HUNTER != null)
						{
							print("Old head: " + -(PlayerPrefs.GetInt(Weapon_HUNTER.Name) - 100));
							PlayerPrefs.SetInt(Weapon_HUNTER.Name, -(PlayerPrefs.GetInt(Weapon_HUNTER.Name) - 100));
						}
						Weapon_HUNTER = ItemsDB.equipmentWeapon_HUNTER[index];
						print("New Weapon: " + (Mathf.Abs(PlayerPrefs.GetInt(Weapon_HUNTER.Name)) + 100));
						PlayerPrefs.SetInt(Weapon_HUNTER.Name, Weapon_HUNTER.maxDurability + 100);
						PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") - Weapon_HUNTER.PriceNormal / 10);
						AdManager.PlayGamesSendEvent(EventGemsSpent, (uint)(Weapon_HUNTER.PriceNormal/10));
						UpdateShopDisplay();
						break;
					case 4:
						if(Weapon_BERSERKER != null)
						{
							print("Old head: " + -(PlayerPrefs.GetInt(Weapon_BERSERKER.Name) - 100));
							PlayerPrefs.SetInt(Weapon_BERSERKER.Name, -(PlayerPrefs.GetInt(Weapon_BERSERKER.Name) - 100));
						}
						Weapon_BERSERKER = ItemsDB.equipmentWeapon_BERSERKER[index];
						print("New Weapon: " + (Mathf.Abs(PlayerPrefs.GetInt(Weapon_BERSERKER.Name)) + 100));
						PlayerPrefs.SetInt(Weapon_BERSERKER.Name, Weapon_BERSERKER.maxDurability + 100);
						PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") - Weapon_BERSERKER.PriceNormal / 10);
						AdManager.PlayGamesSendEvent(EventGemsSpent, (uint)(Weapon_BERSERKER.PriceNormal/10));
						UpdateShopDisplay();
						break;
					}
					break;

				case equipmentTypes.SecondWeapon:
					switch (FindObjectOfType<ChoseCharsManager>().classIndex)
					{
					case 0:
						if(SecondWeapon_WARRIOR != null)
						{
							print("Old head: " + -(PlayerPrefs.GetInt(SecondWeapon_WARRIOR.Name) - 100));
							PlayerPrefs.SetInt(SecondWeapon_WARRIOR.Name, -(PlayerPrefs.GetInt(SecondWeapon_WARRIOR.Name) - 100));
						}
						SecondWeapon_WARRIOR = ItemsDB.equipmentSecondWeapon_WARRIOR[index];
						print("New Weapon: " + (Mathf.Abs(PlayerPrefs.GetInt(SecondWeapon_WARRIOR.Name)) + 100));
						PlayerPrefs.SetInt(SecondWeapon_WARRIOR.Name, SecondWeapon_WARRIOR.maxDurability + 100);
						PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") - SecondWeapon_WARRIOR.PriceNormal / 10);
						AdManager.PlayGamesSendEvent(EventGemsSpent, (uint)(SecondWeapon_WARRIOR.PriceNormal/10));
						UpdateShopDisplay();
						break;
					case 1:
						if(SecondWeapon_ARCHER != null)
						{
							print("Old head: " + -(PlayerPrefs.GetInt(SecondWeapon_ARCHER.Name) - 100));
							PlayerPrefs.SetInt(SecondWeapon_ARCHER.Name, -(PlayerPrefs.GetInt(SecondWeapon_ARCHER.Name) - 100));
						}
						SecondWeapon_ARCHER = ItemsDB.equipmentSecondWeapon_ARCHER[index];
						print("New Weapon: " + (Mathf.Abs(PlayerPrefs.GetInt(SecondWeapon_ARCHER.Name)) + 100));
						PlayerPrefs.SetInt(SecondWeapon_ARCHER.Name, SecondWeapon_ARCHER.maxDurability + 100);
						PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") - SecondWeapon_ARCHER.PriceNormal / 10);
						AdManager.PlayGamesSendEvent(EventGemsSpent, (uint)(SecondWeapon_ARCHER.PriceNormal/10));
						UpdateShopDisplay();
						break;
					case 2:
						if(SecondWeapon_WIZARD != null)
						{
							print("Old head: " + -(PlayerPrefs.GetInt(SecondWeapon_WIZARD.Name) - 100));
							PlayerPrefs.SetInt(SecondWeapon_WIZARD.Name, -(PlayerPrefs.GetInt(SecondWeapon_WIZARD.Name) - 100));
						}
						SecondWeapon_WIZARD = ItemsDB.equipmentSecondWeapon_WIZARD[index];
						print("New Weapon: " + (Mathf.Abs(PlayerPrefs.GetInt(SecondWeapon_WIZARD.Name)) + 100));
						PlayerPrefs.SetInt(SecondWeapon_WIZARD.Name, SecondWeapon_WIZARD.maxDurability + 100);
						PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") - SecondWeapon_WIZARD.PriceNormal / 10);
						AdManager.PlayGamesSendEvent(EventGemsSpent, (uint)(SecondWeapon_WIZARD.PriceNormal/10));
						UpdateShopDisplay();
						break;
					case 3:
						if(SecondWeapon_HUNTER != null)
						{
							print("Old head: " + -(PlayerPrefs.GetInt(SecondWeapon_HUNTER.Name) - 100));
							PlayerPrefs.SetInt(SecondWeapon_HUNTER.Name, -(PlayerPrefs.GetInt(SecondWeapon_HUNTER.Name) - 100));
						}
						SecondWeapon_HUNTER = ItemsDB.equipmentSecondWeapon_HUNTER[index];
						print("New Weapon: " + (Mathf.Abs(PlayerPrefs.GetInt(SecondWeapon_HUNTER.Name)) + 100));
						PlayerPrefs.SetInt(SecondWeapon_HUNTER.Name, SecondWeapon_HUNTER.maxDurability + 100);
						PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") - SecondWeapon_HUNTER.PriceNormal / 10);
						AdManager.PlayGamesSendEvent(EventGemsSpent, (uint)(SecondWeapon_HUNTER.PriceNormal/10));
						UpdateShopDisplay();
						break;
					}
					break;
				}
			}
			else if(tab == shopTabs.Usables)
			{
				// The four special usables act through ChoseCharsManager and charge the full
				// PriceNormal.
				if(ItemsDB.usableItems[index].itemClass == ItemsClasses._OBLIVION)
				{
					// The same call serves both reset items; its second argument is true only for
					// _OBLIVIONGREAT.
					FindObjectOfType<ChoseCharsManager>().ResetSkills(ItemsDB.usableItems[index].useSound, false);
					PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") - ItemsDB.usableItems[index].PriceNormal);
					AdManager.PlayGamesSendEvent(EventGemsSpent, (uint)(ItemsDB.usableItems[index].PriceNormal));
				}
				else if(ItemsDB.usableItems[index].itemClass == ItemsClasses._OBLIVIONGREAT)
				{
					FindObjectOfType<ChoseCharsManager>().ResetSkills(ItemsDB.usableItems[index].useSound, true);
					PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") - ItemsDB.usableItems[index].PriceNormal);
					AdManager.PlayGamesSendEvent(EventGemsSpent, (uint)(ItemsDB.usableItems[index].PriceNormal));
				}
				else if(ItemsDB.usableItems[index].itemClass == ItemsClasses._ADD_XP)
				{
					FindObjectOfType<ChoseCharsManager>().AddLvl(ItemsDB.usableItems[index].useSound);
					PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") - ItemsDB.usableItems[index].PriceNormal);
					AdManager.PlayGamesSendEvent(EventGemsSpent, (uint)(ItemsDB.usableItems[index].PriceNormal));
				}
				else if(ItemsDB.usableItems[index].itemClass == ItemsClasses._ADD_XP_GREAT)
				{
					FindObjectOfType<ChoseCharsManager>().AddLvlGreat(ItemsDB.usableItems[index].useSound);
					PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") - ItemsDB.usableItems[index].PriceNormal);
					AdManager.PlayGamesSendEvent(EventGemsSpent, (uint)(ItemsDB.usableItems[index].PriceNormal));
				}
				else
				{
					// An ordinary usable goes into the carried list and its value goes up by one,
					// so LoadBuyed restores the same count: value 1 becomes 2, which is one copy.
					ItemsDB.items.Add(ItemsDB.usableItems[index]);
					PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") - ItemsDB.usableItems[index].PriceNormal / 10);
					PlayerPrefs.SetInt(ItemsDB.usableItems[index].Name, PlayerPrefs.GetInt(ItemsDB.usableItems[index].Name) + 1);
					AdManager.PlayGamesSendEvent(EventGemsSpent, (uint)(ItemsDB.usableItems[index].PriceNormal/10));
				}
			}
			else if(tab == shopTabs.Passives)
			{
				print(ItemsDB.passiveItems[index].Name);
				// A passive is added the same way; UpdateShopDisplay disables buying it again once
				// its value is above 1.
				ItemsDB.items.Add(ItemsDB.passiveItems[index]);
				PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") - ItemsDB.passiveItems[index].PriceNormal / 10);
				PlayerPrefs.SetInt(ItemsDB.passiveItems[index].Name, PlayerPrefs.GetInt(ItemsDB.passiveItems[index].Name) + 1);
				AdManager.PlayGamesSendEvent(EventGemsSpent, (uint)(ItemsDB.passiveItems[index].PriceNormal/10));
			}
		}
		else
		{
			// Selling credits a tenth of PriceNormal: 200 gives back 20 gems.
			PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") + ItemsDB.items[index].PriceNormal / 10);
			// The count is lowered only while above 1, so the item stays known after its last copy
			// is sold.
			if(PlayerPrefs.GetInt(ItemsDB.items[index].Name) > 1)
			{
				PlayerPrefs.SetInt(ItemsDB.items[index].Name, PlayerPrefs.GetInt(ItemsDB.items[index].Name) - 1);
			}
			AdManager.PlayGamesSendEvent(EventGemsSpent, (uint)(ItemsDB.items[index].PriceNormal/10));
			// The item is removed only after its price and name have been read.
			ItemsDB.items.RemoveAt(index);
		}
		if(SFX)
		{
			SFX.PlaySFX(SfxBuyItem);
		}
		BuyWarning.SetActive(false);
		// Refreshes the gem counter shown by ChoseCharsManager.
		FindObjectOfType<ChoseCharsManager>().GemsText.text = PlayerPrefs.GetInt("gems").ToString();
		// Level purchases keep the shop open. The bounds check is needed because index may come
		// from a passive, equipment or inventory list rather than usableItems.
		bool levelBought = tab == shopTabs.Usables && index < ItemsDB.usableItems.Length && (ItemsDB.usableItems[index].itemClass == ItemsClasses._ADD_XP || ItemsDB.usableItems[index].itemClass == ItemsClasses._ADD_XP_GREAT);
		if(!levelBought)
		{
			// Every other confirmation closes the shop list.
			ShowShop(false);
		}
		DrawSlots();

		// Saved after any ShowShop reset, so a shop that stays open keeps its scroll position in
		// the rebuild below.
		containerY = ScrollContentTransform.localPosition.y;

		// Only the level purchase path leaves the shop active; its rows are rebuilt with the new
		// gem total.
		if(Shop.gameObject.activeInHierarchy)
		{
			UpdateShopDisplay();
		}
	}

	/// <summary>
	/// Dismisses all three confirmation dialogs without changing anything.
	/// </summary>
	public void CloseWarning()
	{
		BuyWarning.SetActive(false);
		BuyGoldWarning.SetActive(false);
		BuyGoldByGemsWarning.SetActive(false);
		DrawSlots();
	}


	//Pokupka zolota
	public void BuyGoldButton()
	{
		// Opens the gold purchase confirmation; BuyGold does the exchange.
		BuyGoldWarning.SetActive(true);
		UpdateShopDisplay();
	}
	/// <summary>
	/// Exchanges 100 gems for 15000 gold and refreshes both counters; UpdateShopDisplay only
	/// enables goldButton at 100 gems or more.
	/// </summary>
	public void BuyGold()
	{
		PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") - 100);
		PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + 15000);
		FindObjectOfType<ChoseCharsManager>().GemsText.text = PlayerPrefs.GetInt("gems").ToString();
		FindObjectOfType<ChoseCharsManager>().CoinsText.text = PlayerPrefs.GetInt("money").ToString();
		BuyGoldWarning.SetActive(false);
		UpdateShopDisplay();
		if(SFX)
		{
			SFX.PlaySFX(SfxGoldShop);
		}
		AdManager.PlayGamesSendEvent(EventGemsSpent, 100);
		AdManager.PlayGamesSendEvent(EventGoldBought, 15000);
	}

	//Obmen zolota na ksamen
	public void BuyGemsByGoldButton()
	{
		// Opens the gold-to-gems confirmation; BuyGemsByGold does the exchange.
		BuyGoldByGemsWarning.SetActive(true);
		UpdateShopDisplay();
	}
	/// <summary>
	/// Exchanges 15000 gold for 80 gems, mirroring the 15000 gold requirement that
	/// UpdateShopDisplay checks.
	/// </summary>
	public void BuyGemsByGold()
	{
		PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") + 80);
		PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") - 15000);
		FindObjectOfType<ChoseCharsManager>().GemsText.text = PlayerPrefs.GetInt("gems").ToString();
		FindObjectOfType<ChoseCharsManager>().CoinsText.text = PlayerPrefs.GetInt("money").ToString();
		BuyGoldByGemsWarning.SetActive(false);
		UpdateShopDisplay();
		if(SFX)
		{
			SFX.PlaySFX(SfxGoldShop);
		}
		AdManager.PlayGamesSendEvent(EventGemsExchanged, 80);
		AdManager.PlayGamesSendEvent(EventGoldSpent, 15000);
	}

	/// <summary>
	/// Called through PurchaseManager.OnPurchaseConsumable when a consumable purchase completes,
	/// and credits gems by product id.
	/// </summary>
	void IAP_BuyGems(PurchaseEventArgs args)
	{
		// Product ids map to gem amounts from 300 to 50000; an unknown id adds no gems, but the
		// rest of the method still runs.
		switch(args.purchasedProduct.definition.id )
		{
		case ("gems_pack_small"):
			PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") + 300);
			AdManager.PlayGamesSendEvent(EventGemsPurchased, 300);
			break;
		case ("gems_pack_middle"):
			PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") + 1000);
			AdManager.PlayGamesSendEvent(EventGemsPurchased, 1000);
			break;
		case ("gems_pack_large"):
			PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") + 3500);
			AdManager.PlayGamesSendEvent(EventGemsPurchased, 3500);
			break;
		case ("gems_pack_giant"):
			PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") + 15000);
			AdManager.PlayGamesSendEvent(EventGemsPurchased, 15000);
			break;
		case ("gems_pack_giant_max"):
			PlayerPrefs.SetInt("gems", PlayerPrefs.GetInt("gems") + 50000);
			AdManager.PlayGamesSendEvent(EventGemsPurchased, 50000);
			break;
		}
		// Any purchase stores "ads" as -1, which blanks the ad warning here and in ShowShop and
		// UpdateShopDisplay.
		PlayerPrefs.SetInt("ads", -1);
		FindObjectOfType<ChoseCharsManager>().GemsText.text = PlayerPrefs.GetInt("gems").ToString();
		BuyGemsAdsWarn.text = PlayerPrefs.GetInt("ads") == -1 || PlayerPrefs.GetInt("Ultimate") == 1 ? string.Empty : LanguageManager.Instance.GetTextValue("ui_adsWand");
		// With "ads" now -1, the panel stays visible only when "Ultimate" is 1.
		BuyGemsAdsWarn.transform.parent.gameObject.SetActive(PlayerPrefs.GetInt("ads") != -1 || PlayerPrefs.GetInt("Ultimate") == 1);
		UpdateShopDisplay();
	}
	/// <summary>
	/// Starts a rewarded ad. Nothing is granted here; the counter only limits how many times the
	/// button stays enabled.
	/// </summary>
	public void ShowRewardedVideo()
	{
		// The counter advances only when an ad is actually shown; after the fifth (counter 5) the
		// button and free label turn off.
		if(AdManager.Instance.RewardedReady)
		{
			rewardViewedCounter++;
			AdManager.Instance.ShowRewardBasedVideo();
		}
	}
}
