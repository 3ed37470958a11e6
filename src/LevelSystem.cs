/*
 * Builds, hides, resets and tears down a grid-based level from three integer layers indexed (row,
 * column): an object code per cell, where 1 means wall; a floor code that also encodes up-down
 * movement and links to buttons; and a quarter-turn rotation. SetLevelData tears down any built
 * level and hands the layers to InitLevel. InitLevel merges open floor into large quads, draws
 * wall outlines and corners, and spawns one object per cell under four root objects. It then wires
 * teleports and button links once every object exists. During play, DisableAtNextOpportunity
 * queues objects for Update to deactivate, and ResetLevel brings them back and returns every
 * movable object to its starting cell, rotation and state. UpdateWalls and InitFloorTile let the
 * editor redraw walls or blank one cell without a full rebuild.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSystem : MonoBehaviour {

	/// <summary>
	/// Root parents for everything spawned here. InitLevel creates all four. A non-null
	/// floorObjectsGrid is what DisableLevel, EnableLevel, ClearLevel and SetLevelData take as the
	/// sign that a level is built.
	/// </summary>
	private GameObject floorObjectsGrid;
    private GameObject levelObjectsGrid;
    private GameObject wallObjectsGrid;

    /// <summary>
    /// Parent for objects added while playing. ResetLevel destroys all its children, and Update
    /// does not queue an object for re-enabling when a child here has the same name.
    /// </summary>
    private GameObject dynamicObjects;

    /// <summary>
    /// Object codes: 0 is empty, 1 is a wall, and 2 and up select the prefab at that index of
    /// LevelData.LevelPrefabs. Floor codes: 1 and 2 give up-down movement, and 1000 and above link
    /// the object to a button. Rotation holds a quarter-turn count that is also cast to
    /// Entity.Direction.
    /// </summary>
    private IntArray floorObjectsLayer = new IntArray(GlobalData.ROWS, GlobalData.COLUMNS);
    private IntArray levelObjectsLayer = new IntArray(GlobalData.ROWS, GlobalData.COLUMNS);
    private IntArray levelObjectsRotation = new IntArray(GlobalData.ROWS, GlobalData.COLUMNS);

    /// <summary>
    /// Per-cell spawned objects, also indexed (row, column): the editor's hatched floor tiles and
    /// each cell's level object. This class overwrites entries but never clears them.
    /// </summary>
    private GOArray floorGameObjects = new GOArray(GlobalData.ROWS, GlobalData.COLUMNS);
    private GOArray levelGameObjects = new GOArray(GlobalData.ROWS, GlobalData.COLUMNS);

    public GOArray FloorGameObjects { get { return floorGameObjects; } }
    public GOArray LevelGameObjects { get { return levelGameObjects; } }

    private bool editorMode = false;
    public bool EditorMode { get { return editorMode; } set { editorMode = value; } }

    public GameObject DynamicObjects { get { return dynamicObjects; } }
    public GameObject LevelObjectsGrid { get { return levelObjectsGrid; } }

    /// <summary>
    /// Half of one in-game tile. Objects flagged Is64Sized are shifted right by its x and down by
    /// its y from their cell's location, and ResetLevel always applies the same shift.
    /// </summary>
    private Vector2 halfTileSize = GlobalData.INGAME_TILE_SIZE / 2.0f;

    public List<GameObject> LevelObjects { get { return levelObjects; } }
    public List<GameObject> SpikeObjects { get { return spikeObjects; } }
    /// <summary>
    /// Every level object the game tracks: walls that touch open space, every non-wall cell object,
    /// and objects added through InitObject. Update takes objects out of this list when it
    /// deactivates them, and ResetLevel puts them back.
    /// </summary>
    private List<GameObject> levelObjects = new List<GameObject>();
    private List<GameObject> spikeObjects = new List<GameObject>();

    /// <summary>
    /// Scratch field for Update's loop over the disable queue.
    /// </summary>
    private GameObject disableObject;
    /// <summary>
    /// Filled by DisableAtNextOpportunity and emptied by the next Update. Because of this,
    /// levelObjects only shrinks inside Update, never inside a caller that is looping over it.
    /// </summary>
    private List<GameObject> levelObjectsToDisable = new List<GameObject>();
    /// <summary>
    /// Objects that Update deactivated and ResetLevel must reactivate and return to levelObjects.
    /// It is emptied after each reset and on teardown.
    /// </summary>
    private List<GameObject> levelObjectsToEnable = new List<GameObject>();

    /// <summary>
    /// Scratch (row, column) pair. ResetLevel points it at each entity's own ID, which holds the
    /// row at (0,0) and the column at (0,1).
    /// </summary>
    private IntArray resetID = new IntArray(1, 2);
    private int resetIter;

    /// <summary>
    /// Scratch values for InitLevel's second pass over levelObjects.
    /// </summary>
    private GameObject _levelObject;
    private int objectIter;

    /// <summary>
    /// Scratch fields shared by the build methods. InitLevel sets all three to null at the start of
    /// each cell, so a value left from the previous cell is never reused.
    /// </summary>
    private GameObject floorObject;
    private GameObject levelObject;
    private GameObject extraTile;

    /// <summary>
    /// Code-2 objects, filled by InitLevel and by InitObject for entities of type ROTATOR.
    /// </summary>
    List<GameObject> rotatorObjects = new List<GameObject>();
    public List<GameObject> RotatorObjects { get { return rotatorObjects; } }

    /// <summary>
    /// Objects that InitLevel gave an UpDown component because of their floor code.
    /// </summary>
    List<GameObject> upDownObjects = new List<GameObject>();
    public List<GameObject> UpDownObjects { get { return upDownObjects; } }

	public void InitTestLevel()
    {
        // Rebuilds the level from the three layers that LevelData currently holds.
        SetLevelData(LevelData.FloorObjectsLayer, LevelData.LevelObjectsLayer, LevelData.LevelObjectsRotation);
    }

    /// <summary>
    /// Redraws only floor and walls from the current levelObjectsLayer, leaving non-wall cell
    /// objects in place. It needs an earlier InitLevel, because the new background is parented to
    /// levelObjectsGrid, which is not rebuilt here.
    /// </summary>
    public void UpdateWalls()
    {
        // Every pooled object goes back to the pool, including the background and all wall pieces.
        // That is why both are requested again below.
        GameManager.Instance.ObjectPoolSystem.ReleaseAllObjects();
        // The walls went back to the pool, so they leave levelObjects; the ones requested below
        // are added again.
        levelObjects.RemoveAll(obj => obj != null && obj.GetComponent<Entity>() != null && obj.GetComponent<Entity>().Type == Entity.EntityType.WALL);

        // The old floor and wall roots are destroyed together with their children, and empty roots
        // with the same names take their place.
        Object.DestroyImmediate(floorObjectsGrid);
        Object.DestroyImmediate(wallObjectsGrid);

        floorObjectsGrid = new GameObject();
        floorObjectsGrid.name = "floor_objects";

        wallObjectsGrid = new GameObject();
        wallObjectsGrid.name = "wall_objects";

        // The background quad comes from the pool, so each rebuild requests it again. It gets
        // material 13, a fixed position and a fixed scale.
        levelObject = GameManager.Instance.ObjectPoolSystem.RequestObject(ObjectPoolSystem.ObjectType.BACKGROUND);
        levelObject.renderer.material = LevelData.Materials[13];
        levelObject.transform.position = new Vector3(2.2f, -2.0f, 1.0f);
        levelObject.transform.localScale = new Vector3(80.0f, 60.0f, 1.0f);
        levelObject.transform.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
        levelObject.transform.parent = levelObjectsGrid.transform;
        levelObject.name = "background";

        // MakeFloor and MakeWalls both read levelObjectsLayer, so any edit to the walls must
        // already be written there.
        MakeFloor();
        MakeWalls();

        for (int i = 0; i < GlobalData.ROWS; i++)
        {
            for (int j = 0; j < GlobalData.COLUMNS; j++)
            {
                // Any existing hatched floor tile at this cell has its renderer turned off. Each
                // non-wall cell then gets a new tile below, which replaces the grid entry.
                if (floorGameObjects.GetObject(i, j) != null)
                {
                    Debug.Log("disable renderer");
                    floorGameObjects.GetObject(i, j).renderer.enabled = false;
                }

                // Set to null so that a non-wall cell cannot carry the previous cell's wall into
                // the checks below.
                levelObject = null;

                if (levelObjectsLayer.GetIndex(i, j) != 1)
                {
                    floorObject = (GameObject)Instantiate(LevelData.FloorPrefabs[1]);
                    floorObject.transform.parent = floorObjectsGrid.transform;
                    floorObject.transform.position = GetLocation(j, i);
                    floorObject.transform.position -= new Vector3(0, 0, 0.25f);
                    floorObject.name = "floor_(" + i + "," + j + ")";

                    floorGameObjects.SetObject(i, j, floorObject);
                }

                // Only walls are spawned in this method. Cells with other codes keep their
                // existing objects, and levelObject stays null for them.
                if (levelObjectsLayer.GetIndex(i, j) > 0)
                {
                    if (levelObjectsLayer.GetIndex(i, j) == 1)
                    {
                        levelObject = GameManager.Instance.ObjectPoolSystem.RequestObject(ObjectPoolSystem.ObjectType.WALL);
                    }

                    if (levelObject != null)
                    {
                        levelGameObjects.SetObject(i, j, levelObject);
                        levelObject.transform.position = new Vector3(GetLocation(j, i).x, GetLocation(j, i).y, -1.0f);
                        levelObject.transform.parent = wallObjectsGrid.transform;
                    }
                }

                // Naming relies on the pool returning a wall for every code-1 cell.
                if (levelObjectsLayer.GetIndex(i, j) == 1)
                {
                    levelObject.name = "wall_(" + i + "," + j + ")";
                }

                // A wall with no open cell among its eight neighbours goes straight back to the
                // pool and is never added to levelObjects.
                if (levelObject != null && levelObjectsLayer.GetIndex(i, j) == 1 && !WallHasEdges(j, i))
                {
                    GameManager.Instance.ObjectPoolSystem.ReleaseObject(levelObject);
                    levelObject = null;
                }

                if (levelObject != null)
                {
                    if (levelObject.GetComponent<Entity>() != null)
                    {
                        // The ID holds the row at (0,0) and the column at (0,1). ResetLevel and
                        // the button-link drawing read it back in that order. SetBounds is only
                        // called after the object has been moved to its cell.
                        levelObject.GetComponent<Entity>().ID.SetIndex(0, 0, i);
                        levelObject.GetComponent<Entity>().ID.SetIndex(0, 1, j);
                        levelObject.GetComponent<Entity>().SetBounds();
                        levelObject.GetComponent<Entity>().SetBoundsSize(new Vector3(2.0f, 2.0f, 1.0f));
                    }

                    levelObjects.Add(levelObject);
                }
            }
        }
    }

    /// <summary>
    /// Empties the disable queue once per frame.
    /// </summary>
    void Update()
    {
        for (int i = 0; i < levelObjectsToDisable.Count; i++)
        {
            disableObject = levelObjectsToDisable[i];
            // Queue entries that are no longer in levelObjects are skipped here.
            if (levelObjects.Contains(disableObject))
            {
                levelObjects.Remove(disableObject);
                // An object that shares its name with a child of dynamicObjects is not queued for
                // re-enabling. ResetLevel destroys those children instead.
                if (!dynamicObjects.transform.FindChild(disableObject.name))
                {
                    levelObjectsToEnable.Add(disableObject);
                }
                disableObject.SetActiveRecursively(false);
                // Stepping i back makes the loop check the same entry again. The entry is now gone
                // from levelObjects unless it was listed there more than once, so each listing is
                // removed before the loop moves on.
                i--;
            }
        }

        // Entries that were skipped are dropped here too, so nothing stays queued into the next
        // frame.
        levelObjectsToDisable.Clear();
    }

    /// <summary>
    /// Hides the whole built level without destroying it. It does nothing before InitLevel has run
    /// or after ClearLevel.
    /// </summary>
    public void DisableLevel()
    {
        if (floorObjectsGrid != null)
        {
            floorObjectsGrid.SetActiveRecursively(false);
            levelObjectsGrid.SetActiveRecursively(false);
            wallObjectsGrid.SetActiveRecursively(false);
            dynamicObjects.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Reactivates everything under the four roots. This includes objects that Update deactivated,
    /// because they stay under those roots even though they are out of levelObjects until
    /// ResetLevel.
    /// </summary>
    public void EnableLevel()
    {
        if (floorObjectsGrid != null)
        {
            floorObjectsGrid.SetActiveRecursively(true);
            levelObjectsGrid.SetActiveRecursively(true);
            wallObjectsGrid.SetActiveRecursively(true);
            dynamicObjects.SetActiveRecursively(true);
        }
    }

	/// <summary>
	/// Tears the built level down completely. After DestroyImmediate, Unity's overloaded null check
	/// makes floorObjectsGrid compare equal to null. So a second call, DisableLevel and EnableLevel
	/// do nothing until a new InitLevel.
	/// </summary>
	public void ClearLevel()
    {
        if (floorObjectsGrid != null)
        {
            // Pooled objects are released before their parents are destroyed on the next lines.
            GameManager.Instance.ObjectPoolSystem.ReleaseAllObjects();

            Object.DestroyImmediate(floorObjectsGrid);
            Object.DestroyImmediate(levelObjectsGrid);
            Object.DestroyImmediate(wallObjectsGrid);
            Object.DestroyImmediate(dynamicObjects);
            // The ball is found by the fixed name InitLevel gives code 4. GameObject.Find only
            // sees active objects.
            Object.DestroyImmediate(GameObject.Find("ball"));
            levelObjects.Clear();
            spikeObjects.Clear();
            rotatorObjects.Clear();
            upDownObjects.Clear();
            levelObjectsToEnable.Clear();
            levelObjectsToDisable.Clear();
        }
	}

    /// <summary>
    /// Spawns the full level from the three layers. It expects a torn-down level, because it
    /// creates new roots without destroying old ones.
    /// </summary>
    private void InitLevel()
    {
        // Editor flags and per-level lists start empty. The cell loop sets ContainsSplitter again
        // when it meets a splitter. TeleportsActive is only added to here, never cleared.
        LevelEditor.ContainsSplitter = false;
        GameManager.Instance.BallObjects.Clear();
        rotatorObjects.Clear();
        upDownObjects.Clear();

        floorObjectsGrid = new GameObject();
        floorObjectsGrid.name = "floor_objects";
        levelObjectsGrid = new GameObject();
        levelObjectsGrid.name = "level_objects";
        wallObjectsGrid = new GameObject();
        wallObjectsGrid.name = "wall_objects";
        dynamicObjects = new GameObject();
        dynamicObjects.name = "dynamic_objects";

        // Same background setup as UpdateWalls. It is requested from the pool on every build.
        levelObject = GameManager.Instance.ObjectPoolSystem.RequestObject(ObjectPoolSystem.ObjectType.BACKGROUND);
        levelObject.renderer.material = LevelData.Materials[13];
        levelObject.transform.position = new Vector3(2.2f, -2.0f, 1.0f);
        levelObject.transform.localScale = new Vector3(80.0f, 60.0f, 1.0f);
        levelObject.transform.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
        levelObject.transform.parent = levelObjectsGrid.transform;
        levelObject.name = "background";

        // Floor quads and wall outlines are built from the whole layer before any cell object is
        // spawned.
        MakeFloor();
        MakeWalls();

        for (int i = 0; i < GlobalData.ROWS; i++)
        {
            for (int j = 0; j < GlobalData.COLUMNS; j++)
            {
                floorObject = null;
                levelObject = null;
                extraTile = null;

                // Walls come from the pool. Every other code instantiates the LevelPrefabs entry
                // with the same index, so a code beyond that collection's range throws.
                if (levelObjectsLayer.GetIndex(i, j) > 0)
                {
                    if (levelObjectsLayer.GetIndex(i, j) == 1)
                    {
                        levelObject = GameManager.Instance.ObjectPoolSystem.RequestObject(ObjectPoolSystem.ObjectType.WALL);
                    }
                    else
                    {
                        levelObject = (GameObject)Instantiate(LevelData.LevelPrefabs[levelObjectsLayer.GetIndex(i, j)]);
                    }

                    levelGameObjects.SetObject(i, j, levelObject);
                    // Every spawned prefab is expected to carry an Entity. A z of -1 keeps level
                    // objects apart from the floor tiles at z -0.25 and the background at z 1.
                    if (levelObject.GetComponent<Entity>().Is64Sized)
                    {
                        levelObject.transform.position = new Vector3(GetLocation(j, i).x + halfTileSize.x, GetLocation(j, i).y - halfTileSize.y, -1.0f);
                    }
                    else
                    {
                        levelObject.transform.position = new Vector3(GetLocation(j, i).x, GetLocation(j, i).y, -1.0f);
                    }

                    // Walls sit under wall_objects, beside the outline pieces that MakeWalls made.
                    // Every other object sits under level_objects.
                    if (levelObjectsLayer.GetIndex(i, j) == 1)
                    {
                        levelObject.transform.parent = wallObjectsGrid.transform;
                    }
                    else
                    {
                        levelObject.transform.parent = levelObjectsGrid.transform;
                    }
                }

                // In the editor, every object code above 1 except spikes (5) clears and then fills
                // its cell's area through the editor menu.
                if (GameManager.Instance.CurrentGameState == GameManager.GameState.EDITOR && 
                    levelObjectsLayer.GetIndex(i, j) > 1 && levelObjectsLayer.GetIndex(i, j) != 5)
                {
                    LevelEditorManager.Instance.GetComponent<LevelEditorMenu>().ClearNegativeArea(i, j, 0, 1);
                    LevelEditorManager.Instance.GetComponent<LevelEditorMenu>().FillNegativeArea(i, j, 0, 1, 1);
                }
                        
                // Names carry the (row, column) cell. The link pass below finds buttons by name,
                // for example "button_(2,5)" for row 2, column 5.
                switch (levelObjectsLayer.GetIndex(i, j))
                {
                    case 0:
                        break;
                    case 1:
                        levelObject.name = "wall_(" + i + "," + j + ")";
                        break;
                    case 2:
                        levelObject.name = "rotator_(" + i + "," + j + ")";
                        MakeSmudge(levelObject, levelObjectsLayer.GetIndex(i, j));
                        rotatorObjects.Add(levelObject);
                        break;
                    case 3:
                        levelObject.name = "ring_(" + i + "," + j + ")";
                        break;
                    case 4:
                        // The ball gets a fixed name with no cell in it. ResetLevel and ClearLevel
                        // find it by that name, so only one object can usefully carry it.
                        levelObject.name = "ball";
                        break;
                    case 5:
                        levelObject.name = "spikes_(" + i + "," + j + ")";
                        // Spikes choose their facing from the walls around them and write it into
                        // levelObjectsRotation. The rotation step further down reads that value
                        // back.
                        RotateAndSnapToWall(levelObject, j, i);
                        break;
                    case 6:
                        levelObject.name = "breakable_block_(" + i + "," + j + ")";
                        MakeSmudge(levelObject, levelObjectsLayer.GetIndex(i, j));
                        break;
                    case 7:
                        levelObject.name = "triangle_(" + i + "," + j + ")";
                        MakeSmudge(levelObject, levelObjectsLayer.GetIndex(i, j));
                        break;
                    case 8:
                        levelObject.name = "splitter_(" + i + "," + j + ")";
                        LevelEditor.ContainsSplitter = true;
                        break;
                    case 9:
                        // Each teleport code present in the level is recorded once.
                        if (!LevelEditor.TeleportsActive.Contains(9))
                            LevelEditor.TeleportsActive.Add(9);
                        levelObject.name = "teleport1_(" + i + "," + j + ")";
                        break;
                    case 10:
                        if (!LevelEditor.TeleportsActive.Contains(10))
                            LevelEditor.TeleportsActive.Add(10);
                        levelObject.name = "teleport2_(" + i + "," + j + ")";
                        break;
                    case 11:
                        if (!LevelEditor.TeleportsActive.Contains(11))
                            LevelEditor.TeleportsActive.Add(11);
                        levelObject.name = "teleport3_(" + i + "," + j + ")";
                        break;
                    case 12:
                        levelObject.name = "button_(" + i + "," + j + ")";
                        break;
                    default:
                        break;
                }

                // Hatched floor tiles for each cell are only built while the level editor menu is
                // open and not in publish mode.
                if (MenuManager.Instance.CurrentMenuName == "LevelEditorMenu" && !LevelEditorManager.Instance.GetComponent<LevelEditorMenu>().PublishMode)
                {
                    if (levelObjectsLayer.GetIndex(i, j) != 1)
                    {
                        floorObject = (GameObject)Instantiate(LevelData.FloorPrefabs[1]);
                        floorObject.transform.parent = floorObjectsGrid.transform;
                        floorObject.transform.position = GetLocation(j, i);
                        floorObject.transform.position -= new Vector3(0, 0, 0.25f);
                        floorObject.name = "floor_(" + i + "," + j + ")";

                        floorGameObjects.SetObject(i, j, floorObject);
                    }
                }

                // The floor code decides the object's up-down behaviour. On floor code 0, a
                // triangle (code 7) loses its two animation components.
                switch (floorObjectsLayer.GetIndex(i, j))
                {
                    case 0:
                        if (levelObjectsLayer.GetIndex(i, j) == 7)
                        {
                            Destroy(levelObject.GetComponent<Animate2D>());
                            Destroy(levelObject.GetComponent<Animate2DOffset>());
                        }
                        break;
                    case 1:
                        if (levelObject != null)
                        {
                            // Code 1 only adds UpDown. Code 2 also calls SignalUpDown on the new
                            // component.
                            levelObject.AddComponent<UpDown>();
                            upDownObjects.Add(levelObject);
                        }
                        break;
                    case 2:
                        if (levelObject != null)
                        {
                            levelObject.AddComponent<UpDown>();
                            levelObject.GetComponent<UpDown>().SignalUpDown();
                            upDownObjects.Add(levelObject);
                        }
                        break;
                    default:
                        // Codes from 1000 up link the object to a button. With 20 columns, 1045
                        // gives cell 45 and SignalDown, while 2045 gives cell 45 and SignalUp.
                        // Cell 45 becomes LinkPosition (5, 2), which is column 5, row 2.
                        if (floorObjectsLayer.GetIndex(i, j) >= 1000)
                        {
                            int link = floorObjectsLayer.GetIndex(i, j);
                            link -= 1000;

                            if (levelObject != null)
                            {
                                // The component is added only if the object does not already have
                                // one.
                                if (!levelObject.GetComponent<UpDown>())
                                    levelObject.AddComponent<UpDown>();

                                // After the first 1000 is taken off, a value of 1000 or more
                                // carries the extra 1000 for "start up".
                                if (link >= 1000)
                                {
                                    levelObject.GetComponent<UpDown>().SignalUp();
                                    link -= 1000;
                                }
                                else
                                {
                                    levelObject.GetComponent<UpDown>().SignalDown();
                                }

                                levelObject.GetComponent<UpDown>().Linked = true;
                                levelObject.GetComponent<UpDown>().LinkPosition = GetXYFromInt(link);
                            }
                        }
                        break;
                }

                // Same enclosed-wall release as in UpdateWalls. It runs after the floor switch, so
                // a released wall has already been through it.
                if (levelObject != null && levelObjectsLayer.GetIndex(i, j) == 1 && !WallHasEdges(j, i))
                {
                    GameManager.Instance.ObjectPoolSystem.ReleaseObject(levelObject);
                    levelObject = null;
                }

                if (levelObject != null)
                {
                    // The z angle turns 90 degrees per rotation step, so a stored 3 gives 270
                    // degrees. The same count is cast to Entity.Direction below.
                    levelObject.transform.eulerAngles = new Vector3(0, 180.0f, 90.0f * levelObjectsRotation.GetIndex(i, j));

                    if (levelObject.GetComponent<Entity>() != null)
                    {
                        levelObject.GetComponent<Entity>().CurrentDirection = (Entity.Direction)levelObjectsRotation.GetIndex(i, j);
                        levelObject.GetComponent<Entity>().ID.SetIndex(0, 0, i);
                        levelObject.GetComponent<Entity>().ID.SetIndex(0, 1, j);
                        levelObject.GetComponent<Entity>().SetBounds();
                        levelObject.GetComponent<Entity>().SetBoundsSize(new Vector3(2.0f, 2.0f, 1.0f));

                        // Spikes are tracked separately in spikeObjects.
                        if (levelObject.GetComponent<Entity>().Type == Entity.EntityType.SPIKES)
                        {
                            spikeObjects.Add(levelObject);
                        }
                    }

                    levelObjects.Add(levelObject);
                }
            }
        }

        // This second pass runs after every cell has been spawned and named, so each teleport can
        // find its twin and each link can find its button.
        for (objectIter = 0; objectIter < levelObjects.Count; objectIter++)
        {
            _levelObject = levelObjects[objectIter];
            if (_levelObject != null)
            {
                if (_levelObject.GetComponent<Teleport>())
                {
                    _levelObject.GetComponent<Teleport>().FindTwin();
                }
				if (_levelObject.GetComponent<UpDown>() && _levelObject.GetComponent<UpDown>().Linked)
				{
					Vector2 position = _levelObject.GetComponent<UpDown>().LinkPosition;
					// The button is found by name, with LinkPosition.y as the row and .x as the
					// column. Whole-number floats print without decimals, so the name matches code
					// 12's naming. If no active button is at that cell, button is null and the
					// next line throws.
					GameObject button = GameObject.Find("button_(" + position.y + "," + position.x + ")");
					button.GetComponent<Button>().AddLinkedObject(_levelObject);
					// The link is drawn from the button's (column, row) to the object's (column,
					// row), read from its Entity ID.
					button.GetComponent<Button>().DrawLink(new Vector2(position.x, position.y), 
					                                       new Vector2(_levelObject.GetComponent<Entity>().ID.GetIndex(0, 1), _levelObject.GetComponent<Entity>().ID.GetIndex(0, 0)));
				}
            }
        }

        // The tutorial quad is added last, under levelObjectsGrid.
        MakeTutorial();
    }

    /// <summary>
    /// Restarts the built level without rebuilding it. It resets counters and timers first, then
    /// clears dynamic objects, brings back queued objects, resets the ball and lines, and finally
    /// restores each movable object's starting cell state.
    /// </summary>
    public void ResetLevel()
    {
		LevelData.ClickCount = 0;
		// The click counter display is only refreshed when the in-game menu was opened from the
		// level select menu.
		if (MenuManager.Instance.PreviousMenuName == "LevelSelectMenu" &&
		    MenuManager.Instance.CurrentMenuName == "InGameMenu") {
			InGameMenu inGameMenu = (InGameMenu)MenuManager.Instance.CurrentMenu;
			inGameMenu.UpdateClickCount(LevelData.ClickCount);
		}

		GameManager.Instance.ResetTimer.Reset();
		GameManager.Instance.ResetTimer.SetStart(false);

		GameManager.Instance.ParticlePoolSystem.ClearAllParticles();

        // DestroyImmediate removes the child at once, so stepping resetIter back keeps reading
        // child 0 until none are left. Each child is taken out of levelObjects before it is
        // destroyed.
        for (resetIter = 0; resetIter < dynamicObjects.transform.GetChildCount(); resetIter++)
        {
            levelObjects.Remove(dynamicObjects.transform.GetChild(resetIter).gameObject);
            Object.DestroyImmediate(dynamicObjects.transform.GetChild(resetIter).gameObject);
            resetIter--;
        }

        GameManager.Instance.LevelStarted = false;
        GameManager.Instance.CurrentGameState = GameManager.GameState.INGAME;

        // Objects that Update deactivated are reactivated and tracked again. This must happen
        // before the restore loop below, so that they are restored too.
        for (resetIter = 0; resetIter < levelObjectsToEnable.Count; resetIter++)
        {
            levelObjectsToEnable[resetIter].SetActiveRecursively(true);
            levelObjects.Add(levelObjectsToEnable[resetIter]);
        }

        levelObjectsToEnable.Clear();

        // Needs an active object named "ball". Afterwards the ball list holds only that object.
        GameObject.Find("ball").GetComponent<Ball>().PreviousCollision = null;
        GameObject.Find("ball").GetComponent<Ball>().Reset();
        GameManager.Instance.BallObjects.Clear();
        GameManager.Instance.BallObjects.Add(GameObject.Find("ball"));

        GameManager.Instance.ResetAllLines(false);

        // Walls and spikes are skipped, so neither is moved here. Every other entity goes back to
        // its cell from its ID, always with the half-tile shift, and takes its rotation and
        // direction from levelObjectsRotation.
        for (resetIter = 0; resetIter < levelObjects.Count; resetIter++)
        {
            if (levelObjects[resetIter] != null)
            {
                if (levelObjects[resetIter].GetComponent<Entity>() != null)
                {
                    if (levelObjects[resetIter].GetComponent<Entity>().Type != Entity.EntityType.WALL &&
                        levelObjects[resetIter].GetComponent<Entity>().Type != Entity.EntityType.SPIKES)
                    {
                        resetID = levelObjects[resetIter].GetComponent<Entity>().ID;

                        levelObjects[resetIter].transform.position = new Vector3(GetLocation(resetID.GetIndex(0, 1), resetID.GetIndex(0, 0)).x + halfTileSize.x,
                            GetLocation(resetID.GetIndex(0, 1), resetID.GetIndex(0, 0)).y - halfTileSize.y, -1.0f);

                        levelObjects[resetIter].transform.eulerAngles = new Vector3(0, 180.0f, 90.0f * levelObjectsRotation.GetIndex(resetID.GetIndex(0, 0), resetID.GetIndex(0, 1)));
                        levelObjects[resetIter].GetComponent<Entity>().CurrentDirection = (Entity.Direction)levelObjectsRotation.GetIndex(resetID.GetIndex(0, 0), resetID.GetIndex(0, 1));

                        // The floor code sets the starting up-down state: 1 and 1000–1999 signal
                        // down, while 2 and 2000 and above signal up. These calls expect the
                        // UpDown component that InitLevel adds for these codes.
                        switch (floorObjectsLayer.GetIndex(resetID.GetIndex(0, 0), resetID.GetIndex(0, 1)))
                        {
                            case 1:
                                levelObjects[resetIter].GetComponent<UpDown>().SignalDown();
                                break;
                            case 2:
                                levelObjects[resetIter].GetComponent<UpDown>().SignalUp();
                                break;
                            default:
                                break;
                        }

                        if (floorObjectsLayer.GetIndex(resetID.GetIndex(0, 0), resetID.GetIndex(0, 1)) >= 1000 &&
                            floorObjectsLayer.GetIndex(resetID.GetIndex(0, 0), resetID.GetIndex(0, 1)) < 2000)
                        {
                            levelObjects[resetIter].GetComponent<UpDown>().SignalDown();
                        }
                        if (floorObjectsLayer.GetIndex(resetID.GetIndex(0, 0), resetID.GetIndex(0, 1)) >= 2000)
                        {
                            levelObjects[resetIter].GetComponent<UpDown>().SignalUp();
                        }

                        // Buttons become usable again.
                        if (levelObjectsLayer.GetIndex(resetID.GetIndex(0, 0), resetID.GetIndex(0, 1)) == 12)
                        {
                            levelObjects[resetIter].GetComponent<Button>().Used = false;
                        }

                        if (levelObjectsLayer.GetIndex(resetID.GetIndex(0, 0), resetID.GetIndex(0, 1)) == 5)
                        {
                            RotateAndSnapToWall(levelObjects[resetIter], resetID.GetIndex(0, 1), resetID.GetIndex(0, 0));
                        }

                        // Rotators, breakable blocks and triangles get a smudge again only when
                        // their child named "smudge" is gone, so a reset never stacks two.
                        if (levelObjectsLayer.GetIndex(resetID.GetIndex(0, 0), resetID.GetIndex(0, 1)) == 2 ||
                            levelObjectsLayer.GetIndex(resetID.GetIndex(0, 0), resetID.GetIndex(0, 1)) == 6 ||
                            levelObjectsLayer.GetIndex(resetID.GetIndex(0, 0), resetID.GetIndex(0, 1)) == 7)
                        {
                            if (levelObjects[resetIter].transform.FindChild("smudge") == null)
                            {
                                MakeSmudge(levelObjects[resetIter], levelObjectsLayer.GetIndex(resetID.GetIndex(0, 0), resetID.GetIndex(0, 1)));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replaces the layers and rebuilds. If a level is already built, it is torn down like
    /// ClearLevel, except for the rotator and up-down lists, which InitLevel empties itself.
    /// RotateAndSnapToWall later writes spike directions into the rotation layer stored here.
    /// </summary>
    public void SetLevelData(IntArray _floorObjectsLayer, IntArray _levelObjectsLayer, IntArray _levelObjectsRotation)
    {
        if (floorObjectsGrid != null)
        {
            GameManager.Instance.ObjectPoolSystem.ReleaseAllObjects();

            Object.DestroyImmediate(floorObjectsGrid);
            Object.DestroyImmediate(levelObjectsGrid);
            Object.DestroyImmediate(wallObjectsGrid);
            Object.DestroyImmediate(dynamicObjects);
            Object.DestroyImmediate(GameObject.Find("ball"));
            levelObjects.Clear();
            spikeObjects.Clear();
            levelObjectsToEnable.Clear();
            levelObjectsToDisable.Clear();
        }

        floorObjectsLayer = _floorObjectsLayer;
        levelObjectsLayer = _levelObjectsLayer;
        levelObjectsRotation = _levelObjectsRotation;

        InitLevel();
    }

    /// <summary>
    /// Blanks one cell for the editor, taking the row first and then the column. It shows or
    /// creates the cell's floor tile with the add-area hatching, then writes 0 into that cell of
    /// the three LevelData layers rather than into this class's own layer fields.
    /// </summary>
    public void InitFloorTile(int y, int x)
    {
        // An existing tile is reused and its renderer switched back on, so repeated calls never
        // stack tiles on one cell.
        floorObject = floorGameObjects.GetObject(y, x);

        if (floorObject != null)
        {
            floorObject.renderer.enabled = true;
            floorObject.GetComponent<FloorTile>().SetTexture(GUIItem.AddAreaHatching);
        }
        else
        {
            // A missing tile is created exactly as in InitLevel and recorded in floorGameObjects.
            floorObject = (GameObject)Instantiate(LevelData.FloorPrefabs[1]);
            floorObject.transform.parent = floorObjectsGrid.transform;
            floorObject.transform.position = GetLocation(x, y);
            floorObject.transform.position -= new Vector3(0, 0, 0.25f);
            floorObject.name = "floor_(" + y + "," + x + ")";
            floorObject.GetComponent<FloorTile>().SetTexture(GUIItem.AddAreaHatching);
            floorGameObjects.SetObject(y, x, floorObject);
        }

        LevelData.FloorObjectsLayer.SetIndex(y, x, 0);
        LevelData.LevelObjectsLayer.SetIndex(y, x, 0);
        LevelData.LevelObjectsRotation.SetIndex(y, x, 0);
    }

    /// <summary>
    /// Spawns one object of the given code for the editor and tracks it. Its Entity type decides
    /// whether it also joins spikeObjects, sets ContainsSplitter or joins rotatorObjects. It is
    /// left at the prefab's own position with no cell ID for the caller to set, and needs a built
    /// level so that levelObjectsGrid exists.
    /// </summary>
    public GameObject InitObject(int index)
    {
        GameObject levelObject = (GameObject)Instantiate(LevelData.LevelPrefabs[index]);
        levelObject.GetComponent<Entity>().SetBounds();
        levelObject.GetComponent<Entity>().SetBoundsSize(new Vector3(2.0f, 2.0f, 1.0f));
        levelObjects.Add(levelObject);

        if (levelObject.GetComponent<Entity>().Type == Entity.EntityType.SPIKES)
        {
            spikeObjects.Add(levelObject);
        }
        else if (levelObject.GetComponent<Entity>().Type == Entity.EntityType.SPLITTER)
        {
            LevelEditor.ContainsSplitter = true;
        }
        else if (levelObject.GetComponent<Entity>().Type == Entity.EntityType.ROTATOR)
        {
            rotatorObjects.Add(levelObject);
        }

        levelObject.transform.parent = levelObjectsGrid.transform;

        return levelObject;
    }

    /// <summary>
    /// Covers open cells with large floor quads using a greedy scan. Going column by column, each
    /// uncovered non-wall cell starts a rectangle. The rectangle grows right along its row, then
    /// downward while the whole span of the next row is free. tempArray marks covered cells so that
    /// no cell gets two quads.
    /// </summary>
    private void MakeFloor()
    {
        BoolArray tempArray = new BoolArray(GlobalData.ROWS, GlobalData.COLUMNS);
        bool makeSpriteLarger = false;
        int xPos = 0;
        int yPos = 0;
        int xSize = 0;
        int ySize = 0;

        for (int xIndex = 0; xIndex < GlobalData.COLUMNS; xIndex++)
        {
            for (int yIndex = 0; yIndex < GlobalData.ROWS; yIndex++)
            {
                if (levelObjectsLayer.GetIndex(yIndex, xIndex) != 1 && !tempArray.GetValue(yIndex, xIndex))
                {
                    xPos = xIndex;
                    yPos = yIndex;
                    xSize = 1;
                    ySize = 1;

                    // Growing right: starting at column 3 with columns 3 and 4 free and a wall at
                    // 5, xSize goes 1, 2, 3. It stops on the wall, and the decrement below leaves
                    // 2.
                    while (levelObjectsLayer.GetIndex(yPos + ySize - 1, xPos + xSize - 1) != 1 && !tempArray.GetValue(yPos + ySize - 1, xPos + xSize - 1))
                    {
                        // At the last column the loop adds one and stops instead of reading past
                        // the grid. Starting two columns from the edge with both free, xSize goes
                        // 1, 2, 3 and also ends at 2.
                        if (xPos + xSize < GlobalData.COLUMNS)
                        {
                            xSize++;
                        }
                        else
                        {
                            xSize++;
                            break;
                        }
                    }
                    // Both exits leave xSize one past the last free cell, hence this decrement.
                    xSize--;

                    makeSpriteLarger = true;

                    // A run on the last row has no row below it to grow into.
                    while (makeSpriteLarger && yPos + ySize < GlobalData.ROWS)
                    {
                        for (int i = xIndex; i < xIndex + xSize; i++)
                        {
                            if (levelObjectsLayer.GetIndex(yPos + ySize, i) == 1 || tempArray.GetValue(yPos + ySize, i))
                            {
                                makeSpriteLarger = false;
                                break;
                            }
                        }

                        if (!makeSpriteLarger)
                            break;

                        ySize++;

                        // Growing onto the last row ends the loop before it would read the row
                        // beyond it.
                        if (yPos + ySize >= GlobalData.ROWS)
                        {
                            makeSpriteLarger = false;
                            break;
                        }
                    }

                    // Marks every cell of the rectangle, so later starts in the scan skip it.
                    for (int i = xIndex; i < xIndex + xSize; i++)
                    {
                        for (int j = yIndex; j < yIndex + ySize; j++)
                        {
                            tempArray.SetValue(j, i, true);
                        }
                    }

                    floorObject = (GameObject)Instantiate(LevelData.FloorPrefabs[0]);
                    floorObject.transform.parent = floorObjectsGrid.transform;
                    // The quad is placed at the cell just right of and below the rectangle's
                    // middle. An even width moves it 0.1 units left and an even height 0.1 units
                    // up, since rows run toward negative y.
                    floorObject.transform.position = GetLocation(xIndex + (int)(xSize / 2.0f), yIndex + (int)(ySize / 2.0f)) + new Vector2(xSize % 2 == 0 ? -0.1f : 0.0f, ySize % 2 == 0 ? 0.1f : 0.0f);
                    floorObject.transform.localScale = new Vector3(xSize, ySize, 1.0f);
                    // Texture tiling equals the size in cells, so the floor texture repeats xSize
                    // by ySize times across the quad.
                    floorObject.renderer.material.mainTextureScale = new Vector2(xSize, ySize);
                    floorObject.name = "floorQuad_(" + yPos + "," + xPos + ")";
                }
            }
        }
    }

    /// <summary>
    /// Draws wall graphics from pooled quads in two passes. The first pass places corner pieces:
    /// Materials[2] on open cells at grid corners, on border cells beside a wall, and on interior
    /// open cells hemmed in by three walls. It places Materials[1] on wall cells where two open
    /// sides meet. The second pass stretches one Materials[0] quad over each straight run along the
    /// grid border or a wall face. tempArray marks cells that already hold a piece, so runs stop at
    /// corners.
    /// </summary>
    private void MakeWalls()
    {
        BoolArray tempArray = new BoolArray(GlobalData.ROWS, GlobalData.COLUMNS);

        for (int i = 0; i < GlobalData.ROWS; i++)
        {
            for (int j = 0; j < GlobalData.COLUMNS; j++)
            {
                if (levelObjectsLayer.GetIndex(i, j) != 1)
                {
                    // Open cells on the grid's outer ring carry the boundary graphics, as though
                    // walls lay just beyond the grid.
                    if (i == 0 || j == 0 || i == GlobalData.ROWS - 1 || j == GlobalData.COLUMNS - 1)
                    {
                        // Grid corners turn 0 degrees at top-left, 90 at top-right, 270 at
                        // bottom-left and 180 at bottom-right. Along the top row, a wall to the
                        // left gives 0 and a wall to the right gives 90; the bottom row uses 270
                        // and 180 for the same cases.
                        if (i == 0)
                        {
                            if (j == 0)
                            {
                                MakeWall(GetLocation(j, i), j, i, LevelData.Materials[2], 0.0f);
                                tempArray.SetValue(i, j, true);
                                continue;
                            }
                            else if (j == GlobalData.COLUMNS - 1)
                            {
                                MakeWall(GetLocation(j, i), j, i, LevelData.Materials[2], 90.0f);
                                tempArray.SetValue(i, j, true);
                                continue;
                            }
                            else if (j > 0 && levelObjectsLayer.GetIndex(i, j - 1) == 1)
                            {
                                MakeWall(GetLocation(j, i), j, i, LevelData.Materials[2], 0.0f);
                                tempArray.SetValue(i, j, true);
                                continue;
                            }
                            else if (j < GlobalData.COLUMNS - 1 && levelObjectsLayer.GetIndex(i, j + 1) == 1)
                            {
                                MakeWall(GetLocation(j, i), j, i, LevelData.Materials[2], 90.0f);
                                tempArray.SetValue(i, j, true);
                                continue;
                            }
                        }
                        else if (i == GlobalData.ROWS - 1)
                        {
                            if (j == 0)
                            {
                                MakeWall(GetLocation(j, i), j, i, LevelData.Materials[2], 270.0f);
                                tempArray.SetValue(i, j, true);
                                continue;
                            }
                            else if (j == GlobalData.COLUMNS - 1)
                            {
                                MakeWall(GetLocation(j, i), j, i, LevelData.Materials[2], 180.0f);
                                tempArray.SetValue(i, j, true);
                                continue;
                            }
                            else if (j > 0 && levelObjectsLayer.GetIndex(i, j - 1) == 1)
                            {
                                MakeWall(GetLocation(j, i), j, i, LevelData.Materials[2], 270.0f);
                                tempArray.SetValue(i, j, true);
                                continue;
                            }
                            else if (j < GlobalData.COLUMNS - 1 && levelObjectsLayer.GetIndex(i, j + 1) == 1)
                            {
                                MakeWall(GetLocation(j, i), j, i, LevelData.Materials[2], 180.0f);
                                tempArray.SetValue(i, j, true);
                                continue;
                            }
                        }

                        // In the left column, a wall above gives 0 and a wall below gives 270. In
                        // the right column they give 90 and 180.
                        if (j == 0)
                        {
                            if (i > 0 && levelObjectsLayer.GetIndex(i - 1, j) == 1)
                            {
                                MakeWall(GetLocation(j, i), j, i, LevelData.Materials[2], 0.0f);
                                tempArray.SetValue(i, j, true);
                                continue;
                            }
                            else if (i < GlobalData.ROWS - 1 && levelObjectsLayer.GetIndex(i + 1, j) == 1)
                            {
                                MakeWall(GetLocation(j, i), j, i, LevelData.Materials[2], 270.0f);
                                tempArray.SetValue(i, j, true);
                                continue;
                            }
                        }
                        else if (j == GlobalData.COLUMNS - 1)
                        {
                            if (i > 0 && levelObjectsLayer.GetIndex(i - 1, j) == 1)
                            {
                                MakeWall(GetLocation(j, i), j, i, LevelData.Materials[2], 90.0f);
                                tempArray.SetValue(i, j, true);
                                continue;
                            }
                            else if (i < GlobalData.ROWS - 1 && levelObjectsLayer.GetIndex(i + 1, j) == 1)
                            {
                                MakeWall(GetLocation(j, i), j, i, LevelData.Materials[2], 180.0f);
                                tempArray.SetValue(i, j, true);
                                continue;
                            }
                        }
                    }
                }

                // Interior open cells with walls on two adjacent sides and on the diagonal between
                // them get a corner piece turned toward that wall block.
                if (levelObjectsLayer.GetIndex(i, j) != 1 && i > 0 && j > 0 && i < GlobalData.ROWS - 1 && j < GlobalData.COLUMNS - 1)
                {
                    if (levelObjectsLayer.GetIndex(i + 1, j) == 1 && levelObjectsLayer.GetIndex(i, j + 1) == 1 && levelObjectsLayer.GetIndex(i + 1, j + 1) == 1)
                    {
                        MakeWall(GetLocation(j, i), j, i, LevelData.Materials[2], 180.0f);
                        tempArray.SetValue(i, j, true);
                        continue;
                    }
                    else if (levelObjectsLayer.GetIndex(i + 1, j) == 1 && levelObjectsLayer.GetIndex(i, j - 1) == 1 && levelObjectsLayer.GetIndex(i + 1, j - 1) == 1)
                    {
                        MakeWall(GetLocation(j, i), j, i, LevelData.Materials[2], 270.0f);
                        tempArray.SetValue(i, j, true);
                        continue;
                    }
                    else if (levelObjectsLayer.GetIndex(i - 1, j) == 1 && levelObjectsLayer.GetIndex(i, j - 1) == 1 && levelObjectsLayer.GetIndex(i - 1, j - 1) == 1)
                    {
                        MakeWall(GetLocation(j, i), j, i, LevelData.Materials[2], 0.0f);
                        tempArray.SetValue(i, j, true);
                        continue;
                    }
                    else if (levelObjectsLayer.GetIndex(i - 1, j) == 1 && levelObjectsLayer.GetIndex(i, j + 1) == 1 && levelObjectsLayer.GetIndex(i - 1, j + 1) == 1)
                    {
                        MakeWall(GetLocation(j, i), j, i, LevelData.Materials[2], 90.0f);
                        tempArray.SetValue(i, j, true);
                        continue;
                    }
                }

                // A wall cell gets one outer corner piece for each pair of adjacent open sides.
                // There is no continue here, so an isolated wall can receive four. Off-grid sides
                // never count as open.
                if (levelObjectsLayer.GetIndex(i, j) == 1)
                {
                    if (i > 0 && j > 0 && levelObjectsLayer.GetIndex(i - 1, j) != 1 && levelObjectsLayer.GetIndex(i, j - 1) != 1)
                    {
                        MakeWall(GetLocation(j, i), j, i, LevelData.Materials[1], 0.0f);
                        tempArray.SetValue(i, j, true);
                    }

                    if (i > 0 && j < GlobalData.COLUMNS - 1 && levelObjectsLayer.GetIndex(i - 1, j) != 1 && levelObjectsLayer.GetIndex(i, j + 1) != 1)
                    {
                        MakeWall(GetLocation(j, i), j, i, LevelData.Materials[1], 90.0f);
                        tempArray.SetValue(i, j, true);
                    }

                    if (i < GlobalData.ROWS - 1 && j < GlobalData.COLUMNS - 1 && levelObjectsLayer.GetIndex(i + 1, j) != 1 && levelObjectsLayer.GetIndex(i, j + 1) != 1)
                    {
                        MakeWall(GetLocation(j, i), j, i, LevelData.Materials[1], 180.0f);
                        tempArray.SetValue(i, j, true);
                    }

                    if (i < GlobalData.ROWS - 1 && j > 0 && levelObjectsLayer.GetIndex(i + 1, j) != 1 && levelObjectsLayer.GetIndex(i, j - 1) != 1)
                    {
                        MakeWall(GetLocation(j, i), j, i, LevelData.Materials[1], 270.0f);
                        tempArray.SetValue(i, j, true);
                    }
                }
            }
        }

        // Second pass: straight runs start only on cells the first pass left unmarked.
        for (int i = 0; i < GlobalData.ROWS; i++)
        {
            for (int j = 0; j < GlobalData.COLUMNS; j++)
            {
                if (levelObjectsLayer.GetIndex(i, j) != 1 && !tempArray.GetValue(i, j))
                {
                    // A top-border run starts at a free cell and extends right across open,
                    // unmarked cells. It stops before the last column, which holds a corner piece.
                    if (i == 0 && j > 0 && j < GlobalData.COLUMNS - 1)
                    {
                        GameObject wall = MakeWall(GetLocation(j, i), j, i, LevelData.Materials[0], 180.0f);
                        tempArray.SetValue(i, j, true);

                        int length = 1;

                        // The read comes before the bound check, but length only grows while j +
                        // length < COLUMNS - 1. So the read index never goes past the last column.
                        while (levelObjectsLayer.GetIndex(i, j + length) != 1 && !tempArray.GetValue(i, j + length) && j + length < GlobalData.COLUMNS - 1)
                        {
                            tempArray.SetValue(i, j + length, true);
                            length++;
                        }

                        // The quad is scaled about its centre on the first cell, so it shifts by
                        // -0.1 + 0.1 × length along the run: length 1 moves 0 and length 3 moves
                        // 0.2. The fixed 0.1 in y moves it toward the top edge.
                        wall.renderer.material.mainTextureScale = new Vector2(length, 1);
                        wall.transform.localScale = new Vector3(length, 2, 1);
                        wall.transform.position += new Vector3(-0.1f + length * 0.1f, 0.1f, 0);
                    }
                    else if (i == GlobalData.ROWS - 1 && j > 0 && j < GlobalData.COLUMNS - 1)
                    {
                        // The bottom border works like the top, turned 0 degrees and moved 0.1
                        // down instead of up.
                        GameObject wall = MakeWall(GetLocation(j, i), j, i, LevelData.Materials[0], 0.0f);
                        tempArray.SetValue(i, j, true);

                        int length = 1;
                        while (levelObjectsLayer.GetIndex(i, j + length) != 1 && !tempArray.GetValue(i, j + length) && j + length < GlobalData.COLUMNS - 1)
                        {
                            tempArray.SetValue(i, j + length, true);
                            length++;
                        }

                        wall.renderer.material.mainTextureScale = new Vector2(length, 1);
                        wall.transform.localScale = new Vector3(length, 2, 1);
                        wall.transform.position += new Vector3(-0.1f + length * 0.1f, -0.1f, 0);
                    }
                    else if (j == 0 && i > 0 && i < GlobalData.ROWS - 1)
                    {
                        // Side-border runs go down their column. Along y they shift by 0.1 - 0.1 ×
                        // length, so length 3 gives -0.2, and the fixed x offset moves them toward
                        // their edge.
                        GameObject wall = MakeWall(GetLocation(j, i), j, i, LevelData.Materials[0], 90.0f);
                        tempArray.SetValue(i, j, true);

                        int length = 1;
                        while (levelObjectsLayer.GetIndex(i + length, j) != 1 && !tempArray.GetValue(i + length, j) && i + length < GlobalData.ROWS - 1)
                        {
                            tempArray.SetValue(i + length, j, true);
                            length++;
                        }

                        wall.renderer.material.mainTextureScale = new Vector2(length, 1);
                        wall.transform.localScale = new Vector3(length, 2, 1);
                        wall.transform.position += new Vector3(-0.1f, 0.1f + length * -0.1f, 0);
                    }
                    else if (j == GlobalData.COLUMNS - 1 && i > 0 && i < GlobalData.ROWS - 1)
                    {
                        GameObject wall = MakeWall(GetLocation(j, i), j, i, LevelData.Materials[0], 270.0f);
                        tempArray.SetValue(i, j, true);

                        int length = 1;
                        while (levelObjectsLayer.GetIndex(i + length, j) != 1 && !tempArray.GetValue(i + length, j) && i + length < GlobalData.ROWS - 1)
                        {
                            tempArray.SetValue(i + length, j, true);
                            length++;
                        }

                        wall.renderer.material.mainTextureScale = new Vector2(length, 1);
                        wall.transform.localScale = new Vector3(length, 2, 1);
                        wall.transform.position += new Vector3(0.1f, 0.1f + length * -0.1f, 0);
                    }
                }

                // Wall cells in the middle of a straight face: one side open, walls on both sides
                // along the face, and the open neighbour holding no piece yet. The open side picks
                // the rotation.
                if (levelObjectsLayer.GetIndex(i, j) == 1 && !tempArray.GetValue(i, j))
                {
                    if ((i > 0 && j > 0 && j < GlobalData.COLUMNS - 1) && levelObjectsLayer.GetIndex(i - 1, j) != 1 && levelObjectsLayer.GetIndex(i, j - 1) == 1 &&
                        levelObjectsLayer.GetIndex(i, j + 1) == 1 && !tempArray.GetValue(i - 1, j))
                    {
                        GameObject wall = MakeWall(GetLocation(j, i), j, i, LevelData.Materials[0], 0.0f);
                        tempArray.SetValue(i, j, true);

                        int length = 1;
                        // The run extends while the next cell is an unmarked wall with the same
                        // open side and another wall after it. It therefore stops on the last cell
                        // whose next cell along the face is still a wall.
                        while (levelObjectsLayer.GetIndex(i, j + length) == 1 && !tempArray.GetValue(i, j + length) && j + length > 0 &&
                            j + length < GlobalData.COLUMNS - 1 && levelObjectsLayer.GetIndex(i - 1, j + length) != 1 && 
                            levelObjectsLayer.GetIndex(i, (j + 1) + length) == 1 && !tempArray.GetValue(i - 1, j + length))
                        {
                            tempArray.SetValue(i, j + length, true);
                            length++;
                        }

                        wall.renderer.material.mainTextureScale = new Vector2(length, 1);
                        wall.transform.localScale = new Vector3(length, 2, 1);
                        wall.transform.position += new Vector3(-0.1f + length * 0.1f, 0.1f, 0);
                    }
                    else if ((i < GlobalData.ROWS - 1 && j > 0 && j < GlobalData.COLUMNS - 1) && levelObjectsLayer.GetIndex(i + 1, j) != 1 && levelObjectsLayer.GetIndex(i, j - 1) == 1 &&
                        levelObjectsLayer.GetIndex(i, j + 1) == 1 && !tempArray.GetValue(i + 1, j))
                    {
                        GameObject wall = MakeWall(GetLocation(j, i), j, i, LevelData.Materials[0], 180.0f);
                        tempArray.SetValue(i, j, true);

                        int length = 1;
                        while (levelObjectsLayer.GetIndex(i, j + length) == 1 && !tempArray.GetValue(i, j + length) && j + length < GlobalData.COLUMNS - 1 &&
                            levelObjectsLayer.GetIndex(i + 1, j + length) != 1 && levelObjectsLayer.GetIndex(i, (j + 1) + length) == 1 &&
                            !tempArray.GetValue(i + 1, j + length))
                        {
                            tempArray.SetValue(i, j + length, true);
                            length++;
                        }

                        wall.renderer.material.mainTextureScale = new Vector2(length, 1);
                        wall.transform.localScale = new Vector3(length, 2, 1);
                        wall.transform.position += new Vector3(-0.1f + length * 0.1f, -0.1f, 0);
                    }
                    else if ((j > 0 && i > 0 && i < GlobalData.ROWS - 1) && levelObjectsLayer.GetIndex(i, j - 1) != 1 && levelObjectsLayer.GetIndex(i - 1, j) == 1 &&
                        levelObjectsLayer.GetIndex(i + 1, j) == 1 && !tempArray.GetValue(i, j - 1))
                    {
                        // Vertical faces use the same rules down a column, with the open side on
                        // the left (270) or on the right (90).
                        GameObject wall = MakeWall(GetLocation(j, i), j, i, LevelData.Materials[0], 270.0f);
                        tempArray.SetValue(i, j, true);

                        int length = 1;
                        while (levelObjectsLayer.GetIndex(i + length, j) == 1 && !tempArray.GetValue(i + length, j) && i + length < GlobalData.ROWS - 1 &&
                        levelObjectsLayer.GetIndex(i + length, j - 1) != 1 && levelObjectsLayer.GetIndex(i + 1 + length, j) == 1 &&
                            !tempArray.GetValue(i + length, j - 1))
                        {
                            tempArray.SetValue(i + length, j, true);
                            length++;
                        }

                        wall.renderer.material.mainTextureScale = new Vector2(length, 1);
                        wall.transform.localScale = new Vector3(length, 2, 1);
                        wall.transform.position += new Vector3(-0.1f, 0.1f + length * -0.1f, 0);
                    }
                    else if ((j < GlobalData.COLUMNS - 1 && i > 0 && i < GlobalData.ROWS - 1) && levelObjectsLayer.GetIndex(i, j + 1) != 1 && levelObjectsLayer.GetIndex(i - 1, j) == 1 &&
                        levelObjectsLayer.GetIndex(i + 1, j) == 1 && !tempArray.GetValue(i, j + 1))
                    {
                        GameObject wall = MakeWall(GetLocation(j, i), j, i, LevelData.Materials[0], 90.0f);
                        tempArray.SetValue(i, j, true);

                        int length = 1;
                        while (levelObjectsLayer.GetIndex(i + length, j) == 1 && !tempArray.GetValue(i + length, j) && i + length < GlobalData.ROWS - 1 &&
                            levelObjectsLayer.GetIndex(i + length, j + 1) != 1 && levelObjectsLayer.GetIndex(i + 1 + length, j) == 1 &&
                            !tempArray.GetValue(i + length, j + 1))
                        {
                            tempArray.SetValue(i + length, j, true);
                            length++;
                        }

                        wall.renderer.material.mainTextureScale = new Vector2(length, 1);
                        wall.transform.localScale = new Vector3(length, 2, 1);
                        wall.transform.position += new Vector3(0.1f, 0.1f + length * -0.1f, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds a fixed hint quad for levels 0, 9, 10, 12, 23 and 46, each with its own material,
    /// position and size; other levels get none. It is parented to levelObjectsGrid, so it is
    /// destroyed with the level.
    /// </summary>
    private void MakeTutorial()
    {
        GameObject tutorialObject = null;

        switch (LevelData.CurrentLevel)
        {
            case 0:
                tutorialObject = (GameObject)Instantiate(LevelData.QuadPrefab);
                tutorialObject.transform.position = new Vector3(2.53f, -3.59f, -1f);
                tutorialObject.transform.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
                tutorialObject.transform.localScale = new Vector3(10f, 2.21f, 1f);
                tutorialObject.transform.parent = levelObjectsGrid.transform;
                tutorialObject.renderer.material = LevelData.Materials[4];
                break;
            case 9:
                tutorialObject = (GameObject)Instantiate(LevelData.QuadPrefab);
                tutorialObject.transform.position = new Vector3(1.49f, -0.25f, -1f);
                tutorialObject.transform.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
                tutorialObject.transform.localScale = new Vector3(10.81f, 1.1f, 1f);
                tutorialObject.transform.parent = levelObjectsGrid.transform;
                tutorialObject.renderer.material = LevelData.Materials[5];
                break;
            case 10:
                tutorialObject = (GameObject)Instantiate(LevelData.QuadPrefab);
                tutorialObject.transform.position = new Vector3(2.58f, -2.79f, -1f);
                tutorialObject.transform.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
                tutorialObject.transform.localScale = new Vector3(10.46f, 1.32f, 1f);
                tutorialObject.transform.parent = levelObjectsGrid.transform;
                tutorialObject.renderer.material = LevelData.Materials[6];
                break;
            case 12:
                tutorialObject = (GameObject)Instantiate(LevelData.QuadPrefab);
                tutorialObject.transform.position = new Vector3(1.1f, -0.54f, -1f);
                tutorialObject.transform.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
                tutorialObject.transform.localScale = new Vector3(7.11f, 2.71f, 1f);
                tutorialObject.transform.parent = levelObjectsGrid.transform;
                tutorialObject.renderer.material = LevelData.Materials[7];
                break;
            case 23:
                tutorialObject = (GameObject)Instantiate(LevelData.QuadPrefab);
                tutorialObject.transform.position = new Vector3(2.49f, -0.44f, -1f);
                tutorialObject.transform.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
                tutorialObject.transform.localScale = new Vector3(8.07f, 1.89f, 1f);
                tutorialObject.transform.parent = levelObjectsGrid.transform;
                tutorialObject.renderer.material = LevelData.Materials[8];
                break;
            case 46:
                tutorialObject = (GameObject)Instantiate(LevelData.QuadPrefab);
                tutorialObject.transform.position = new Vector3(3.29f, -0.44f, -1f);
                tutorialObject.transform.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
                tutorialObject.transform.localScale = new Vector3(10.25f, 2.05f, 1f);
                tutorialObject.transform.parent = levelObjectsGrid.transform;
                tutorialObject.renderer.material = LevelData.Materials[9];
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Places one pooled wall-holder quad for a cell, named after its material and (row, column).
    /// It is scaled to 2 by 2, set 0.1 toward negative z from the cell location, and turned by the
    /// given degrees about z. It is returned so MakeWalls can stretch straight runs.
    /// </summary>
    private GameObject MakeWall(Vector3 levelObjectPosition, int x, int y, Material mat, float rotation)
    {
        GameObject wallObject = GameManager.Instance.ObjectPoolSystem.RequestObject(ObjectPoolSystem.ObjectType.WALL_HOLDER);
        wallObject.name = mat.name + "_(" + y + "," + x + ")";
        wallObject.transform.parent = wallObjectsGrid.transform;

        wallObject.renderer.material = mat;
        wallObject.transform.eulerAngles = new Vector3(0, 180.0f, rotation);

        wallObject.transform.position = levelObjectPosition + new Vector3(0, 0, -0.1f);
        wallObject.transform.localScale = new Vector3(2, 2, 1);

        // Both corner materials are nudged 0.1 diagonally: up-left at 0, up-right at 90,
        // down-right at 180 and down-left at 270. The int cast means only whole quarter turns
        // match.
        if (mat.name == "wall_tile_corner")
        {
            switch ((int)rotation)
            {
                case 0:
                    wallObject.transform.position += new Vector3(-0.1f, 0.1f, 0);
                    break;
                case 90:
                    wallObject.transform.position += new Vector3(0.1f, 0.1f, 0);
                    break;
                case 180:
                    wallObject.transform.position += new Vector3(0.1f, -0.1f, 0);
                    break;
                case 270:
                    wallObject.transform.position += new Vector3(-0.1f, -0.1f, 0);
                    break;
            }
        }

        if (mat.name == "wall_tile_corner2")
        {
            switch ((int)rotation)
            {
                case 0:
                    wallObject.transform.position += new Vector3(-0.1f, 0.1f, 0);
                    break;
                case 90:
                    wallObject.transform.position += new Vector3(0.1f, 0.1f, 0);
                    break;
                case 180:
                    wallObject.transform.position += new Vector3(0.1f, -0.1f, 0);
                    break;
                case 270:
                    wallObject.transform.position += new Vector3(-0.1f, -0.1f, 0);
                    break;
            }
        }

        return wallObject;
    }

    /// <summary>
    /// Puts a 4 by 4 quad named "smudge" behind the object, 0.05 further along z, and parents it so
    /// it moves with the object. Codes 2, 6 and 7 pick Materials[10], [11] and [12]; any other code
    /// keeps the prefab's material. The name is what ResetLevel checks before making another.
    /// </summary>
    private void MakeSmudge(GameObject levelObject, int smudgeType)
    {
        extraTile = (GameObject)Instantiate(LevelData.QuadPrefab);
        if (smudgeType == 2)
            extraTile.renderer.material = LevelData.Materials[10];
        if (smudgeType == 6)
            extraTile.renderer.material = LevelData.Materials[11];
        if (smudgeType == 7)
            extraTile.renderer.material = LevelData.Materials[12];
        extraTile.transform.localScale = new Vector3(4f, 4f, 1f);
        extraTile.transform.position = levelObject.transform.position + new Vector3(0, 0, 0.05f);
        extraTile.transform.parent = levelObject.transform;
        extraTile.AddComponent<Smudge>();
        extraTile.name = "smudge";
    }

    /// <summary>
    /// Maps column x and row y to the cell's world position. Columns spread over WIDTH from x 0,
    /// and rows run downward from y 0 over HEIGHT. The arguments are (column, row), the reverse of
    /// the layers, which is why callers pass (j, i).
    /// </summary>
    public Vector2 GetLocation(int x, int y)
    {
        return new Vector2(((float)x / (float)GlobalData.COLUMNS) * GlobalData.WIDTH, -((float)y / (float)GlobalData.ROWS) * GlobalData.HEIGHT);
    }

    /// <summary>
    /// Decodes a row-major cell index into (column, row). With 20 columns, 45 gives (5, 2).
    /// </summary>
    public Vector2 GetXYFromInt(int pos)
    {
        return new Vector2(pos % GlobalData.COLUMNS, pos / GlobalData.COLUMNS);
    }

    /// <summary>
    /// Only tracked objects are queued, and each object at most once. Update deactivates them at
    /// its next run.
    /// </summary>
    public void DisableAtNextOpportunity(GameObject obj)
    {
        if (levelObjects.Contains(obj) && !levelObjectsToDisable.Contains(obj))
        {
            levelObjectsToDisable.Add(obj);
        }
    }

    /// <summary>
    /// True for a wall cell whose only open side is north. West, east and south must be walls or
    /// off the grid, and north must be an open cell inside it, so a wall on row 0 is never a north
    /// edge.
    /// </summary>
    private bool WallIsNorthEdge(int x, int y)
    {
        if (levelObjectsLayer.GetIndex(y, x) == 1)
        {
            //Check West
            if (x > 0 && levelObjectsLayer.GetIndex(y, x - 1) != 1)
                return false;
            //Check East
            if (x < GlobalData.COLUMNS - 1 && levelObjectsLayer.GetIndex(y, x + 1) != 1)
                return false;
            //Check South
            if (y < GlobalData.ROWS - 1 && levelObjectsLayer.GetIndex(y + 1, x) != 1)
                return false;
            //Check North
            if (y > 0 && levelObjectsLayer.GetIndex(y - 1, x) != 1)
                return true;
        }

        return false;
    }

    /// <summary>
    /// The same rule as the north test, mirrored: true only when south is the single open side and
    /// lies inside the grid.
    /// </summary>
    private bool WallIsSouthEdge(int x, int y)
    {
        if (levelObjectsLayer.GetIndex(y, x) == 1)
        {
            //Check West
            if (x > 0 && levelObjectsLayer.GetIndex(y, x - 1) != 1)
                return false;
            //Check East
            if (x < GlobalData.COLUMNS - 1 && levelObjectsLayer.GetIndex(y, x + 1) != 1)
                return false;
            //Check North
            if (y > 0 && levelObjectsLayer.GetIndex(y - 1, x) != 1)
                return false;
            //Check South
            if (y < GlobalData.ROWS - 1 && levelObjectsLayer.GetIndex(y + 1, x) != 1)
                return true;
        }

        return false;
    }

    /// <summary>
    /// True only when west is the single open side of a wall cell and lies inside the grid.
    /// </summary>
    private bool WallIsWestEdge(int x, int y)
    {
        if (levelObjectsLayer.GetIndex(y, x) == 1)
        {
            //Check East
            if (x < GlobalData.COLUMNS - 1 && levelObjectsLayer.GetIndex(y, x + 1) != 1)
                return false;
            //Check North
            if (y > 0 && levelObjectsLayer.GetIndex(y - 1, x) != 1)
                return false;
            //Check South
            if (y < GlobalData.ROWS - 1 && levelObjectsLayer.GetIndex(y + 1, x) != 1)
                return false;
            //Check West
            if (x > 0 && levelObjectsLayer.GetIndex(y, x - 1) != 1)
                return true;
        }

        return false;
    }

    /// <summary>
    /// True only when east is the single open side of a wall cell and lies inside the grid.
    /// </summary>
    private bool WallIsEastEdge(int x, int y)
    {
        if (levelObjectsLayer.GetIndex(y, x) == 1)
        {
            //Check West
            if (x > 0 && levelObjectsLayer.GetIndex(y, x - 1) != 1)
                return false;
            //Check North
            if (y > 0 && levelObjectsLayer.GetIndex(y - 1, x) != 1)
                return false;
            //Check South
            if (y < GlobalData.ROWS - 1 && levelObjectsLayer.GetIndex(y + 1, x) != 1)
                return false;
            //Check East
            if (x < GlobalData.COLUMNS - 1 && levelObjectsLayer.GetIndex(y, x + 1) != 1)
                return true;
        }

        return false;
    }

    /// <summary>
    /// True when any of the eight neighbours inside the grid is not a wall. Off-grid neighbours
    /// count as walls. A wall in the middle of a 3 by 3 block of walls returns false, and so does
    /// any non-wall cell.
    /// </summary>
    private bool WallHasEdges(int x, int y)
    {
        if (levelObjectsLayer.GetIndex(y, x) == 1)
        {
            //Check West
            if (x > 0)
            {
                if (levelObjectsLayer.GetIndex(y, x - 1) != 1)
                    return true;

                if (y > 0 && levelObjectsLayer.GetIndex(y - 1, x - 1) != 1)
                    return true;

                if (y < GlobalData.ROWS - 1 && levelObjectsLayer.GetIndex(y + 1, x - 1) != 1)
                    return true;
            }

            //Check East
            if (x < GlobalData.COLUMNS - 1)
            {
                if (levelObjectsLayer.GetIndex(y, x + 1) != 1)
                    return true;

                if (y > 0 && levelObjectsLayer.GetIndex(y - 1, x + 1) != 1)
                    return true;

                if (y < GlobalData.ROWS - 1 && levelObjectsLayer.GetIndex(y + 1, x + 1) != 1)
                    return true;
            }

            //Check North
            if (y > 0 && levelObjectsLayer.GetIndex(y - 1, x) != 1)
                return true;

            //Check South
            if (y < GlobalData.ROWS - 1 && levelObjectsLayer.GetIndex(y + 1, x) != 1)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Chooses which wall a spike sits against, moves it there and records the facing, taking the
    /// column before the row.
    /// </summary>
    private void RotateAndSnapToWall(GameObject levelObject, int x, int y)
    {
        Entity.Direction direction = Entity.Direction.NORTH;

        // A wall to the west, or the left edge of the grid, makes the spike face WEST and moves it
        // one tile left.
        if (x > 0)
        {
            if (levelObjectsLayer.GetIndex(y, x - 1) == 1)
            {
                direction = Entity.Direction.WEST;
                levelObject.transform.position += new Vector3(-GlobalData.INGAME_TILE_SIZE.x, 0, 0);
            }
        }
        else
        {
            direction = Entity.Direction.WEST;
            levelObject.transform.position += new Vector3(-GlobalData.INGAME_TILE_SIZE.x, 0, 0);
        }

        // Otherwise, a wall one or two cells east, or sitting within two columns of the right
        // edge, makes it face EAST without moving it.
        if (direction != Entity.Direction.WEST)
        {
            if (x < GlobalData.COLUMNS - 2)
            {
                if (levelObjectsLayer.GetIndex(y, x + 1) == 1)
                {
                    direction = Entity.Direction.EAST;
                }
                else if (levelObjectsLayer.GetIndex(y, x + 2) == 1)
                {
                    direction = Entity.Direction.EAST;
                }
            }
            else
            {
                direction = Entity.Direction.EAST;
            }
        }

        // With no side wall found, it falls back to SOUTH.
        if (direction == Entity.Direction.NORTH)
        {
            direction = Entity.Direction.SOUTH;
        }

        // A wall above, or row 0, overrides any earlier choice with NORTH and moves the spike one
        // tile up. A WEST shift already applied stays, so a spike at (0, 0) ends up moved both
        // left and up yet facing NORTH.
        if (y > 0)
        {
            if (levelObjectsLayer.GetIndex(y - 1, x) == 1)
            {
                direction = Entity.Direction.NORTH;
                levelObject.transform.position += new Vector3(0, GlobalData.INGAME_TILE_SIZE.y, 0);
            }
        }
        else
        {
            direction = Entity.Direction.NORTH;
            levelObject.transform.position += new Vector3(0, GlobalData.INGAME_TILE_SIZE.y, 0);
        }

        if (direction == Entity.Direction.SOUTH)
        {
            if (y < GlobalData.ROWS - 2)
            {
                if (levelObjectsLayer.GetIndex(y + 1, x) == 1)
                {
                    direction = Entity.Direction.SOUTH; 
                }
                else if (levelObjectsLayer.GetIndex(y + 2, x) == 1)
                {
                    direction = Entity.Direction.SOUTH;
                }
            }
            else
            {
                direction = Entity.Direction.SOUTH;
            }
        }

        // The choice is written into the rotation layer, so InitLevel's rotation step reads the
        // snapped value. The enum value times 90 gives the z angle.
        levelObjectsRotation.SetIndex(y, x, (int)direction);
        levelObject.transform.eulerAngles = new Vector3(0, 180.0f, 90.0f * levelObjectsRotation.GetIndex(y, x));
        
        // Every call also moves the object 0.1 further toward negative z, on top of any tile
        // shifts, so calls on the same object add up.
        levelObject.transform.position += new Vector3(0, 0, -0.1f);

        if (levelObject.GetComponent<Entity>() != null)
            levelObject.GetComponent<Entity>().CurrentDirection = direction;
    }
}
