/*
 * Holds the game's shared level state in static fields: loaded prefabs, materials and level text
 * assets, the current level's three grids, and the thumbnails made from them. LoadResources and
 * LoadTextAssets fill the asset tables, and LoadThumbnails must come after LoadTextAssets or
 * UpdateTextAssets, because it walks the arrays they allocate. Level text has one line per grid
 * row, with cells separated by commas and each cell written as floor|object|rotation. The Convert
 * methods parse that text into the grids or write the grids back out as text. They share static
 * scratch fields, so calls to them must not overlap.
 */
using UnityEngine;

public class LevelData
{
    private static GameObject[] floorPrefabs = new GameObject[2];
    private static GameObject[] levelPrefabs = new GameObject[13];
    private static GameObject[] particlePrefabs = new GameObject[3]; 
    private static GameObject quadPrefab;
    public static GameObject[] FloorPrefabs
    {
        get { return floorPrefabs; }
    }
    public static GameObject[] LevelPrefabs
    {
        get { return levelPrefabs; }
    }
    public static GameObject QuadPrefab
    {
        get { return quadPrefab; }
    }
    public static GameObject[] ParticlePrefabs
    {
        get { return particlePrefabs; }
    }

    /// <summary>
    /// BALL, BALL_WITH_LINE and UP_ARROW take the values 14, 15 and 16, which match the ball,
    /// ball_grey and ball_arrow slots that LoadResources fills in the materials array.
    /// </summary>
    public enum Texture { BALL = 14, BALL_WITH_LINE, UP_ARROW };

    private static Material[] materials = new Material[17];
    public static Material[] Materials
    {
        get { return materials; }
    }

    private static TextAsset textAsset = null;
    private static TextAsset[] textAssets = null;
    private static TextAsset[] templateTextAssets = null;
    private static string[] levelNames = null;
    public static TextAsset[] TextAssets
    {
        get { return textAssets; }
    }
    public static TextAsset[] TemplateTextAssets
    {
        get { return templateTextAssets; }
    }
    public static string[] LevelNames
    {
        get { return levelNames; }
    }

    private static Texture2D tempThumb = null;
    private static Texture2D[] createdLevelThumbnails = new Texture2D[3];
    private static Texture2D[] thumbnailTextures = null;
    /// <summary>
    /// Each read destroys the texture from the previous read and builds a new one from the current
    /// grids, so a caller must not keep an earlier result. LastThumb returns the latest texture
    /// without making a new one.
    /// </summary>
    public static Texture2D TempThumb
    {
        get 
        {
            if (tempThumb != null)
            {
                Object.Destroy(tempThumb);
            }
            tempThumb = GameManager.Instance.ThumbnailSystem.GetThumbnail(ConvertLevelToTextAsset(FloorObjectsLayer, LevelObjectsLayer, LevelObjectsRotation), true, true);
            return tempThumb;
        }
    }
    public static Texture2D LastThumb
    {
        get { return tempThumb; }
    }
    public static Texture2D[] CreatedLevelThumbnails
    {
        get { return createdLevelThumbnails; }
    }
    public static Texture2D[] ThumbnailTextures
    {
        get { return thumbnailTextures; }
    }

    /// <summary>
    /// The three grids are parallel and indexed (row, column): floor code, object code and rotation
    /// for each cell. The ConvertString/TextAsset methods overwrite them in place, and the setters
    /// can swap in other instances.
    /// </summary>
    private static IntArray floorObjectsLayer = new IntArray(GlobalData.ROWS, GlobalData.COLUMNS);
    private static IntArray levelObjectsLayer = new IntArray(GlobalData.ROWS, GlobalData.COLUMNS);
    private static IntArray levelObjectsRotation = new IntArray(GlobalData.ROWS, GlobalData.COLUMNS);
    public static IntArray FloorObjectsLayer
    {
        set { floorObjectsLayer = value; }
        get { return floorObjectsLayer; }
    }
    public static IntArray LevelObjectsLayer
    {
        set { levelObjectsLayer = value; }
        get { return levelObjectsLayer; }
    }
    public static IntArray LevelObjectsRotation
    {
        set { levelObjectsRotation = value; }
        get { return levelObjectsRotation; }
    }

