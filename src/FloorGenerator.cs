/*
 * Lays out the level once as a list of segment lengths, then spawns tiles from that list a few at
 * a time as the player moves forward. Start first parses the patterns text into per-mission item
 * patterns, tutorials and transitions. It then picks the patterns whose difficulty fits the
 * mission and builds the first tiles. Each frame, Update builds one more tile for every tile
 * passed and despawns tiles far behind. The tile list, the plan and the nextSegment/nextZ cursor
 * are shared by Build, BuildNext, Clear and the position queries, so the tile list must be empty
 * before Build runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

// Builds the current mission's level ahead of the player from the patterns file, returns what is behind
// to the pools: a start tile, chunks of pattern tiles with a transition between them in the Mountains,
// the level end; as Mission.MissionLength counts.
public class FloorGenerator : MonoBehaviour
{
    /// <summary>
    /// Row r of a tile sits at start + r * 1.5625, so row 32 would reach the next 50-long tile.
    /// BuildNext recognises a transition only by its plan length, so TileLength and
    /// TransitionLength must stay different.
    /// </summary>
    public const float TileLength = 50f, TransitionLength = 30f, RowLength = 1.5625f;

    /// <summary>
    /// Set in Awake, so other scripts reach the last generator that woke.
    /// </summary>
    public static FloorGenerator Instance;

    public SettingManager settingManager;
    public string patternsFile = "Patterns";
    // x between pattern columns; the player's lanes are the middle three
    public float columnWidth = 2f;
    // the pattern difficulty aimed at is missionDiffAdd + difficultyStep per mission difficulty
    public int difficultyStep = 200, difficultyWindow = 300;
    /// <summary>
    /// Build spawns tilesAhead + 1 tiles, four by default, and each tile passed adds one more, so
    /// that many stay ahead. keepBehind is how far past a tile's end the player must be before it
    /// despawns.
    /// </summary>
    public int tilesAhead = 3;
    public float keepBehind = 20f, decorationX = 9f, cloudHeight = 14f;

    [HideInInspector]
    public bool isTutorial;
    [HideInInspector]
    public bool initComplete;

    class Tile
    {
        /// <summary>
        /// World z of the tile's ends; end - start is this tile's plan entry.
        /// </summary>
        public float start, end;
        public string id;
        public Transform floor;
        /// <summary>
        /// Null when the floor has no ColliderSpawnCheck; Update then uses the player's z against
        /// start instead.
        /// </summary>
        public ColliderSpawnCheck check;
        /// <summary>
        /// passed makes each tile trigger BuildNext only once; transition marks the tiles
        /// GroundHeight reads.
        /// </summary>
        public bool passed, transition;
        /// <summary>
        /// Everything spawned for the tile besides its floor, despawned together with it.
        /// </summary>
        public List<Transform> items = new List<Transform>();
    }

    // the common patterns are under mission -1
    readonly Dictionary<int, List<ItemPattern>> patterns = new Dictionary<int, List<ItemPattern>>();
    readonly List<TutorialPattern> tutorials = new List<TutorialPattern>();
    readonly List<TransitionPattern> transitions = new List<TransitionPattern>();
    /// <summary>
    /// Filled by MatchPatterns and read by NextPattern, so MatchPatterns must run before the first
    /// Build.
    /// </summary>
    List<ItemPattern> matchingCommon, matchingMission;
    // a transition's bare ramp, the ground the player runs on there
    readonly LineItem[] ramp = new TransitionPattern().Lines;
    readonly List<Tile> tiles = new List<Tile>();
    // tile lengths: the start tile, patterns and transitions, the level end
    readonly List<float> plan = new List<float>();
    /// <summary>
    /// An item type may have several prefabs; PlaceItems picks one at random each time.
    /// </summary>
    readonly Dictionary<Item.TypeItem, List<Transform>> prefabs = new Dictionary<Item.TypeItem, List<Transform>>();
    Transform patternStartPrefab;
    Mission mission;
    SettingItem settingItem;
    TutorialPattern tutorial;
    /// <summary>
    /// Cursor into plan, count of pattern tiles handed out so far, and the z where the next tile
    /// begins; Build resets all three.
    /// </summary>
    int nextSegment, nextPattern;
    float nextZ;

    public Transform CurrentFloorTransform
    {
        get { return settingItem.floorPrefab.transform; }
    }

    public Transform CurrentTransitionTransform
    {
        get { return settingItem.transitionPrefab.transform; }
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        mission = MissionManager.Instance.Current;
        // A mission whose setting has no entry falls back to the first setting item.
        settingItem = settingManager.items.Find(x => x.setting == mission.setting) ?? settingManager.items[0];
        PreloadSetting();
        LoadPatterns();
        // a mission's tutorial pattern plays on its first play only
        tutorial = mission.IsMissionCompleted ? null : tutorials.Find(x => x.missionIndex == mission.missionIndex);
        isTutorial = tutorial != null;
        float tutorialZ = 0f;
        plan.Add(TileLength);
        for (int c = 0; c < mission.numberOfChunks; c++)
        {
            // Transitions go only between chunks, never before the first. With 2 chunks of 3 in
            // the Mountains the plan is 50, 50 50 50, 30, 50 50 50, 50.
            if (c > 0 && mission.setting == Setting.Mountains)
                plan.Add(TransitionLength);
            for (int p = 0; p < mission.chunkLength; p++)
            {
                // In that plan a tutorial at position 4 (chunk 1, pattern 1) gets tutorialZ 280,
                // the sum of the six entries before it.
                if (isTutorial && tutorial.positionInLevel == c * mission.chunkLength + p)
                    tutorialZ = plan.Sum();
                plan.Add(TileLength);
            }
        }
        plan.Add(TileLength);
        MatchPatterns();
        Build();
        if (isTutorial)
        {
            TutorialController tc = Controller.instace.gameObject.AddComponent<TutorialController>();
            tc.pattern = tutorial;
            tc.patternPosition = tutorialZ;
            // The TutorialController gets the pattern and its z, which Build leaves unchanged.
            tc.showEndText = tutorial.positionInLevel == 0;
        }
        initComplete = true;
    }

    void PreloadSetting()
    {
        // The level pool is cleared only when the setting changes, so replays in the same setting
        // reuse what is pooled.
        if (PoolManagerHelper.CurrentLevelPoolSetting != settingItem.setting)
        {
            PoolManagerHelper.ClearLevelPool();
            PoolManagerHelper.CurrentLevelPoolSetting = settingItem.setting;
        }
        int i = settingManager.items.IndexOf(settingItem);
        // preloadCount is indexed like settingManager.items; settings beyond its length preload 3
        // of each item.
        PoolManagerHelper.LevelPreload(settingItem.itemsPrefabs, i < settingManager.preloadCount.Count ? settingManager.preloadCount[i] : 3);
        PoolManagerHelper.LevelPreload(new List<GameObject> { settingItem.floorPrefab, settingItem.transitionPrefab, settingItem.levelEndPrefab }, 2);
        foreach (GameObject go in settingItem.itemsPrefabs)
        {
            Item item = go.GetComponent<Item>();
            if (item != null)
            {
                AddPrefab(item.typeItem, go.transform);
                // one prefab shows either a thin or a thick obstacle
                if (go.GetComponent<ThinThickObstacle>() != null)
                    AddPrefab(item.typeItem == Item.TypeItem.ThinObstacle ? Item.TypeItem.ThickObstacle : Item.TypeItem.ThinObstacle, go.transform);
            }
            else if (go.GetComponent<PatternStart>() != null)
            {
                // PatternStart returns itself to the Floor pool
                patternStartPrefab = go.transform;
                PoolManagerHelper.Preload(go.transform, 2);
            }
        }
    }

    void AddPrefab(Item.TypeItem type, Transform prefab)
    {
        if (!prefabs.ContainsKey(type))
            prefabs[type] = new List<Transform>();
        prefabs[type].Add(prefab);
    }

    // The file's lines: "key C TYPE HEIGHT" names a cell character; "pattern", "tutorial" (with its
    // "inputs" and "bonuses") and "transition" begin a pattern; "ROW CELLS" or "FROM-TO CELLS" fill
    // its rows; '#' begins a comment. Patterns.txt tells more.
    void LoadPatterns()
    {
        TextAsset asset = Resources.Load(patternsFile) as TextAsset;
        Dictionary<char, ItemInfo> keys = new Dictionary<char, ItemInfo>();
        LineItem[] lines = null;
        TutorialPattern t = null;
        foreach (string raw in asset.text.Split('\n'))
        {
            // Text after '#' is dropped, and the rest is split on spaces, tabs and a trailing
            // '\r', so blank and comment-only lines give no words.
            string[] w = raw.Split('#')[0].Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
                continue;
            switch (w[0])
            {
                case "key":
                    // The key character is the first character of the second word; a later key
                    // with the same character replaces the earlier one.
                    keys[w[1][0]] = new ItemInfo { Type = (int)ParseType(w[2]), Height = Number(w[3]) };
                    break;
                case "pattern":
                    ItemPattern p = new ItemPattern { name = w[1], id = w[1], difficulty = int.Parse(w[2]) };
                    p.canBeMirrored = Array.IndexOf(w, "nomirror") < 0;
                    int m;
                    // The optional fourth word is a mission index, and any other word there leaves
                    // the pattern common. For example, "pattern A 300 nomirror" goes under -1,
                    // while "pattern B 300 2" goes to mission 2.
                    if (w.Length < 4 || !int.TryParse(w[3], out m))
                        m = -1;
                    if (!patterns.ContainsKey(m))
                        patterns[m] = new List<ItemPattern>();
                    patterns[m].Add(p);
                    // lines points at the pattern just begun, so the row lines that follow fill
                    // the latest pattern, tutorial or transition.
                    lines = p.Lines;
                    break;
                case "tutorial":
                    t = new TutorialPattern { missionIndex = int.Parse(w[1]), positionInLevel = int.Parse(w[2]), name = w[3], id = w[3],
                        bonuses = new List<Item.TypeItem>(), bonusPositions = new List<float>(),
                        requiredInputs = new List<Controller.DirectionInput>(), requiredInputPositions = new List<float>() };
                    tutorials.Add(t);
                    lines = t.Lines;
                    break;
                case "transition":
                    transitions.Add(new TransitionPattern { name = w[1] });
                    lines = transitions[transitions.Count - 1].Lines;
                    break;
                case "inputs":
                case "bonuses":
                    // Each word is NAME:POSITION. A name that parses as a direction becomes a
                    // required input and any other name an item type, so either keyword accepts
                    // both kinds.
                    for (int i = 1; i < w.Length; i++)
                    {
                        string[] pair = w[i].Split(':');
                        Controller.DirectionInput input;
                        if (Enum.TryParse(pair[0], out input))
                        {
                            t.requiredInputs.Add(input);
                            t.requiredInputPositions.Add(Number(pair[1]));
                        }
                        else
                        {
                            t.bonuses.Add(ParseType(pair[0]));
                            t.bonusPositions.Add(Number(pair[1]));
                        }
                    }
                    break;
                default:
                    string[] range = w[0].Split('-');
                    // "3-5" fills rows 3 to 5, and "7" fills row 7 alone because its first and
                    // last parts are the same. Every row in the range gets the same cells, one
                    // character per lane, and characters without a key leave the cell as it was.
                    for (int r = int.Parse(range[0]); r <= int.Parse(range[range.Length - 1]); r++)
                        for (int c = 0; c < ItemPattern.LANES_COUNT; c++)
                        {
                            ItemInfo key;
                            if (keys.TryGetValue(w[1][c], out key))
                            {
                                lines[r][c].Type = key.Type;
                                // on a transition the item stands on the ramp
                                lines[r][c].Height += key.Height;
                            }
                        }
                    break;
            }
        }
    }

    static float Number(string s)
    {
        // With the invariant culture, '.' is the decimal point whatever the device's locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static Item.TypeItem ParseType(string name)
    {
        // Enum.Parse throws on a name that is not an Item.TypeItem, which stops the load.
        return (Item.TypeItem)Enum.Parse(typeof(Item.TypeItem), name);
    }

    public void GetMatchingPatterns()
    {
        MatchPatterns();
        // a difficulty chosen at the start builds the level again with the new patterns
        if (initComplete && Controller.instace.transform.position.z < TileLength / 2f)
        {
            Clear();
            Build();
        }
    }

    void MatchPatterns()
    {
        mission = MissionManager.Instance.Current;
        // For example, missionDiffAdd 100 at difficulty 2 with the default step gives 100 + 2 *
        // 200 = 500, clamped to the pattern difficulty range.
        int target = Mathf.Clamp(mission.missionDiffAdd + (int)mission.missionDifficulty * difficultyStep, ItemPattern.MIN_DIFFICULTY, ItemPattern.MAX_DIFFICULTY);
        matchingMission = Match(mission.missionIndex, target);
        matchingCommon = Match(-1, target);
        // This fallback needs at least one common pattern in the file.
        if (matchingCommon.Count == 0)
            matchingCommon = patterns[-1];
    }

    // those in the window below the target, else all easier ones
    List<ItemPattern> Match(int missionIndex, int target)
    {
        List<ItemPattern> list;
        if (!patterns.TryGetValue(missionIndex, out list))
            return new List<ItemPattern>();
        // With target 500 and the default window this keeps difficulties 200 to 500. If none fit,
        // it takes everything up to 500; a mission with no patterns gets an empty list.
        List<ItemPattern> result = list.FindAll(p => p.difficulty <= target && p.difficulty >= target - difficultyWindow);
        return result.Count > 0 ? result : list.FindAll(p => p.difficulty <= target);
    }

    ItemPattern NextPattern()
    {
        // nextPattern counts pattern tiles only, so positionInLevel indexes among them, leaving
        // out the start tile and transitions. It advances only while a tutorial exists, the only
        // time it is read.
        if (tutorial != null && tutorial.positionInLevel == nextPattern++)
            return tutorial;
        // commonPatternChance percent common patterns, the rest the mission's own
        List<ItemPattern> list = matchingMission.Count == 0 || Random.Range(0, 100) < mission.commonPatternChance ? matchingCommon : matchingMission;
        if (list.Count == 0)
            return null;
        ItemPattern p = list[Random.Range(0, list.Count)];
        // Half of the mirrorable picks come back mirrored: column c of the copy takes column
        // LANES_COUNT - 1 - c, so the outer lanes swap. The id suffix lets GetPatternIdAtPosition
        // tell the two apart.
        if (!p.canBeMirrored || Random.Range(0, 2) == 0)
            return p;
        ItemPattern mirrored = p.Clone();
        mirrored.id = p.id + "_mirrored";
        for (int r = 0; r < ItemPattern.ITEMS_COUNT; r++)
            for (int c = 0; c < ItemPattern.LANES_COUNT; c++)
                mirrored[r][c] = p[r][ItemPattern.LANES_COUNT - 1 - c];
        return mirrored;
    }

    void Build()
    {
        // Restarts at the plan's first segment and builds tilesAhead + 1 tiles; callers clear any
        // old tiles first.
        nextSegment = nextPattern = 0;
        nextZ = 0f;
        for (int i = 0; i <= tilesAhead; i++)
            BuildNext();
    }

    void BuildNext()
    {
        // Past the plan's last segment nothing more is built, so passes late in the level do
        // nothing here.
        if (nextSegment >= plan.Count)
            return;
        bool transition = plan[nextSegment] == TransitionLength;
        Tile tile = new Tile { start = nextZ, end = nextZ + plan[nextSegment++], transition = transition };
        // After the increment, nextSegment equal to plan.Count marks the final segment, which gets
        // the level end prefab and no items or decoration.
        if (nextSegment == plan.Count)
            tile.floor = PoolManagerHelper.Spawn(settingItem.levelEndPrefab.transform, new Vector3(0f, 0f, nextZ), true);
        else
        {
            tile.floor = PoolManagerHelper.SpawnFloor(nextZ, transition);
            // nextSegment > 1 skips segment 0, the start tile, which is only decorated. Each
            // pattern tile also gets a PatternStart at its start, even when no pattern was found.
            if (!transition && nextSegment > 1)
            {
                ItemPattern p = NextPattern();
                if (p != null)
                {
                    tile.id = p.id;
                    PlaceItems(tile, p.Lines, p is TutorialPattern);
                }
                if (patternStartPrefab != null)
                    tile.items.Add(PoolManagerHelper.Spawn(patternStartPrefab, new Vector3(0f, 0f, nextZ), false));
            }
            else if (transition && transitions.Count > 0)
                PlaceItems(tile, transitions[Random.Range(0, transitions.Count)].Lines, false);
            Decorate(tile);
        }
        // The check's flag starts unset and is given the tile's end; Update reads the flag to
        // decide when the tile is passed.
        tile.check = tile.floor.GetComponentInChildren<ColliderSpawnCheck>();
        if (tile.check != null)
        {
            tile.check.isCollision = false;
            tile.check.nextPos = tile.end;
        }
        nextZ = tile.end;
        tiles.Add(tile);
    }

    void PlaceItems(Tile tile, LineItem[] lines, bool tutorialItems)
    {
        BonusGenerator bonuses = GameController.instace.bonusGenerator;
        for (int r = 0; r < lines.Length; r++)
            for (int c = 0; c < ItemPattern.LANES_COUNT; c++)
            {
                ItemInfo info = lines[r][c];
                Item.TypeItem type = (Item.TypeItem)info.Type;
                // Bonus types are the enum range ItemJump to MagicBox plus RandomBonus. A
                // RandomBonus is replaced by a type the BonusGenerator picks before the checks
                // below.
                bool bonus = type >= Item.TypeItem.ItemJump && type <= Item.TypeItem.MagicBox || type == Item.TypeItem.RandomBonus;
                if (type == Item.TypeItem.RandomBonus)
                    type = bonuses.GetRandomBonus();
                // a tutorial's own bonuses always stand
                if (bonus && !tutorialItems && !bonuses.CanGenerateBonus(type))
                    continue;
                List<Transform> list;
                // Types with no prefab in this setting are skipped without error.
                if (!prefabs.TryGetValue(type, out list))
                    continue;
                // x = (c - 2) * columnWidth centres column 2: with width 2, column 0 lands at -4
                // and column 2 at 0. y is the cell height, which on transitions already includes
                // the ramp.
                Vector3 pos = new Vector3((c - 2) * columnWidth, info.Height, tile.start + r * RowLength);
                Transform t = PoolManagerHelper.Spawn(list[Random.Range(0, list.Count)], pos, true);
                tile.items.Add(t);
                ThinThickObstacle thinThick = t.GetComponent<ThinThickObstacle>();
                if (thinThick != null)
                {
                    // The item type decides which of the prefab's two variants shows.
                    thinThick.Activate(type == Item.TypeItem.ThickObstacle);
                    // the variants are items of their own that the pool does not tell
                    thinThick.thinObject.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
                    thinThick.thickObject.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
                }
                if (bonus)
                {
                    // Registered bonuses are dropped from the generator again through RemoveBonus
                    // when their tile despawns.
                    bonuses.AddLastGeneratedBonus(type, t);
                    if (type == Item.TypeItem.MagicBox)
                        GameController.instace.isMagicBoxGenerated = true;
                }
            }
    }

    void Decorate(Tile tile)
    {
        // Side decorations go 9 to one random side, the others twice as far on the opposite side
        // (18 or -18), and clouds anywhere from -18 to 18 at height 14.
        float side = Random.Range(0, 2) == 0 ? -decorationX : decorationX;
        Spawn(tile, settingItem.sideDecorationsPrefabs, side, 0f);
        Spawn(tile, settingItem.decorationsPrefabs, -2f * side, 0f);
        Spawn(tile, settingItem.cloudsPrefabs, Random.Range(-2f, 2f) * decorationX, cloudHeight);
    }

    void Spawn(Tile tile, List<GameObject> list, float x, float y)
    {
        if (list.Count > 0)
            tile.items.Add(PoolManagerHelper.Spawn(list[Random.Range(0, list.Count)].transform, new Vector3(x, y, tile.start + Random.Range(0f, 30f)), true));
    }

    void Update()
    {
        if (!initComplete || Controller.instace == null)
            return;
        float z = Controller.instace.transform.position.z;
        // passing a tile's spawn check builds one more tile ahead
        for (int i = 0; i < tiles.Count; i++)
            if (!tiles[i].passed && (tiles[i].check != null ? tiles[i].check.isCollision : z >= tiles[i].start))
            {
                tiles[i].passed = true;
                BuildNext();
            }
        // Tiles leave from the front once their end is more than keepBehind behind the player. The
        // list stays in z order because BuildNext only appends.
        while (tiles.Count > 0 && tiles[0].end < z - keepBehind)
        {
            // The cutoff is passed on, so items standing ahead of it stay spawned.
            Despawn(tiles[0], z - keepBehind);
            tiles.RemoveAt(0);
        }
    }

    void Despawn(Tile tile, float behind)
    {
        foreach (Transform t in tile.items)
        {
            // a collected item may stand again in a tile ahead
            if (t == null || t.position.z >= behind)
                continue;
            // Bonuses are removed from the BonusGenerator before going back to the pool.
            GameController.instace.bonusGenerator.RemoveBonus(t);
            PoolManagerHelper.DespawnItem(t);
        }
        PoolManagerHelper.DespawnItem(tile.floor);
    }

    void Clear()
    {
        foreach (Tile tile in tiles)
            Despawn(tile, float.MaxValue);
        tiles.Clear();
    }

    // the ground's height at z: on a transition tile the ramp's, between its rows; elsewhere 0
    public float GroundHeight(float z)
    {
        Tile tile = tiles.Find(x => x.transition && x.start <= z && z < x.end);
        if (tile == null)
            return 0f;
        // For example, 4 units into a transition gives row 2.56, so the height is 56% of the way
        // from ramp row 2 to row 3. Past the last row it falls off towards 0.
        float row = (z - tile.start) / RowLength;
        int r = Mathf.Min((int)row, ramp.Length - 1);
        return Mathf.Lerp(ramp[r][0].Height, r + 1 < ramp.Length ? ramp[r + 1][0].Height : 0f, row - r);
    }

    public string GetPatternIdAtPosition(float z)
    {
        Tile tile = tiles.Find(x => x.start <= z && z < x.end);
        // The start tile, transitions, the level end, tiles with no pattern found and positions
        // outside built tiles all give an empty string.
        return tile != null && tile.id != null ? tile.id : string.Empty;
    }

    public void DestoryLevelEnd()
    {
        // Despawns every tile still listed, the level end included, and empties the list.
        Clear();
    }
}
