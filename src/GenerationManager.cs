using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a dungeon floor from a seed: rooms joined by corridors, walls around every floor cell,
/// then the player, stairs, containers, usable objects, spawners and mobs on free floor cells.
/// Cell (x, y) sits at world point (x, y). Town, tutorial, arenas and side rooms are hand-made:
/// there it only places the player and reports mapType and size.
/// </summary>
public class GenerationManager : MonoBehaviour
{
    /// <summary>
    /// Stored as JSON in PlayerPrefs "SeedJSON"; the same record rebuilds the same layout.
    /// </summary>
    [System.Serializable]
    public class Generation
    {
        public int seed;
        public int sizeX, sizeY;
    }

    public C.MapTypes mapType;
    public C.MapSizes mapSize = C.MapSizes.small;
    public Generation GEN = new Generation();

    [Header("Cells")]
    public GameObject[] walls;
    public GameObject[] floors;

    [Header("Objects")]
    public GameObject stairs;
    public GameObject[] containers;
    public GameObject[] usableObjects;
    public GameObject[] spawners;
    public GameObject[] mobs;
    /// <summary>
    /// One per class, indexed by PlayerPrefs "curChar".
    /// </summary>
    public GameObject[] players;
    /// <summary>
    /// Player start in hand-made scenes; this object's position when unset.
    /// </summary>
    public Transform playerStart;

    [Header("Amounts")]
    public int roomsNumber = 8;
    public int containersNumber = 5;
    public int usablesNumber = 2;
    public int spawnersNumber = 1;
    public int mobsNumber = 10;
    [Range(0, 1)]
    public float eliteChance = 0.1f;

    GameManager GM;
    C.TileTypes[,] map;
    System.Random rnd;
    bool resume;
    List<Vector2> free;
    List<Mob> elites = new List<Mob>();

    void Awake()
    {
        GM = FindObjectOfType<GameManager>();

        if (!Generated)
        {
            GEN.sizeX = GEN.sizeY = (int)mapSize;
            PlacePlayer(playerStart ? playerStart.position : transform.position);
            // Arenas build their own grid in GameManager.
            if (!GM.BossArena)
                GenerateGrid();
            return;
        }

        // A kept seed means this floor is entered again; with a save its saved objects come back
        // from DungeonSaving instead of being placed anew.
        DungeonSaving saving = FindObjectOfType<DungeonSaving>();
        if (PlayerPrefs.HasKey("SeedJSON"))
        {
            GEN = JsonUtility.FromJson<Generation>(PlayerPrefs.GetString("SeedJSON"));
            resume = saving.HaveSave();
        }
        else
        {
            GEN.seed = Random.Range(0, int.MaxValue);
            GEN.sizeX = GEN.sizeY = (int)mapSize;
            PlayerPrefs.SetString("SeedJSON", JsonUtility.ToJson(GEN));
        }

        Build();

        if (resume)
        {
            saving.LoadFloor();
            saving.LoadObjects();
        }
        if (elites.Count > 0)
            StartCoroutine(MakeElites());
    }

    /// <summary>
    /// Only the dungeon themes are generated.
    /// </summary>
    bool Generated
    {
        get
        {
            return mapType == C.MapTypes.CATACOMBS || mapType == C.MapTypes.PRISON || mapType == C.MapTypes.CRYPT
                || mapType == C.MapTypes.TOMB || mapType == C.MapTypes.WATERDUNG || mapType == C.MapTypes.RUINs;
        }
    }