    private static int clickCount = 0;
    public static int ClickCount
    {
        set { clickCount = value; }
        get { return clickCount; }
    }
    private static int currentTemplate = -1;
    public static int CurrentTemplate
    {
        set { currentTemplate = value; }
        get { return currentTemplate; }
    }
    private static int currentLevel = 0;
    /// <summary>
    /// Setting the level also resets clickCount to 0, so the count always belongs to the level that
    /// was set last.
    /// </summary>
    public static int CurrentLevel
    {
        set 
        {
            currentLevel = value;
            clickCount = 0;
        }
        get { return currentLevel; }
    }
    private static bool serverLevelPlayed = false;
    public static bool ServerLevelPlayed
    {
        set { serverLevelPlayed = value; }
        get { return serverLevelPlayed; }
    }
    private static ServerLevel currentServerLevel = null;
    /// <summary>
    /// Assigning a non-null level calls its RatedLevel at once, while null just clears the field.
    /// </summary>
    public static ServerLevel CurrentServerLevel
    {
        set
        {
            currentServerLevel = value;
            if (currentServerLevel != null)
            {
                currentServerLevel.RatedLevel();
            }
        }
        get { return currentServerLevel; }
    }
    /// <summary>
    /// The null check on the tile prefab lets this body run once. If that load returns null, the
    /// whole block runs again on the next call.
    /// </summary>
    public static void LoadResources()
    {
        if (floorPrefabs[0] == null)
        {
            floorPrefabs[0] = (GameObject)UnityEngine.Resources.Load("Prefabs/Level/tile");
            floorPrefabs[1] = (GameObject)UnityEngine.Resources.Load("Prefabs/Level/editorTile");
            // Slot 0 holds no prefab, so object code 0 has nothing to spawn.
            levelPrefabs[0] = null;
            levelPrefabs[1] = (GameObject)UnityEngine.Resources.Load("Prefabs/Level/wall");
            levelPrefabs[2] = (GameObject)UnityEngine.Resources.Load("Prefabs/Level/rotator");
            levelPrefabs[3] = (GameObject)UnityEngine.Resources.Load("Prefabs/Level/ring");
            levelPrefabs[4] = (GameObject)UnityEngine.Resources.Load("Prefabs/Level/ball");
            levelPrefabs[5] = (GameObject)UnityEngine.Resources.Load("Prefabs/Level/spikes");
            levelPrefabs[6] = (GameObject)UnityEngine.Resources.Load("Prefabs/Level/breakable_block");
            levelPrefabs[7] = (GameObject)UnityEngine.Resources.Load("Prefabs/Level/triangle");
            levelPrefabs[8] = (GameObject)UnityEngine.Resources.Load("Prefabs/Level/splitter");
            levelPrefabs[9] = (GameObject)UnityEngine.Resources.Load("Prefabs/Level/teleport1");
            levelPrefabs[10] = (GameObject)UnityEngine.Resources.Load("Prefabs/Level/teleport2"); 
            levelPrefabs[11] = (GameObject)UnityEngine.Resources.Load("Prefabs/Level/teleport3"); 
            levelPrefabs[12] = (GameObject)UnityEngine.Resources.Load("Prefabs/Level/button"); 
            particlePrefabs[0] = (GameObject)UnityEngine.Resources.Load("Prefabs/Particles/Block_Explode");
            particlePrefabs[1] = (GameObject)UnityEngine.Resources.Load("Prefabs/Particles/RingPickup");
            particlePrefabs[2] = (GameObject)UnityEngine.Resources.Load("Prefabs/Particles/PlayerDeath");
            quadPrefab = (GameObject)UnityEngine.Resources.Load("Prefabs/Level/quad");
            materials[0] = (Material)UnityEngine.Resources.Load("Materials/Objects/wall_tile_edge");
            materials[1] = (Material)UnityEngine.Resources.Load("Materials/Objects/wall_tile_corner");
            materials[2] = (Material)UnityEngine.Resources.Load("Materials/Objects/wall_tile_corner2");
            materials[3] = (Material)UnityEngine.Resources.Load("Materials/Objects/teleport_grey");
            materials[4] = (Material)UnityEngine.Resources.Load("Materials/Tutorials/tut1");
            materials[5] = (Material)UnityEngine.Resources.Load("Materials/Tutorials/tut2");
            materials[6] = (Material)UnityEngine.Resources.Load("Materials/Tutorials/tut3");
            materials[7] = (Material)UnityEngine.Resources.Load("Materials/Tutorials/tut4");
            materials[8] = (Material)UnityEngine.Resources.Load("Materials/Tutorials/tut5");
            materials[9] = (Material)UnityEngine.Resources.Load("Materials/Tutorials/tut6");
            materials[10] = (Material)UnityEngine.Resources.Load("Materials/Objects/smudge_rotator");
            materials[11] = (Material)UnityEngine.Resources.Load("Materials/Objects/smudge_block");
            materials[12] = (Material)UnityEngine.Resources.Load("Materials/Objects/smudge_triangle");
            materials[13] = (Material)UnityEngine.Resources.Load("Materials/Background/background");
            materials[14] = (Material)UnityEngine.Resources.Load("Materials/Objects/ball");
            materials[15] = (Material)UnityEngine.Resources.Load("Materials/Objects/ball_grey");
            materials[16] = (Material)UnityEngine.Resources.Load("Materials/Objects/ball_arrow");
            // These calls come after every array above is filled, so anything they read from these
            // tables is already loaded.
            GameManager.Instance.CreateLineObjects(); 
            GameManager.Instance.ParticlePoolSystem.CreateParticles();
            GameManager.Instance.ObjectPoolSystem.CreateObjects();
            
        }
    }
    private static int fileIterator = 0;
    private static Object[] assetList = null;
    private static Object[] templateAssetList = null;
    /// <summary>
    /// The lite build reads the Demo folder and the full build reads GM1/Area1. Templates are
    /// always read from Levels/Templates. Each asset is cast to TextAsset, so a folder holding any
    /// other asset type throws InvalidCastException.
    /// </summary>
    public static void LoadTextAssets()
    {
        if (GlobalData.isLiteVersion)
        {
            assetList = UnityEngine.Resources.LoadAll("Levels/Demo");
        }
        else
        {
            assetList = UnityEngine.Resources.LoadAll("Levels/GM1/Area1");
        }
        textAssets = new TextAsset[assetList.Length];
        levelNames = new string[assetList.Length];
        // The thumbnail array only gets its size here. LoadThumbnails fills it later.
        thumbnailTextures = new Texture2D[assetList.Length];
        templateAssetList = UnityEngine.Resources.LoadAll("Levels/Templates");
        templateTextAssets = new TextAsset[templateAssetList.Length];
        fileIterator = 0;
        while(fileIterator < assetList.Length)
        {
            textAssets[fileIterator] = (TextAsset)assetList[fileIterator];
            levelNames[fileIterator] = assetList[fileIterator].name;
            // Drops the first three characters of the asset name, then turns underscores into
            // spaces: "01_Red_Room" becomes "Red_Room" and then "Red Room". A name shorter than
            // three characters throws.
            levelNames[fileIterator] = levelNames[fileIterator].Substring(3, levelNames[fileIterator].Length - 3);
            levelNames[fileIterator] = levelNames[fileIterator].Replace("_", " ");
            fileIterator++;
        }
        // The templates are copied on their own, whatever the number of levels.
        fileIterator = 0;
        while (fileIterator < templateAssetList.Length)
        {
            templateTextAssets[fileIterator] = (TextAsset)templateAssetList[fileIterator];
            fileIterator++;
        }
    }
    /// <summary>
    /// Reloads only the Area1 levels, whatever the build, and leaves the templates alone. The
    /// thumbnail array is replaced rather than destroyed, so DeleteThumbnails has to run first if
    /// the old textures are to be freed.
    /// </summary>
    public static void UpdateTextAssets()
    {
        assetList = UnityEngine.Resources.LoadAll("Levels/GM1/Area1");
        textAssets = new TextAsset[assetList.Length];
        thumbnailTextures = new Texture2D[assetList.Length];
        levelNames = new string[assetList.Length];
        fileIterator = 0;
        while (fileIterator < assetList.Length)
        {
            textAssets[fileIterator] = (TextAsset)assetList[fileIterator];
            levelNames[fileIterator] = assetList[fileIterator].name;
            levelNames[fileIterator] = levelNames[fileIterator].Substring(3, levelNames[fileIterator].Length - 3);
            levelNames[fileIterator] = levelNames[fileIterator].Replace("_", " ");
            fileIterator++;
        }
    }

