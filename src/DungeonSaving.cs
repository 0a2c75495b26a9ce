/*
 * Saves and restores a dungeon floor as four JSON files in the persistent data folder: player
 * state and equipment in _data0, plain scene objects in _data1, creatures in _data2 and inventory
 * in _data3. SaveFloor gathers every SavingObject in the scene, along with the player's stats,
 * items and equipment. Loading happens in two steps. LoadFloor reads all four files into fields
 * and sets the location and map type on the managers. LoadObjects later applies those fields to
 * the player and instantiates the saved objects, so it needs LoadFloor to have run first.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

using System.IO;
using System.Text;

public class DungeonSaving : MonoBehaviour
{
	GameManager GM;
	GenerationManager Gen;

	/// <summary>
	/// Player stats, transform, location and equipped item paths; SaveFloor or LoadFloor fills it
	/// and LoadObjects reads it.
	/// </summary>
	public Dung dung = new Dung();

    public List<DungItem> inventory;

    /// <summary>
    /// Plain objects and creatures are kept in separate lists so that creatures can also carry
    /// their level and current health.
    /// </summary>
    List<DungObject> DO;
    List<DungMob> DO_mob;

    /// <summary>
    /// Returns true only when all four files exist; a partial set counts as no save, because
    /// LoadFloor reads every one of them.
    /// </summary>
    public bool HaveSave()
    {
        string filePath0 = Path.Combine(Application.persistentDataPath + "/data/", "_data0.json");
		string filePath1 = Path.Combine(Application.persistentDataPath + "/data/", "_data1.json");
		string filePath2 = Path.Combine(Application.persistentDataPath + "/data/", "_data2.json");
		string filePath3 = Path.Combine(Application.persistentDataPath + "/data/", "_data3.json");

        if(File.Exists(filePath0) && File.Exists(filePath1) && File.Exists(filePath2) && File.Exists(filePath3))
            return true;
        else
            return false;
    }

	public void LoadFloor()
	{
		string filePath = Path.Combine(Application.persistentDataPath + "/data/", "_data0.json");
		// ReadAllBytes throws if a file is missing; HaveSave is the check that all four are
		// present.
		string jsonConvert = Encoding.UTF8.GetString(File.ReadAllBytes(filePath));

		dung = (Dung)JsonUtility.FromJson(jsonConvert, typeof(Dung) );

        filePath = Path.Combine(Application.persistentDataPath + "/data/", "_data1.json");
		jsonConvert = Encoding.UTF8.GetString(File.ReadAllBytes(filePath));

        DO = new List<DungObject>( JsonHelper.FromJson<DungObject>(jsonConvert) );

        filePath = Path.Combine(Application.persistentDataPath + "/data/", "_data2.json");
		jsonConvert = Encoding.UTF8.GetString(File.ReadAllBytes(filePath));

        DO_mob = new List<DungMob>(JsonHelper.FromJson<DungMob>(jsonConvert));

        filePath = Path.Combine(Application.persistentDataPath + "/data/", "_data3.json");
		jsonConvert = Encoding.UTF8.GetString(File.ReadAllBytes(filePath));

        inventory = new List<DungItem>(JsonHelper.FromJson<DungItem>(jsonConvert));

        // The managers are looked up on first use, because LoadFloor can be the first method
        // called on this component.
        if (!GM) GM = FindObjectOfType<GameManager>();
        if (!Gen) Gen = FindObjectOfType<GenerationManager>();

        // Location and map type were stored as ints and are cast back to their enums here.
        GM.location = (Locations)dung.location;
        Gen.mapType = (C.MapTypes)dung.locationGen;
	}

    public void LoadObjects()
    {
        if (!GM) GM = FindObjectOfType<GameManager>();
        // If the manager has no player yet, the Character on the PlayerController is used instead.
        if(GM.playerChar == null) GM.playerChar = FindObjectOfType<PlayerController>().GetComponent<Character>();

        GM.playerChar.transform.position = dung.position;
        GM.playerChar.transform.rotation = dung.rotation;

        GM.playerChar.FullHP = false;
        GM.playerChar.HP_cur = dung.hp_cur;
        GM.playerChar.ST_cur = dung.mp_cur;
        GM.playerChar.xp_cur = dung.xp_cur;

        // Each saved path is loaded from Resources, and the Item component of the loaded prefab
        // asset is added to the inventory; no instance is created.
        for(int i = 0; i < inventory.Count; i++)
        {
            GM.playerChar.inventory.Add( ( Resources.Load( inventory[i].path ) as GameObject ).GetComponent<Item>() );
        }

        // A slot is equipped only when its saved path is non-empty.
        if(!string.IsNullOrEmpty(dung.head.path)) GM.Inventory.EquipItem( ( Resources.Load( dung.head.path ) as GameObject ).GetComponent<ItemHead>() );
        if(!string.IsNullOrEmpty(dung.body.path)) GM.Inventory.EquipItem( ( Resources.Load( dung.body.path ) as GameObject ).GetComponent<ItemBody>() );
        if(!string.IsNullOrEmpty(dung.weapon.path)) GM.Inventory.EquipItem( ( Resources.Load( dung.weapon.path ) as GameObject ).GetComponent<ItemWeapon>() );
        if(!string.IsNullOrEmpty(dung.shieldWeapon.path)) GM.Inventory.EquipItem( ( Resources.Load( dung.shieldWeapon.path ) as GameObject ).GetComponent<ItemWeapon>() );
        // A saved shield is skipped when the player's class is berserker.
        if(!string.IsNullOrEmpty(dung.shield.path) && GM.playerChar.charClass != CharacterClasses.BERSERKER) GM.Inventory.EquipItem( ( Resources.Load( dung.shield.path ) as GameObject ).GetComponent<ItemShield>() );

        foreach (var o in DO)
        {
            // Plain objects are recreated from their Resources path at the stored position and
            // rotation.
            Instantiate(Resources.Load(o.path), o.position, o.rotation);
        }

        foreach (var o in DO_mob)
        {
            var g = Instantiate(Resources.Load(o.path), o.position, o.rotation) as GameObject;

            // The level is set before Init and the saved health is assigned after it, so the
            // creature ends up with the stored HP_cur.
            g.GetComponent<Creature>().lvl = o.lvl;
            g.GetComponent<Creature>().FullHP = false;
            g.GetComponent<Creature>().Init();
            g.GetComponent<Creature>().HP_cur = o.hp_cur;

            // Every restored creature is registered with the manager and added to its count.
            GM.mobsGo.Add(g);
		    GM.mobsCount++;
        }
        // If the floor has no creatures, a player below maximum health is healed to full.
        if(GM.mobsCount == 0 && GM.playerChar.HP_cur < GM.playerChar.HP_max)GM.playerChar.HP_cur = GM.playerChar.HP_max;
    }

    public void SaveFloor()
    {
        if(!GM) GM = FindObjectOfType<GameManager>();
        if(!Gen) Gen = FindObjectOfType<GenerationManager>();
        if(GM.playerChar == null) GM.playerChar = FindObjectOfType<PlayerController>().GetComponent<Character>();

        // A new Dung replaces the previous one so that no values from an earlier save carry over.
        dung = new Dung();

		dung.location = (int)GM.location;
        dung.locationGen = (int)Gen.mapType;

        dung.hp_cur = (int)GM.playerChar.HP_cur;
        // The cast truncates, so a health of 0.4 becomes 0, and 0 is then stored as 1; a loaded
        // floor never starts the player at zero health.
        if (dung.hp_cur == 0) dung.hp_cur = 1;
        dung.mp_cur = (int)GM.playerChar.ST_cur;
        dung.xp_cur = (int)GM.playerChar.xp_cur;

        dung.position = GM.playerChar.transform.position;
        dung.rotation = GM.playerChar.transform.rotation;

        inventory = new List<DungItem>();

        var SO = FindObjectsOfType<SavingObject>();

        DO = new List<DungObject>();
        DO_mob = new List<DungMob>();

        foreach (var o in SO)
        {
            // SavingObjects that have a Creature go to the creature list with their level and
            // health; all others go to the plain object list.
            if(o.GetComponent<Creature>()) DO_mob.Add(new DungMob(o.transform, o.path, o.GetComponent<Creature>().lvl, o.GetComponent<Creature>().HP_cur));
            else DO.Add(new DungObject(o.transform, o.path));
        }

        foreach(var o in GM.playerChar.inventory)
        {
            // Inventory entries that are null or have no SavingObject are not saved.
            if(o != null && o.GetComponent<SavingObject>()) inventory.Add(new DungItem(o.GetComponent<SavingObject>().path));
        }

        // Empty slots are stored as null; an equipped item needs a SavingObject for its path to be
        // read.
        dung.head = GM.playerChar.Head != null ? new DungItem(GM.playerChar.Head.GetComponent<SavingObject>().path) : null;
        dung.body = GM.playerChar.Body != null ? new DungItem(GM.playerChar.Body.GetComponent<SavingObject>().path) : null;
        dung.weapon = GM.playerChar.Weapon != null ? new DungItem(GM.playerChar.Weapon.GetComponent<SavingObject>().path) : null;
        dung.shieldWeapon = GM.playerChar.ShieldWeapon != null ? new DungItem(GM.playerChar.ShieldWeapon.GetComponent<SavingObject>().path) : null;
        dung.shield = GM.playerChar.Shield != null ? new DungItem(GM.playerChar.Shield.GetComponent<SavingObject>().path) : null;

        var obj = JsonHelper.ToJson<DungObject>(DO.ToArray());
        var itm = JsonHelper.ToJson<DungItem>(inventory.ToArray());
        var mob = JsonHelper.ToJson<DungMob>(DO_mob.ToArray());
        
        var pst = JsonUtility.ToJson(dung);

        string filePath = Path.Combine(Application.persistentDataPath + "/data/", "_data1.json");
        // The data folder is created before the first file is written.
        if (!Directory.Exists(Application.persistentDataPath + "/data/")) Directory.CreateDirectory(Application.persistentDataPath + "/data/");

        File.WriteAllBytes(filePath, Encoding.UTF8.GetBytes(obj));

        filePath = Path.Combine(Application.persistentDataPath + "/data/", "_data2.json");

        File.WriteAllBytes(filePath, Encoding.UTF8.GetBytes(mob));

        filePath = Path.Combine(Application.persistentDataPath + "/data/", "_data3.json");

        File.WriteAllBytes(filePath, Encoding.UTF8.GetBytes(itm));

        filePath = Path.Combine(Application.persistentDataPath + "/data/", "_data0.json");

        File.WriteAllBytes(filePath, Encoding.UTF8.GetBytes(pst));

		Debug.Log("Path: " + filePath);
    }
}