    void Build()
    {
        rnd = new System.Random(GEN.seed);
        map = new C.TileTypes[GEN.sizeX, GEN.sizeY];

        // Rooms stay two cells off the edge, so the walls around them never reach the border.
        // Each room is joined to the one before, so every floor cell is reachable.
        List<Vector2> rooms = new List<Vector2>();
        for (int i = 0; i < 100 && rooms.Count < roomsNumber; i++)
        {
            int w = rnd.Next(4, 9), h = rnd.Next(4, 9);
            int x = rnd.Next(2, GEN.sizeX - w - 2), y = rnd.Next(2, GEN.sizeY - h - 2);
            if (!IsEmpty(x - 1, y - 1, w + 2, h + 2))
                continue;
            Carve(x, y, w, h);
            Vector2 center = new Vector2(x + w / 2, y + h / 2);
            if (rooms.Count > 0)
                Corridor(rooms[rooms.Count - 1], center);
            rooms.Add(center);
        }

        for (int x = 0; x < GEN.sizeX; x++)
        {
            for (int y = 0; y < GEN.sizeY; y++)
            {
                if (map[x, y] == C.TileTypes.empty && NearFloor(x, y))
                    map[x, y] = C.TileTypes.wall;
                if (map[x, y] != C.TileTypes.empty)
                    Place(map[x, y] == C.TileTypes.wall ? walls : floors, new Vector2(x, y));
            }
        }
        GenerateGrid();

        // Objects go on shuffled floor cells away from the first room, where the player starts;
        // the stairs go to the centre of the last room.
        free = new List<Vector2>();
        for (int x = 0; x < GEN.sizeX; x++)
            for (int y = 0; y < GEN.sizeY; y++)
                if (map[x, y] == C.TileTypes.floor && Vector2.Distance(new Vector2(x, y), rooms[0]) > 4)
                    free.Add(new Vector2(x, y));
        for (int i = free.Count - 1; i > 0; i--)
        {
            int j = rnd.Next(i + 1);
            Vector2 t = free[i];
            free[i] = free[j];
            free[j] = t;
        }
        free.Remove(rooms[rooms.Count - 1]);

        PlacePlayer(rooms[0]);
        Place(new GameObject[] { stairs }, rooms[rooms.Count - 1]);
        for (int i = 0; i < containersNumber; i++)
            Place(containers, TakeCell());
        for (int i = 0; i < usablesNumber; i++)
            Place(usableObjects, TakeCell());
        for (int i = 0; i < spawnersNumber; i++)
            Place(spawners, TakeCell());

        int lvl = PlayerPrefs.GetInt("realDeep") + PlayerPrefs.GetInt("curDeep", 1);
        for (int i = 0; i < mobsNumber; i++)
        {
            bool elite = rnd.NextDouble() < eliteChance;
            GameObject g = Place(mobs, TakeCell());
            if (g == null)
                continue;
            g.GetComponent<Creature>().lvl = lvl;
            GM.mobsGo.Add(g);
            GM.mobsCount++;
            if (elite)
                elites.Add(g.GetComponent<Mob>());
        }
    }

    bool IsEmpty(int x, int y, int w, int h)
    {
        for (int i = x; i < x + w; i++)
            for (int j = y; j < y + h; j++)
                if (map[i, j] != C.TileTypes.empty)
                    return false;
        return true;
    }

    void Carve(int x, int y, int w, int h)
    {
        for (int i = x; i < x + w; i++)
            for (int j = y; j < y + h; j++)
                map[i, j] = C.TileTypes.floor;
    }

    /// <summary>
    /// Two cells wide: along x at the start's row, then along y at the end's column.
    /// </summary>
    void Corridor(Vector2 from, Vector2 to)
    {
        int x0 = (int)from.x, y0 = (int)from.y, x1 = (int)to.x, y1 = (int)to.y;
        Carve(Mathf.Min(x0, x1), y0, Mathf.Abs(x1 - x0) + 2, 2);
        Carve(x1, Mathf.Min(y0, y1), 2, Mathf.Abs(y1 - y0) + 2);
    }

    bool NearFloor(int x, int y)
    {
        for (int i = Mathf.Max(x - 1, 0); i <= Mathf.Min(x + 1, GEN.sizeX - 1); i++)
            for (int j = Mathf.Max(y - 1, 0); j <= Mathf.Min(y + 1, GEN.sizeY - 1); j++)
                if (map[i, j] == C.TileTypes.floor)
                    return true;
        return false;
    }

    Vector2 TakeCell()
    {
        Vector2 cell = free[free.Count - 1];
        free.RemoveAt(free.Count - 1);
        return cell;
    }

    /// <summary>
    /// Places one of the prefabs at the cell. The choice is drawn even when nothing is placed, so
    /// a resumed floor, which leaves out the saved objects, keeps every other object where it was.
    /// </summary>
    GameObject Place(GameObject[] prefabs, Vector2 cell)
    {
        if (prefabs.Length == 0)
            return null;
        GameObject prefab = prefabs[rnd.Next(prefabs.Length)];
        if (resume && prefab.GetComponent<SavingObject>())
            return null;
        return Instantiate(prefab, cell, Quaternion.identity);
    }

    /// <summary>
    /// The player outlives scene loads; a new one of the chosen class is made when none exists.
    /// </summary>
    void PlacePlayer(Vector2 position)
    {
        PlayerController pc = FindObjectOfType<PlayerController>();
        if (pc == null)
            Instantiate(players[PlayerPrefs.GetInt("curChar")], position, Quaternion.identity);
        else
            pc.transform.position = position;
    }

    /// <summary>
    /// Enemies' paths need the grid; it is read after the walls are placed.
    /// </summary>
    void GenerateGrid()
    {
        WorldGrid WG = FindObjectOfType<WorldGrid>();
        WG.InitGrid(GEN.sizeX, GEN.sizeY);
        WG.GenerateGrid(GEN.sizeX, GEN.sizeY);
    }

    /// <summary>
    /// GetUpper needs the mob's controller, which its Init sets at Start, so elites are made a
    /// frame later and refilled to their doubled HP.
    /// </summary>
    IEnumerator MakeElites()
    {
        yield return null;
        foreach (Mob m in elites)
        {
            m.SendMessage("GetUpper");
            m.HP_cur = m.HP_max;
        }
    }
}