    /// <summary>
    /// Only the first HandleData.LevelsUnlocked levels get a thumbnail. For example, with 10 levels
    /// and 3 unlocked, slots 0–2 are filled and slots 3–9 stay null. The forced GC.Collect runs
    /// once, after all the textures are made.
    /// </summary>
    public static void LoadThumbnails()
    {
        fileIterator = 0;
        while (fileIterator < thumbnailTextures.Length)
        {
            if (fileIterator < HandleData.LevelsUnlocked)
            {
                thumbnailTextures[fileIterator] = GameManager.Instance.ThumbnailSystem.GetThumbnail(textAssets[fileIterator].text, false, false);
            }
            fileIterator++;
        }
        System.GC.Collect();
    }
    /// <summary>
    /// Destroys every slot at once with DestroyImmediate rather than at the end of the frame. The
    /// array keeps its length, and its slots still point to the destroyed objects.
    /// </summary>
    public static void DeleteThumbnails()
    {
        fileIterator = 0;
        while (fileIterator < thumbnailTextures.Length)
        {
            Object.DestroyImmediate(thumbnailTextures[fileIterator]);
            fileIterator++;
        }
    }
    /// <summary>
    /// Scratch fields shared by every Convert method. Each call overwrites them, so the parsed text
    /// from one call is gone after the next.
    /// </summary>
    private static string levelData = string.Empty;
    private static string[] levelRows = null;
    private static string[] levelColumns = null;
    private static string[] indexValues = null;
    private static int y = 0;
    private static int x = 0;

    /// <summary>
    /// Same parse as ConvertStringToLevel, but it also records the asset in the textAsset field.
    /// The text is split on newlines for rows, commas for cells and '|' for the three values. A
    /// cell with fewer than three parts throws IndexOutOfRangeException, and an empty trailing line
    /// throws FormatException from int.Parse("").
    /// </summary>
    public static void ConvertTextAssetToLevel(TextAsset _textAsset)
    {
        textAsset = _textAsset;
        levelData = textAsset.text;
        levelRows = levelData.Split("\n"[0]);
        y = 0;
        while (y < levelRows.Length)
        {
            levelColumns = levelRows[y].Split(","[0]);

            x = 0;
            while (x < levelColumns.Length)
            {
                indexValues = levelColumns[x].Split("|"[0]);
                // Row y and column x come from the text layout, not from GlobalData.ROWS/COLUMNS,
                // so the text alone sets how many cells are written.
                floorObjectsLayer.SetIndex(y, x, int.Parse(indexValues[0]));
                levelObjectsLayer.SetIndex(y, x, int.Parse(indexValues[1]));
                levelObjectsRotation.SetIndex(y, x, int.Parse(indexValues[2]));
                x++;
            }
            y++;
        }
    }
    /// <summary>
    /// Parses into the static grids, so the result is what the FloorObjectsLayer, LevelObjectsLayer
    /// and LevelObjectsRotation properties return.
    /// </summary>
    public static void ConvertStringToLevel(string _levelData)
    {
        levelData = _levelData;
        levelRows = levelData.Split("\n"[0]);
        y = 0;
        while (y < levelRows.Length)
        {
            levelColumns = levelRows[y].Split(","[0]);

            x = 0;
            while (x < levelColumns.Length)
            {
                indexValues = levelColumns[x].Split("|"[0]);
                floorObjectsLayer.SetIndex(y, x, int.Parse(indexValues[0]));
                levelObjectsLayer.SetIndex(y, x, int.Parse(indexValues[1]));
                levelObjectsRotation.SetIndex(y, x, int.Parse(indexValues[2]));
                x++;
            }
            y++;
        }
    }

    /// <summary>
    /// Same format as the other parsers, but it writes into the grids passed in. This lets callers
    /// decode a level without touching the current one.
    /// </summary>
    public static void ConvertStringToLevelArrays(string _levelData, IntArray _floorObjectsLayer, IntArray _levelObjectsLayer, IntArray _levelObjectsRotation)
    {
        levelData = _levelData;
        levelRows = levelData.Split("\n"[0]);
        y = 0;
        while (y < levelRows.Length)
        {
            levelColumns = levelRows[y].Split(","[0]);

            x = 0;
            while (x < levelColumns.Length)
            {
                indexValues = levelColumns[x].Split("|"[0]);
                _floorObjectsLayer.SetIndex(y, x, int.Parse(indexValues[0]));
                _levelObjectsLayer.SetIndex(y, x, int.Parse(indexValues[1]));
                _levelObjectsRotation.SetIndex(y, x, int.Parse(indexValues[2]));
                x++;
            }
            y++;
        }
    }
    /// <summary>
    /// Returns the first line of the text as the name. Text with no newline returns the whole
    /// string.
    /// </summary>
    public static string ConvertStringToLevelName(string _levelData)
    {
        levelData = _levelData;
        levelRows = levelData.Split("\n"[0]);
        return levelRows[0];
    }
    /// <summary>
    /// Returns the second line as the ID. Text with no newline throws IndexOutOfRangeException.
    /// </summary>
    public static string ConvertStringToLevelID(string _levelData)
    {
        levelData = _levelData;
        levelRows = levelData.Split("\n"[0]);
        return levelRows[1];
    }

    /// <summary>
    /// Writes ROWS × COLUMNS cells in the format the parsers read. A 2×2 grid gives
    /// "a|b|c,d|e|f\ng|h|i,j|k|l", with no comma after a row's last cell and no newline after the
    /// last row. The output has no name or ID lines.
    /// </summary>
    public static string ConvertLevelToTextAsset(IntArray _floorObjectsLayer, IntArray _levelObjectsLayer, IntArray _levelObjectsRotation)
    {
        levelData = string.Empty;
        y = 0;
        while (y < GlobalData.ROWS)
        {
            x = 0;
            while (x < GlobalData.COLUMNS)
            {
                levelData += _floorObjectsLayer.GetIndex(y, x) + "|";
                levelData += _levelObjectsLayer.GetIndex(y, x) + "|";
                levelData += _levelObjectsRotation.GetIndex(y, x);
                // The last column ends its row, so it gets a newline instead of a comma, unless it
                // is also the last row.
                if (x != GlobalData.COLUMNS - 1)
                {
                    levelData += ",";
                }
                else if (y != GlobalData.ROWS - 1)
                {
                    levelData += "\n";
                }
                x++;
            }
            y++;
        }
        return levelData;
    }

    
}
