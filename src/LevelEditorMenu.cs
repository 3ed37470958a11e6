/*
 * Runs the touch-driven level editor. The player picks objects from a scrolling folder, drags them
 * onto a grid of two-tile cells, and can rotate, hide, link or delete them, carve or restore floor
 * with a swipe tool, and switch to a test-play mode and back. Every edit is written straight into
 * the static LevelData grids, which hold an object value, a floor or link value and a rotation for
 * each cell; InitNewLevel hands these grids to LevelSystem through SetLevelData. Update is the
 * only input entry point: a press selects an object or starts a floor stroke, holding past the tap
 * timer turns it into a drag, and the release commits the move through UpdateID or falls back to
 * the option and menu buttons. Many helpers share scratch fields such as gridLocation,
 * neighbourRange and the loop counters, so the order in which they are called matters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelEditorMenu : Menu
{
	/// <summary>
	/// True while a spike object is selected or being placed. It switches snapping and GridLocation
	/// to single-tile cells and sends UpdateID through the wall-corner rules instead of the normal
	/// placement checks.
	/// </summary>
	private bool spikeMode;
	/// <summary>
	/// Scratch row and column pair of one row and two columns: index (0,0) holds the row and (0,1)
	/// the column. It is used when a spike's wall cell is checked or restored.
	/// </summary>
	private IntArray tempSpikeID = new IntArray(1, 2);
	/// <summary>
	/// Press-length timer with a 0.35 s limit. A release before the limit counts as a tap; holding
	/// past it turns the press into a drag of the selected object.
	/// </summary>
	private Timer tapTimer = new Timer(0.35f);
	/// <summary>
	/// Screen position recorded at the press. It is compared with the live cursor so that a move of
	/// more than 5 pixels can end the tap window early.
	/// </summary>
	private Vector2 mousePosition = Vector2.zero;
	private GameObject					editorQuads;
	private GUIQuad						unlockEditor;
	private GUIQuad 					retryButton;
	private GUIQuad 					objectSelected;
	/// <summary>
	/// Hatched cells shown while an object is dragged. Index 0 sits on the object; for triangle,
	/// rotator, splitter and breakable-block objects, indices 1 to 4 sit two tiles above, right of,
	/// below and left of it.
	/// </summary>
	private GUIQuad[]					safeZones = new GUIQuad[5]; 
	private GUIQuad 					rotate;
	private GUIQuad						delete;
	private GUIQuad						upDown;
	private GUIQuad						link;
	private GUIQuad 					objectFolder;
	private GUIQuad 					floorTool;
	private GUIQuad 					testPublish;
	private GUIQuad 					nextObject;
	private GUIQuad 					previousObject;
	private GUIQuad					    rotatorObject;
	private GUIQuad					    ringObject;
	private GUIQuad						blockObject;
	private GUIQuad					    triangleObject;
	private GUIQuad						transTriangleObject;
	private GUIQuad						splitterObject;
	private GUIQuad						teleportObject;
	private GUIQuad						buttonObject;
	private GUIQuad						spikesObject;		
	private GUIQuad						objectsBack;	
	/// <summary>
	/// Folder items in scroll order. objectIterator and objectFolderIndex index into this list, and
	/// each item's Index is the value LevelObjects passes to AddObject.
	/// </summary>
	private List<GUIQuad> 				objectList = new List<GUIQuad>();			
	private int							objectIterator;
	/// <summary>
	/// Number of folder items shown at once; when the folder holds more, the arrows scroll it one
	/// item at a time.
	/// </summary>
	private int 						maxVisible = 5;
	private float						itemSpacing = 4.3f; 
	private float						itemScale = 3.2f;
	/// <summary>
	/// removeFloor and addFloor hold the floor tool state. The tool starts in remove mode, and each
	/// press picks remove or add from the first cell touched, so one stroke never mixes the two.
	/// </summary>
	private bool 						removeFloor;
	private bool 						addFloor;
	/// <summary>
	/// Cells of the 2x2 block that RemoveFloorObject found removable; the list is rebuilt on every
	/// call.
	/// </summary>
	private List<int[]> 				floorTilesToDelete = new List<int[]>();
	private bool 						removePossible = true;
	private int							tileIterator;
	/// <summary>
	/// Usually holds the very array GridLocation returns, so adding to its entries also changes
	/// gridLocation. For that reason the code calls GridLocation again before it checks each
	/// neighbour cell.
	/// </summary>
	private int[] 						tempGridLocation;
	private GameObject 					tempFloorObject;
	private List<GUIQuad>			    lockedIcons = new List<GUIQuad>();
	private Texture2D				    locked;
	/// <summary>
	/// Set by any edit. When true, Back opens the save popup instead of leaving the editor.
	/// </summary>
	private bool 						levelChanged;
	/// <summary>
	/// Cell of the previous floor-stroke sample. SwipeTiles uses it to fill cells skipped between
	/// two frames, and it is only updated to cells inside the grid.
	/// </summary>
	private int[] 						lastFloorIndex = new int[2];
	/// <summary>
	/// True once the current press has touched a cell inside the grid with the floor tool. On
	/// release it triggers a wall rebuild, and it stops that same release from toggling the floor
	/// tool button.
	/// </summary>
	private bool 						floorChanged;
	private bool 						objectFolderActive;
	private int 						objectFolderSize;
	private int 						objectFolderIndex;
	/// <summary>
	/// True during test play. Update then only listens for the retry and back buttons.
	/// </summary>
	private bool 						publishMode;  
	private int							hSwipeDiff;
	private int							vSwipeDiff;
	private int 						steps;
	private float  						hStepSize;
	private float  						vStepSize;
	private int 						swipeIter;
	private int 						diffX;
	private int 						diffY;
	/// <summary>
	/// The single array reused by every GridLocation call. A caller that keeps a result across
	/// another GridLocation call must copy it first.
	/// </summary>
	private int[] 						gridLocation = new int[2];
	private GameObject 					selectedObject;
	private Entity	  					selectedEntity;
	private bool 						selected;
	/// <summary>
	/// Object-layer value of the selected object. It is kept here because dragging zeroes the
	/// object's grid cell until UpdateID or ToPreviousLocation writes the value back.
	/// </summary>
	private int 						selectedIndex;
	private float  						targetAngle;
	private Vector3 					targetPosition = Vector3.zero;
	private bool						movementEnabled;
	/// <summary>
	/// True for objects other than walls. Their position sits half a tile off the cell corner, so
	/// cell lookups subtract half a tile in x and add half a tile in y first.
	/// </summary>
	private bool						movementOffset;
	private int[] 						moveID;
	private GameObject                  levelObject;
	private Entity  					entityObject;
	private int 						levelObjectIter;
	/// <summary>
	/// newObject stays true while an object taken from the folder has not yet been written to the
	/// grids; newIndex is the object-layer value it will get.
	/// </summary>
	private bool						newObject;
	private int 						newIndex;
	/// <summary>
	/// numberOfWalls and isWall are filled by UpdateSpikeRotation for the 2x2 block at a spike
	/// cell. isWall is ordered top-left, top-right, bottom-left, bottom-right.
	/// </summary>
	private int 						numberOfWalls;
	private List<bool> 					isWall = new List<bool>();
	/// <summary>
	/// Object-layer values that block the outer ring of a 4x4 check. They are the folder indices of
	/// the rotator (2), block (6), triangle (7) and splitter (8), the value 1 written where floor
	/// was removed, and the negatives of all of these, as left by FillNegativeArea.
	/// </summary>
	private List<int>                   twoThicknessObjects = new List<int>{1, 2, 6, 7, 8, -1, -2, -6, -7, -8};	
	/// <summary>
	/// Lower bounds of the SpikesValid scan, with neighbourRange holding the matching upper bounds.
	/// </summary>
	private int							startX;
	private int							startY; 
	/// <summary>
	/// Partner teleport waiting to be deleted after its twin. DeleteObject uses it to recurse
	/// exactly once and to stop the recursion.
	/// </summary>
	private GameObject 					teleportTwin;
	/// <summary>
	/// Option buttons chosen by UpdateOptions for the current selection, in the order they are laid
	/// out.
	/// </summary>
	private List<GUIQuad> 				buttonsActive = new List<GUIQuad>();
	private int 						activeIterator;
	/// <summary>
	/// Shared scan window for the neighbour checks. x holds the lowest offset and y the highest,
	/// except in SpikesValid, where x and y are the column and row upper bounds. Each check
	/// overwrites it.
	/// </summary>
	private Vector2 					neighbourRange = Vector2.zero;
	private int							neighbourIterX;
	private int							neighbourIterY;
	private LevelSystem					levelSystem;
	private LevelEditorManager			levelEditorManager;
	private int 						negativeAreaIteratorX;
	private int							negativeAreaIteratorY;
	/// <summary>
	/// linkGUIQuads[i] is the paperclip marker for linkableObjects[i]. Markers are only ever added,
	/// so there can be more markers than objects, and spare ones stay disabled.
	/// </summary>
	private List<Entity>				linkableObjects = new List<Entity>();
	private List<GUIQuad>				linkGUIQuads = new List<GUIQuad>();	
	private GUIQuad						tempLinkQuad;
	private int 						linkIterator;
	private bool						linkMode;
	private IntArray					tempLinkID;
	private int							tempLinkNum;
	/// <summary>
	/// When true, objects snap to single tiles instead of the two-tile grid, and floor removal goes
	/// ahead even when a block contains a cell that is not empty.
	/// </summary>
	public bool							devMode;
	private int 						saveIndex;
	/// <summary>
	/// Name the level had when the editor was enabled; Back asks to save when LevelName differs
	/// from it.
	/// </summary>
	private string                      previousLevelName = string.Empty;
	private string                      levelName = "My Level";
	/// <summary>
	/// True between ActivatePublishMode and BackToLevelEditor.
	/// </summary>
	public bool PublishMode
	{
		get { return this.publishMode; }
	}
	public int SaveIndex
	{
		get { return this.saveIndex; }
		set { this.saveIndex = value; }
	}
	public string PreviousLevelName
	{
		get { return this.previousLevelName; }
		set { this.previousLevelName = value; }
	}
	public string LevelName
	{
		get { return this.levelName; }
		set { this.levelName = value; }
	}
	/// <summary>
	/// Write-only. Setting it to false lets Back leave without the save popup, unless the level
	/// name changed.
	/// </summary>
	public bool LevelChanged
	{
		set { this.levelChanged = value; }
	}
	/// <summary>
	/// Builds every editor quad once and then starts a fresh level. InitPrefabs runs before any
	/// Instantiate call, and the safe zones are created last, after the level is set up.
	/// </summary>
	public void Init(LevelSystem _levelSystem, LevelEditorManager _levelEditorManager)
	{
		this.levelSystem = _levelSystem;
		this.levelEditorManager = _levelEditorManager;
		this.InitPrefabs();
		this.editorQuads = new GameObject();
		this.editorQuads.name = "levelEditorMenu";
		this.UpdateScreen();
		
		this.locked = (Texture2D)Resources.Load("Textures/Menu/lock");
		
		// INIT GUI
		this.GUIQuads.Add(this.retryButton = ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
		this.GUIQuads.Add(this.objectFolder = ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
		this.GUIQuads.Add(this.floorTool = ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
		this.GUIQuads.Add(this.testPublish = ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
		this.GUIQuads.Add(this.nextObject = ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
		this.GUIQuads.Add(this.previousObject = ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
		this.GUIQuads.Add(this.objectSelected = ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
		this.GUIQuads.Add(this.rotate = ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
		this.GUIQuads.Add(this.delete = ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
		this.GUIQuads.Add(this.upDown = ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
		this.GUIQuads.Add(this.link = ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
		this.GUIQuads.Add(this.rotatorObject = ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
		this.GUIQuads.Add(this.triangleObject = ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
		this.GUIQuads.Add(this.transTriangleObject = ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
		this.GUIQuads.Add(this.ringObject = ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
		this.GUIQuads.Add(this.splitterObject = ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
		this.GUIQuads.Add(this.blockObject= ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
		this.GUIQuads.Add(this.teleportObject = ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
		this.GUIQuads.Add(this.buttonObject = ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
		this.GUIQuads.Add(this.spikesObject = ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
	
		// The retry button starts disabled; only ActivatePublishMode enables it for test play.
		this.retryButton.Init(this.editorQuads.transform, "retryButton", (Texture2D)Resources.Load("Textures/InGame/retry"), this.SetPositionTopLeft(0.96f, 0.04f, 2.0f, 2.0f, this.retryButton));
	     	this.retryButton.AddChild(this.childQuadPrefab, (Texture2D)Resources.Load("Textures/LevelEditor/round_button"), 4.0f);
		this.retryButton.Disable();
		this.retryButton.SetBoundsScale(new Vector3(3.0f, 3.0f, 1.0f));
		this.retryButton.SoundEffect = "ButtonPress";
		
		this.InitBackButton(this.editorQuads.transform);
		this.objectSelected.Init(this.editorQuads.transform, "selected", (Texture2D)Resources.Load("Textures/LevelEditor/object_selected"), this.SetPositionTopLeft(0.0f, 0.0f, 1.0f, 1.0f, this.objectSelected));
	
		this.rotate.Init(this.editorQuads.transform, "rotate", (Texture2D)Resources.Load("Textures/LevelEditor/rotate"), this.SetPositionTopLeft(0.0f, 0.0f, 2.0f, 2.0f, this.rotate));
		this.delete.Init(this.editorQuads.transform, "delete", (Texture2D)Resources.Load("Textures/LevelEditor/delete"), this.SetPositionTopLeft(0.0f, 0.0f, 2.0f, 2.0f, this.delete));
		this.upDown.Init(this.editorQuads.transform, "upDown", (Texture2D)Resources.Load("Textures/LevelEditor/lightbulb_disabled"), this.SetPositionTopLeft(0.0f, 0.0f, 2.0f, 2.0f, this.upDown));
		this.link.Init(this.editorQuads.transform, "link", (Texture2D)Resources.Load("Textures/LevelEditor/paperclip"), this.SetPositionTopLeft(0.0f, 0.0f, 2.0f, 2.0f, this.link));
		
		this.objectFolder.Init(this.editorQuads.transform, "objectFolder", (Texture2D)Resources.Load("Textures/LevelEditor/object_folder"), this.SetPositionTopLeft(0.03f, 0.15f, 2.5f, 2.5f, this.objectFolder));
		this.floorTool.Init(this.editorQuads.transform, "floorTool", (Texture2D)Resources.Load("Textures/LevelEditor/walls_folder"), this.SetPositionTopLeft(0.03f, 0.35f, 2.5f, 2.5f, this.floorTool));
		this.testPublish.Init(this.editorQuads.transform, "testPublish", (Texture2D)Resources.Load("Textures/LevelEditor/test"),  this.SetPositionTopLeft(0.03f, 0.55f, 2.5f, 2.5f, this.testPublish));
		
		this.nextObject.Init(this.editorQuads.transform, "arrowRight", (Texture2D)Resources.Load("Textures/Menu/Buttons/Arrows/arrow_right_inverted"), this.SetPositionTopLeft(0.0f, 0.0f, 3.5f, 3.5f, this.nextObject));
		this.previousObject.Init(this.editorQuads.transform, "arrowLeft", (Texture2D)Resources.Load("Textures/Menu/Buttons/Arrows/arrow_left_inverted"), this.SetPositionTopLeft(0.0f, 0.0f, 3.5f, 3.5f, this.previousObject));
		
		// The tool buttons are placed in world units after Init. The captions below are offset
		// from objectFolder's position, so moving objectFolder moves all three captions with it.
		this.objectFolder.SetPosition(new Vector3(-0.6f, -0.7f, this.menuItemDepth));
		this.floorTool.SetPosition(new Vector3(-0.6f, -1.84f, this.menuItemDepth));
		this.testPublish.SetPosition(new Vector3(-0.6f, -3.1f, this.menuItemDepth));
		this.AddText(this.objectFolder.transform.position-new Vector3(0.0f, 0.54f, 0.0f), "Objects", "Objects", GlobalData.Scale(20), GUIItem.NormalTextColor, this.editorQuads.transform);
		this.AddText(this.objectFolder.transform.position-new Vector3(0.0f, 1.68f, 0.0f), "WallTool", "Wall tool", GlobalData.Scale(20), GUIItem.NormalTextColor, this.editorQuads.transform);
		this.AddText(this.objectFolder.transform.position-new Vector3(0.0f, 3.0f, 0.0f), "TestPublish", "Test & \nPublish", GlobalData.Scale(20), GUIItem.NormalTextColor, this.editorQuads.transform);
		

		// Info line centred under the grid, half a row below the last row; UpdateInfoText rewrites
		// it.
		this.AddText(new Vector3(((float)GlobalData.COLUMNS*0.5f)*GlobalData.INGAME_TILE_SIZE.x, -(((float)GlobalData.ROWS+0.55f)*GlobalData.INGAME_TILE_SIZE.y), 0.0f), "Info", "Please give your level a name.", GlobalData.Scale(24), GUIItem.NormalTextColor, this.editorQuads.transform);
		
	     	this.rotate.AddChild(this.childQuadPrefab, (Texture2D)Resources.Load("Textures/LevelEditor/round_button"), 4.0f, -0.25f);
	     	this.delete.AddChild(this.childQuadPrefab, (Texture2D)Resources.Load("Textures/LevelEditor/round_button"), 4.0f, -0.25f);
	     	this.upDown.AddChild(this.childQuadPrefab, (Texture2D)Resources.Load("Textures/LevelEditor/round_button"), 4.0f, -0.25f);
	     	this.link.AddChild(this.childQuadPrefab, (Texture2D)Resources.Load("Textures/LevelEditor/round_button"), 4.0f, -0.25f);
	     	
		// A highlight texture replaces the normal one when Highlight(true) is called: the lit bulb
		// marks an up object, and the crossed paperclip is used on the link button.
		this.upDown.HighlightMaterial = (Texture2D)Resources.Load("Textures/LevelEditor/lightbulb");
		this.link.HighlightMaterial = (Texture2D)Resources.Load("Textures/LevelEditor/paperclip_disabled");

		
		// Touch areas for the three tool buttons, which SetBoundsScale then widens to 4x4.
		GUIItem.AddRectangleButton(2, 2, this.floorTool.gameObject, 2.5f, 2.5f, 0, 3);
		GUIItem.AddRectangleButton(2, 2, this.objectFolder.gameObject, 2.5f, 2.5f, 0, 3);
		GUIItem.AddRectangleButton(2, 2, this.testPublish.gameObject, 2.5f, 2.5f, 0, 3);
		
		this.floorTool.SetBoundsScale(new Vector3(4.0f, 4.0f, 1.0f));
		this.objectFolder.SetBoundsScale(new Vector3(4.0f, 4.0f, 1.0f));
		this.testPublish.SetBoundsScale(new Vector3(4.0f, 4.0f, 1.0f));

		this.objectSelected.Disable();
		
		this.DisableOptions();

		// Object folder
		this.rotatorObject.Init(this.editorQuads.transform, "rotatorObject", (Texture2D)Resources.Load("Textures/Objects/TriangleRed_01"), this.SetPositionTopLeft(0.0f, 0.0f, 4.0f, 4.0f, this.rotatorObject), this.objectList, 2);
		this.ringObject.Init(this.editorQuads.transform, "ringObject", (Texture2D)Resources.Load("Textures/Objects/collectible_ring"), this.SetPositionTopLeft(0.0f, 0.0f, 4.0f, 4.0f,this.ringObject), this.objectList, 3);
		this.spikesObject.Init(this.editorQuads.transform, "spikesObject", (Texture2D)Resources.Load("Textures/LevelEditor/button_spikes"), this.SetPositionTopLeft(0.0f, 0.0f, 4.0f, 4.0f, this.spikesObject), this.objectList, 5);
		this.blockObject.Init(this.editorQuads.transform, "blockObject", (Texture2D)Resources.Load("Textures/Objects/Block_01"), this.SetPositionTopLeft(0.0f, 0.0f, 4.0f, 4.0f, this.blockObject), this.objectList, 6);
		this.triangleObject.Init(this.editorQuads.transform, "triangleObject", (Texture2D)Resources.Load("Textures/Objects/TriangleBlue_01"), this.SetPositionTopLeft(0.0f, 0.0f, 4.0f, 4.0f, this.triangleObject), this.objectList, 7);
		this.transTriangleObject.Init(this.editorQuads.transform, "transTriangleObject", (Texture2D)Resources.Load("Textures/Objects/TriangleBlue_Trans"), this.SetPositionTopLeft(0.0f, 0.0f, 4.0f, 4.0f, this.transTriangleObject), this.objectList,77);
		this.splitterObject.Init(this.editorQuads.transform, "splitterObject", (Texture2D)Resources.Load("Textures/Objects/Splitter"),this.SetPositionTopLeft(0.0f, 0.0f, 4.0f, 4.0f, this.splitterObject), this.objectList, 8);
		this.teleportObject.Init(this.editorQuads.transform, "teleportObject", (Texture2D)Resources.Load("Textures/Objects/teleport_blue"), this.SetPositionTopLeft(0.0f, 0.0f, 4.0f, 4.0f, this.teleportObject), this.objectList, 9);
		this.buttonObject.Init(this.editorQuads.transform, "buttonObject", (Texture2D)Resources.Load("Textures/Objects/Button"), this.SetPositionTopLeft(0.0f, 0.0f, 4.0f, 4.0f, this.buttonObject), this.objectList, 12);
	
		for (this.objectIterator=0; this.objectIterator < this.objectList.Count; this.objectIterator++)
		{
			// Each folder item gets a paper background rotated by (i % 4) * 90 degrees; for
			// example, item 5 gets 90 degrees and item 4 gets 0.
			this.objectList[this.objectIterator].AddChild(this.childQuadPrefab, (Texture2D)Resources.Load("Textures/LevelEditor/paperButton"), 5.0f, 0.0f, (float)(this.objectIterator % 4)*90.0f);
			
			this.objectList[this.objectIterator].SetScale(new Vector3(this.itemScale, this.itemScale, 1.0f));
			// Touch bounds are 1.2 times the drawn item size, so a press slightly off an item
			// still hits it.
			this.objectList[this.objectIterator].SetBoundsScale(new Vector3(this.itemScale*1.2f, this.itemScale*1.2f, 1.0f));
			this.objectList[this.objectIterator].SoundEffect = "ItemPress";
		}
		
		// While the editor is locked, four folder items and the floor tool get a lock icon, are
		// half transparent and ignore touches. UnlockEditor reverses all of this.
		if (!LevelEditor.EditorUnlocked)
		{
			this.lockedIcons.Add(this.transTriangleObject.AddQuadChild(this.quadPrefab, this.locked, 2.0f, new Vector3(0.0f, 0.0f, 0.25f)));
			this.lockedIcons.Add(this.splitterObject.AddQuadChild(this.quadPrefab, this.locked, 2.0f, new Vector3(0.0f, 0.0f, 0.25f)));
			this.lockedIcons.Add(this.teleportObject.AddQuadChild(this.quadPrefab, this.locked, 2.0f, new Vector3(0.0f, 0.0f, 0.25f)));
			this.lockedIcons.Add(this.buttonObject.AddQuadChild(this.quadPrefab, this.locked, 2.0f, new Vector3(0.0f, 0.0f, 0.25f)));
			this.lockedIcons.Add(this.floorTool.AddQuadChild(this.quadPrefab, this.locked, 2.0f, new Vector3(0.0125f, 0.01f, 0.25f)));
			
			this.transTriangleObject.Touchable = false;
			this.splitterObject.Touchable = false;
			this.teleportObject.Touchable = false;
			this.buttonObject.Touchable = false;	
			this.floorTool.Touchable = false;
			
			this.transTriangleObject.SetAlpha(0.5f);
			this.splitterObject.SetAlpha(0.5f);
			this.teleportObject.SetAlpha(0.5f);
			this.buttonObject.SetAlpha(0.5f);	
			this.floorTool.SetAlpha(0.5f);
		}


		// Backing strip drawn behind the folder items; it is shown only while the folder is open.
		this.GUIQuads.Add(this.objectsBack = GUIItem.AddObjectsBackground(new Vector3(2.5f, -0.7f, 0.0f), 24, this.maxVisible-2, 1.0f, 1.0f, 3, 2));
		this.objectsBack.transform.parent = this.editorQuads.transform;
		this.objectsBack.Disable();
		// Toggle crosses on the splitter and teleport items. EnableLevelObjects turns them on when
		// the one-splitter or three-teleport-pair limit is reached.
		this.splitterObject.AddToggleChild(this.childQuadPrefab, (Texture2D)Resources.Load("Textures/LevelEditor/cross"), 1.0f, new Vector3(-0.05f, -0.05f, 0.5f), false);
		this.teleportObject.AddToggleChild(this.childQuadPrefab, (Texture2D)Resources.Load("Textures/LevelEditor/cross"), 1.0f, new Vector3(-0.05f, -0.05f, 0.5f), false);
		// Folder size is fixed here; the scrolling math in NextObject and LevelObjects relies on
		// it.
		this.objectFolderSize = this.objectList.Count;
		
		// The arrow touch areas are narrower and taller than the arrow graphics.
		this.nextObject.SetBoundsScale(new Vector3(this.nextObject.transform.localScale.x*0.8f, this.nextObject.transform.localScale.y*1.5f, 1.0f));
		this.previousObject.SetBoundsScale(new Vector3(this.previousObject.transform.localScale.x*0.8f, this.previousObject.transform.localScale.y*1.5f, 1.0f));

		// Init new level
		this.InitNewLevel();
		
		this.DisableAllObjects();
		// The timer starts stopped and is only started by a press.
		this.tapTimer.Initialize();
		this.tapTimer.SetStart(false);
		
		// The five safe zones show the add-area hatching. The delete-area hatching is their
		// highlight texture, which UpdateSafeZones and UpdateSpikeSafeZone switch on for blocked
		// cells.
		for (this.guiQuadIterator=0; this.guiQuadIterator < this.safeZones.Length; this.guiQuadIterator++)
		{
			this.GUIQuads.Add(this.safeZones[this.guiQuadIterator] = ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
			this.safeZones[this.guiQuadIterator].Init(this.editorQuads.transform, "safezone", (Texture2D)Resources.Load("Textures/LevelEditor/hatching_addArea"), this.SetPositionTopLeft(0.0f, 0.0f, 1.0f, 1.0f, this.safeZones[this.guiQuadIterator]));
			this.safeZones[this.guiQuadIterator].HighlightMaterial = (Texture2D)Resources.Load("Textures/LevelEditor/hatching_deleteArea");
			this.safeZones[this.guiQuadIterator].Depth = -0.5f;
			this.safeZones[this.guiQuadIterator].Disable();
		}
	}
	
	/// <summary>
	/// Lifts every restriction Init applied to a locked editor, stores the unlocked flag and saves
	/// the game.
	/// </summary>
	public void UnlockEditor()
	{
		for (this.guiQuadIterator = 0; this.guiQuadIterator < this.lockedIcons.Count; this.guiQuadIterator++)
		{
			GameObject.Destroy(this.lockedIcons[this.guiQuadIterator].gameObject);
		}
		
		this.transTriangleObject.Touchable = true;
		this.splitterObject.Touchable = true;
		this.teleportObject.Touchable = true;
		this.buttonObject.Touchable = true;
		this.floorTool.Touchable = true;
		
		this.transTriangleObject.SetAlpha(1.0f);
		this.splitterObject.SetAlpha(1.0f);
		this.teleportObject.SetAlpha(1.0f);
		this.buttonObject.SetAlpha(1.0f);
		this.floorTool.SetAlpha(1.0f);
		
		LevelEditor.EditorUnlocked = true;		
		HandleData.SaveGame();
		
		this.unlockEditor.Disable();
	}

	/// <summary>
	/// Sets the info line from a keyword. An unknown keyword leaves the current text unchanged.
	/// </summary>
	public void UpdateInfoText(string type)
	{
		switch (type)
		{
			case "WALL":
				this.UpdateText("Info", "The wall tool adds or removes walls.");
				break;
			case "DRAG":
				this.UpdateText("Info", "Drag an object from the object bar.");
				break;
			case "HIDE":
				this.UpdateText("Info", "Tap the lightbulb to switch between hidden/unhidden.");
				break;
			case "SPIKES":
				this.UpdateText("Info", "Spikes must be placed on walls.");
				break;
			case "BUTTON":
				this.UpdateText("Info", "Tap the paperclip to link objects to the button.");
				break;
			case "RESET":
				this.UpdateText("Info", string.Empty);
				break;
		}
	}

	/// <summary>
	/// Rebuilds linkableObjects from all level objects. It is called after floor edits, on test
	/// start and on return, because objects and their link values may have changed.
	/// </summary>
	public void SetLinkableObjects()
	{	
	
		this.linkableObjects.Clear();

		for (this.levelObjectIter=0; this.levelObjectIter < this.levelSystem.LevelObjects.Count; this.levelObjectIter++)
		{
			if (this.levelSystem.LevelObjects[this.levelObjectIter] != null)
			{
				this.entityObject = this.levelSystem.LevelObjects[this.levelObjectIter].GetComponent<Entity>();
				if (this.entityObject != null)
				{
					// Floor value 0 means plain and a value above 2 means linked to a button;
					// these objects can be offered for linking. Values 1 and 2 belong to an object
					// hidden or shown on its own, and such objects are skipped.
					if (LevelData.FloorObjectsLayer.GetIndex(this.entityObject.ID.GetIndex(0, 0), this.entityObject.ID.GetIndex(0, 1)) == 0 || LevelData.FloorObjectsLayer.GetIndex(this.entityObject.ID.GetIndex(0, 0), this.entityObject.ID.GetIndex(0, 1)) > 2)
					{
						this.AddLinkableObject(this.levelSystem.LevelObjects[this.levelObjectIter].GetComponent<Entity>());
					}
				}
			}
		}
	}

	/// <summary>
	/// Only splitters, triangles, rings and teleports can be linked to a button. A marker quad is
	/// created when the list outgrows the existing markers.
	/// </summary>
	private void AddLinkableObject(Entity linkEntity)
	{
		if (linkEntity != null)
		{
			if (linkEntity.Type == Entity.EntityType.SPLITTER ||
				linkEntity.Type == Entity.EntityType.TRIANGLE ||
				linkEntity.Type == Entity.EntityType.RING ||
				linkEntity.Type == Entity.EntityType.TELEPORT1 ||
				linkEntity.Type == Entity.EntityType.TELEPORT2 ||
				linkEntity.Type == Entity.EntityType.TELEPORT3)
			{
				this.linkableObjects.Add(linkEntity);
				
				if (this.linkableObjects.Count > this.linkGUIQuads.Count)
				{
					this.linkGUIQuads.Add(this.tempLinkQuad = ((GameObject)GameObject.Instantiate(this.quadPrefab)).transform.GetComponent<GUIQuad>());
					this.tempLinkQuad.Init(this.editorQuads.transform, "link", (Texture2D)Resources.Load("Textures/LevelEditor/paperclip"), this.SetPositionTopLeft(0.0f, 0.0f, 2.0f, 2.0f, this.tempLinkQuad));
					this.tempLinkQuad.AddChild(this.childQuadPrefab, (Texture2D)Resources.Load("Textures/LevelEditor/round_button"), 4.0f);
					this.tempLinkQuad.SetBoundsScale(new Vector3(3.0f, 3.0f, 1.0f));
					this.tempLinkQuad.SetAlpha(0.5f);
					this.tempLinkQuad.HighlightMaterial = (Texture2D)Resources.Load("Textures/LevelEditor/paperclip_disabled");
					this.tempLinkQuad.Disable();
					// Markers sit half a unit in front of the menu depth, and OptionTouched and
					// Options hit-test them at that same depth.
					this.tempLinkQuad.Depth = this.menuItemDepth-0.5f;
				}
			}
		}
	}
	
	/// <summary>
	/// Drops an object from the link candidates. If its floor value holds a button link, the object
	/// is also removed from that button.
	/// </summary>
	private void RemoveLinkableObject(Entity linkEntity)
	{
		if (linkEntity != null && this.linkableObjects.Contains(linkEntity))
		{
			this.linkableObjects.Remove(linkEntity);
			this.tempLinkNum = LevelData.FloorObjectsLayer.GetIndex(linkEntity.ID.GetIndex(0, 0), linkEntity.ID.GetIndex(0, 1));
			
			// Remove linked button
			if (this.tempLinkNum > 2)
			{
				// Strips the 1000 or 2000 state prefix to get the button's cell number; for
				// example, 2077 and 1077 both give 77.
				this.tempLinkNum -= (this.tempLinkNum >= 2000 ? 2000 : 1000);
				// The button is found by its name, which UpdateID keeps as "button_(row,col)"; a
				// renamed button would not be found here.
				GameObject.Find("button_(" + this.levelSystem.GetXYFromInt(this.tempLinkNum).y + "," + this.levelSystem.GetXYFromInt(this.tempLinkNum).x + ")").GetComponent<Button>().RemoveLinkedObject(linkEntity.gameObject);
			}
		}
	}
	
	/// <summary>
	/// After a button moves, rewrites each linked object's floor value so that it points at the new
	/// cell while keeping the object's 1000 or 2000 state. For example, 2077 becomes 2000 + new row
	/// * COLUMNS + new column.
	/// </summary>
	private void UpdateLinks(Entity _entityObject, int[] id)
	{
		for (this.linkIterator = 0; this.linkIterator < _entityObject.GetComponent<Button>().LinkedObjects.Count; this.linkIterator++)
		{
			this.tempLinkID = _entityObject.GetComponent<Button>().LinkedObjects[this.linkIterator].GetComponent<Entity>().ID;
			LevelData.FloorObjectsLayer.SetIndex(this.tempLinkID.GetIndex(0, 0), this.tempLinkID.GetIndex(0, 1), (LevelData.FloorObjectsLayer.GetIndex(this.tempLinkID.GetIndex(0, 0), this.tempLinkID.GetIndex(0, 1)) >= 2000 ? 2000 : 1000) + id[0]*GlobalData.COLUMNS+id[1]);
		}
	}
	
	/// <summary>
	/// Unlinks every object from a button. Each pass removes an entry from LinkedObjects, so the
	/// index is stepped back to read the next entry from the same slot.
	/// </summary>
	private void RemoveLinks(Entity _entityObject)
	{
		for (this.linkIterator = 0; this.linkIterator < _entityObject.GetComponent<Button>().LinkedObjects.Count; this.linkIterator++)
		{
			this.AddOrRemoveUpDown(_entityObject.GetComponent<Button>().LinkedObjects[this.linkIterator], _entityObject.GetComponent<Button>().LinkedObjects[this.linkIterator].GetComponent<Entity>());
			this.tempLinkID = _entityObject.GetComponent<Button>().LinkedObjects[this.linkIterator].GetComponent<Entity>().ID;
			LevelData.FloorObjectsLayer.SetIndex(this.tempLinkID.GetIndex(0, 0), this.tempLinkID.GetIndex(0, 1), 0);
			_entityObject.GetComponent<Button>().RemoveLinkedObject(_entityObject.GetComponent<Button>().LinkedObjects[this.linkIterator]);
			this.linkIterator--;
		}
	}
	
	/// <summary>
	/// Converts a cell to a world position. The column comes first and the row second, and rows
	/// grow downward as negative y. With offset, the point moves half a tile right and half a tile
	/// down, to where objects other than walls sit.
	/// </summary>
	private Vector3 GetPosition(int x, int y, bool offset)
	{
		if (offset)
		{
			return new Vector3((((float)x/(float)GlobalData.COLUMNS)*GlobalData.WIDTH)+GlobalData.INGAME_TILE_SIZE.x*0.5f, -(((float)y/(float)GlobalData.ROWS)*GlobalData.HEIGHT)-GlobalData.INGAME_TILE_SIZE.y*0.5f, this.levelObjectDepth);
		}
		else 
		{
			return new Vector3(((float)x/(float)GlobalData.COLUMNS)*GlobalData.WIDTH, -(((float)y/(float)GlobalData.ROWS)*GlobalData.HEIGHT), this.levelObjectDepth);
		}
	}
    
	private Vector3 GetGridPosition(Vector3 position)
    {
        this.targetPosition.x = (Mathf.Floor(((this.targetPosition.x + GlobalData.INGAME_TILE_SIZE.x * 0.5f) / GlobalData.INGAME_TILE_SIZE.x) / 2f) * 2f) * GlobalData.INGAME_TILE_SIZE.x;
        this.targetPosition.y = (Mathf.Ceil(((this.targetPosition.y - GlobalData.INGAME_TILE_SIZE.y * 0.5f) / GlobalData.INGAME_TILE_SIZE.y) / 2f) * 2f) * GlobalData.INGAME_TILE_SIZE.y;
        return this.targetPosition;
	}
	
	/// <summary>
	/// Turns a screen point into a snapped world position. The screen y is flipped because screen
	/// coordinates grow upward while the grid grows downward.
	/// </summary>
	private Vector3 GetGridPositionFromMouse(Vector2 mousePosition, float z, bool offset)
	{
		this.targetPosition = base.GetPosition(mousePosition.x/ Screen.width, (Screen.height-mousePosition.y)/Screen.height, z);
		
		if (!this.devMode && !this.spikeMode)
		{
			// Normal mode snaps to even cells. With 1-unit tiles and no offset, x = 3.7 gives
			// floor((3.7 + 0.5) / 2) * 2 = 4 and y = -3.7 gives ceil((-3.7 - 0.5) / 2) * 2 = -4.
			// With offset, x = 3.7 first snaps to floor(1.85) * 2 = 2.
			this.targetPosition.x = Mathf.Floor((this.targetPosition.x+(!offset ? GlobalData.INGAME_TILE_SIZE.x*0.5f : 0.0f))/GlobalData.INGAME_TILE_SIZE.x / 2f)*2f*GlobalData.INGAME_TILE_SIZE.x;
			this.targetPosition.y = Mathf.Ceil((this.targetPosition.y-(!offset ? GlobalData.INGAME_TILE_SIZE.y*0.5f : 0.0f))/GlobalData.INGAME_TILE_SIZE.y / 2f)*2f*GlobalData.INGAME_TILE_SIZE.y;
		}
		else
		{
			// Dev and spike mode snap to single tiles, flooring on both axes.
			this.targetPosition.x = Mathf.Floor((this.targetPosition.x+(!offset ? GlobalData.INGAME_TILE_SIZE.x*0.5f : 0.0f))/GlobalData.INGAME_TILE_SIZE.x)*GlobalData.INGAME_TILE_SIZE.x;
			this.targetPosition.y = Mathf.Floor((this.targetPosition.y+(!offset ? GlobalData.INGAME_TILE_SIZE.y*0.5f : 0.0f))/GlobalData.INGAME_TILE_SIZE.y)*GlobalData.INGAME_TILE_SIZE.y;
		}
		
		// Adds the half-tile object offset. Normal mode moves down (-y), while dev and spike mode
		// move up (+y). Continuing the example, the offset x becomes 2.5.
		if (offset == true)
		{
			this.targetPosition.x += GlobalData.INGAME_TILE_SIZE.x*0.5f;
			if (!this.devMode && !this.spikeMode)
			{
				this.targetPosition.y -= GlobalData.INGAME_TILE_SIZE.y*0.5f;
			}
			else
			{
				this.targetPosition.y += GlobalData.INGAME_TILE_SIZE.y*0.5f;
			}
		}

		return this.targetPosition;
	}
	
	/// <summary>
	/// Makes an object the current selection. It places the frame and safe zones, enables dragging
	/// and sets spikeMode and the info text from the object's type.
	/// </summary>
	private void SelectObject(GameObject _levelObject)
	{
		this.selectedObject = _levelObject;
		this.selectedEntity = _levelObject.GetComponent<Entity>();
		
		if (this.newObject)
		{
			this.selectedIndex = this.newIndex;
		}
		else 
		{
			// An existing object's layer value is read from its cell now, because dragging zeroes
			// that cell.
			this.selectedIndex = LevelData.LevelObjectsLayer.GetIndex(this.selectedEntity.ID.GetIndex(0, 0), this.selectedEntity.ID.GetIndex(0, 1));
		}

		this.objectSelected.SetPosition(new Vector3(this.selectedEntity.transform.position.x, this.selectedEntity.transform.position.y, this.menuItemDepth));
		// The frame scales with thickness: thickness 1 gives 2.4 and thickness 2 gives 4.4.
		this.objectSelected.SetScale(new Vector3(2.0f, 2.0f, 1.0f)*this.selectedEntity.Thickness+new Vector3(0.4f, 0.4f, 0.0f));
		this.objectSelected.Enable();
		this.objectSelected.Depth = -0.5f;

		this.selected = true;
		
		// safeZones
		this.safeZones[0].SetPosition(new Vector3(this.selectedEntity.transform.position.x, this.selectedEntity.transform.position.y, this.menuItemDepth));
		this.safeZones[0].SetScale(this.objectSelected.transform.localScale-new Vector3(0.4f, 0.4f, 0.0f));
		this.safeZones[0].Enable();
		this.safeZones[0].SetAlpha(0.5f);
		// These four object kinds also get the four side zones, two tiles away in each direction.
		if (this.selectedEntity.Type == Entity.EntityType.TRIANGLE || 
		    this.selectedEntity.Type == Entity.EntityType.ROTATOR ||
		    this.selectedEntity.Type == Entity.EntityType.SPLITTER ||
		    this.selectedEntity.Type == Entity.EntityType.BREAKABLE_BLOCK)
		{
			this.safeZones[1].SetPosition(new Vector3(this.selectedEntity.transform.position.x, this.selectedEntity.transform.position.y+GlobalData.INGAME_TILE_SIZE.y*2.0f, this.menuItemDepth));
			this.safeZones[2].SetPosition(new Vector3(this.selectedEntity.transform.position.x+GlobalData.INGAME_TILE_SIZE.x*2.0f, this.selectedEntity.transform.position.y, this.menuItemDepth));
			this.safeZones[3].SetPosition(new Vector3(this.selectedEntity.transform.position.x, this.selectedEntity.transform.position.y-GlobalData.INGAME_TILE_SIZE.y*2.0f, this.menuItemDepth));
			this.safeZones[4].SetPosition(new Vector3(this.selectedEntity.transform.position.x-GlobalData.INGAME_TILE_SIZE.x*2.0f, this.selectedEntity.transform.position.y, this.menuItemDepth));
		
			for (this.guiQuadIterator = 1; this.guiQuadIterator < this.safeZones.Length; this.guiQuadIterator++)
			{
				this.safeZones[this.guiQuadIterator].SetScale(this.objectSelected.transform.localScale-new Vector3(0.4f, 0.4f, 0.0f));
				this.safeZones[this.guiQuadIterator].Enable();
				this.safeZones[this.guiQuadIterator].SetAlpha(0.5f);
			}
		}
		
		this.movementEnabled = true;

		// Walls keep movementOffset unchanged here, and only ClearSelection resets it to false.
		if (this.selectedEntity.Type != Entity.EntityType.WALL)
		{
			this.movementOffset = true;
		}
		
		// Spikes
		if (this.selectedEntity.Type == Entity.EntityType.SPIKES)
		{
			this.spikeMode = true;
			this.UpdateInfoText("SPIKES");
		}
		else 
		{
			if (this.selectedEntity.Type == Entity.EntityType.BUTTON)
			{
				this.UpdateInfoText("BUTTON");
			}
			this.spikeMode = false;
		}
		
		if (this.selectedEntity.GetComponent<UpDown>() != null)
		{
			this.UpdateInfoText("HIDE");			
		}
	}
	
	/// <summary>
	/// Drops the selection and hides its frame, options and zones. Link mode is left first so that
	/// its markers disappear and the tool buttons work again.
	/// </summary>
	private void ClearSelection()
	{
		this.UpdateInfoText("RESET");
		if (this.linkMode)
		{
			this.LinkMode(false);
		}
		
		this.selectedObject = null;
		this.selectedEntity = null;
		this.selectedIndex = 0;
		
		this.movementEnabled = false;
		this.movementOffset = false;
		
		this.objectSelected.Disable();
		this.DisableOptions();
		
		for (this.guiQuadIterator = 0; this.guiQuadIterator < this.safeZones.Length; this.guiQuadIterator++)
		{
			this.safeZones[this.guiQuadIterator].Disable();
		}
		
		this.selected = false;
		this.spikeMode = false;
	}

	/// <summary>
	/// Creates a new, unplaced object from a folder index and selects it. Teleports are created as
	/// a pair.
	/// </summary>
	private void AddObject(int index)
	{		
		this.ClearSelection();
		this.newObject = true;
			
		this.newIndex = index;
		// Teleports use layer values 9, 10 and 11 for up to three pairs; the first value not yet
		// in TeleportsActive is taken. For example, with 9 active and 10 free, the pair gets 10.
		if (this.newIndex == 9)
		{
			if (LevelEditor.TeleportsActive.Contains(9))
			{
				this.newIndex++;
				if (LevelEditor.TeleportsActive.Contains(10))
				{
					this.newIndex++;
				}
			}
			
			this.SelectObject(this.levelSystem.InitObject(this.newIndex));
			this.AddLinkableObject(this.selectedEntity);
			
			if (this.selectedEntity != null)
			{
				// Places the new teleport at the cell stored in its ID; GetPosition takes the
				// column first.
				this.selectedEntity.SetPosition(this.GetPosition(this.selectedEntity.ID.GetIndex(0, 1), this.selectedEntity.ID.GetIndex(0, 0), this.movementOffset));
				this.objectSelected.SetPosition(new Vector3(this.selectedEntity.transform.position.x, this.selectedEntity.transform.position.y, this.menuItemDepth));
				this.safeZones[0].SetPosition(new Vector3(this.selectedEntity.transform.position.x, this.selectedEntity.transform.position.y, this.menuItemDepth));
			}
			
			// Records the pair as active before the twin exists, so a deleted new teleport can
			// free it again.
			LevelEditor.TeleportsActive.Add(this.newIndex);
			this.AddTeleportObject(this.newIndex);
		}
		else 
		{
			this.SelectObject(this.levelSystem.InitObject(index));
			this.AddLinkableObject(this.selectedEntity);
		}
	}
	
	/// <summary>
	/// Creates the second teleport, cross-links the twins, and writes the twin into the grids at
	/// once through UpdateID. newObject and newIndex are then set again, so the first teleport
	/// stays pending until the release commits it.
	/// </summary>
	private void AddTeleportObject(int index)
	{
		this.levelObject = this.levelSystem.InitObject(index);
		this.AddLinkableObject(this.levelObject.GetComponent<Entity>());
		this.levelObject.GetComponent<Teleport>().Twin = this.selectedObject;
		this.selectedObject.GetComponent<Teleport>().Twin = this.levelObject;
		this.PlaceAtFirstFreePosition(this.levelObject);
		// Undoes the half-tile offset before the cell lookup. With 1-unit tiles, a twin at (2.5,
		// -2.5) maps to (2, -2), which is row 2, column 2.
		UpdateID(this.levelObject.GetComponent<Entity>(), this.GridLocation(new Vector2(this.levelObject.transform.position.x-GlobalData.INGAME_TILE_SIZE.x*0.5f, this.levelObject.transform.position.y+GlobalData.INGAME_TILE_SIZE.y*0.5f)));
		this.newObject = true;

		this.newIndex = index;
	}
	
	/// <summary>
	/// Scans even cells row by row from the top-left corner and moves the object to the first cell
	/// that is empty and free of neighbour clashes. If no such cell exists, the object stays where
	/// it is.
	/// </summary>
	private void PlaceAtFirstFreePosition(GameObject _levelObject)
	{	
		if (_levelObject != null)
		{
			for (this.vertIter=0; this.vertIter < GlobalData.ROWS-2; this.vertIter+=2)
			{	
				for (this.horiIter=0; this.horiIter < GlobalData.COLUMNS-2; this.horiIter+=2)
				{
					if ((LevelData.LevelObjectsLayer.GetIndex(this.vertIter, this.horiIter) == 0) && this.CheckNeighbours(this.vertIter, this.horiIter, false) == false)
					{
						_levelObject.GetComponent<Entity>().SetPosition(new Vector3(GlobalData.INGAME_TILE_SIZE.x*this.horiIter + GlobalData.INGAME_TILE_SIZE.x*0.5f, -(GlobalData.INGAME_TILE_SIZE.y*this.vertIter + GlobalData.INGAME_TILE_SIZE.y*0.5f), this.levelObjectDepth));
						if (this.selectedObject == _levelObject)
						{
							this.objectSelected.SetPosition(new Vector3(this.selectedEntity.transform.position.x, this.selectedEntity.transform.position.y, this.menuItemDepth));
						}
						return;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Removes floor under the 2x2 block at a touched cell. The block is removed only if each of
	/// its in-grid cells is empty (0) or holds spikes (5), and no thickness-two object sits on the
	/// block's outer ring.
	/// </summary>
	private void RemoveFloorObject(Vector3 position, bool swipeMode)
	{			
		this.newObject = true;
		this.newIndex = 1;
		this.floorTilesToDelete.Clear();
		this.removePossible = true;
		
		this.tempGridLocation = this.GridLocation(new Vector2(position.x, position.y));
		
		if (LevelEditor.WithinGrid(this.tempGridLocation[0], this.tempGridLocation[1]))
		{
			this.floorChanged = true;
		}

		// The top-left cell counts only if it lies inside the grid; a cell holding anything other
		// than 0 or 5 blocks the removal and stops the later checks.
		if (this.tempGridLocation[0] >= 0 && this.tempGridLocation[0] < GlobalData.ROWS)
		{
			if (this.tempGridLocation[1] >= 0 && this.tempGridLocation[1] < GlobalData.COLUMNS)
			{
				if (LevelData.LevelObjectsLayer.GetIndex(this.tempGridLocation[0], this.tempGridLocation[1]) == 0 || LevelData.LevelObjectsLayer.GetIndex(this.tempGridLocation[0], this.tempGridLocation[1]) == 5)
				{
					this.floorTilesToDelete.Add(new int[]{this.tempGridLocation[0], this.tempGridLocation[1]});
				}
				else
				{
					this.removePossible = false;
				}
			}
			if (this.removePossible == true)
			{
				this.tempGridLocation = this.GridLocation(new Vector2(position.x, position.y));
				// Accepting columns from -1 makes the right-hand neighbour of a block that starts
				// just left of the grid still count.
				if (this.tempGridLocation[1] >= -1 && this.tempGridLocation[1] < GlobalData.COLUMNS-1)
				{
					this.tempGridLocation[1] += 1;
					if (LevelData.LevelObjectsLayer.GetIndex(this.tempGridLocation[0], this.tempGridLocation[1]) == 0 || LevelData.LevelObjectsLayer.GetIndex(this.tempGridLocation[0], this.tempGridLocation[1]) == 5)
					{
						this.floorTilesToDelete.Add(new int[]{this.tempGridLocation[0], this.tempGridLocation[1]});
					}
					else
					{
						this.removePossible = false;
					}
				}
			}
		}
		if (removePossible == true)
		{
			this.tempGridLocation = this.GridLocation(new Vector2(position.x, position.y));

			// Bottom row, taken only while the top row found nothing blocking.
			if (this.tempGridLocation[0] >= -1 && this.tempGridLocation[0] < GlobalData.ROWS-1)
			{
				if (this.tempGridLocation[1] >= 0 && this.tempGridLocation[1] < GlobalData.COLUMNS)
				{
					this.tempGridLocation[0] += 1;
					if (LevelData.LevelObjectsLayer.GetIndex(this.tempGridLocation[0], this.tempGridLocation[1]) == 0 || LevelData.LevelObjectsLayer.GetIndex(this.tempGridLocation[0], this.tempGridLocation[1]) == 5)
					{
						this.floorTilesToDelete.Add(new int[]{this.tempGridLocation[0], this.tempGridLocation[1]});
					}
					else
					{
						this.removePossible = false;
					}
				}
				if (this.removePossible == true)
				{
					this.tempGridLocation = this.GridLocation(new Vector2(position.x, position.y));
					if (this.tempGridLocation[1] >= -1 && this.tempGridLocation[1] < GlobalData.COLUMNS-1)
					{
						this.tempGridLocation[0] += 1;
						this.tempGridLocation[1] += 1;
						if (LevelData.LevelObjectsLayer.GetIndex(this.tempGridLocation[0], this.tempGridLocation[1]) == 0 || LevelData.LevelObjectsLayer.GetIndex(this.tempGridLocation[0], this.tempGridLocation[1]) == 5)
						{
							this.floorTilesToDelete.Add(new int[]{this.tempGridLocation[0], this.tempGridLocation[1]});
						}
						else
						{
							this.removePossible = false;
						}
					}
				}
			}
		}
		
		this.tempGridLocation = this.GridLocation(new Vector2(position.x, position.y));
		if (this.CheckWallNeighbours(this.tempGridLocation[0], this.tempGridLocation[1]) == false)
		{
			// In dev mode the cells gathered before the first blocking cell are still removed.
			if (this.removePossible == true || (this.removePossible == false && this.devMode == true))
			{	
				this.levelChanged = true;
				
				// The gap fill below clears and refills floorTilesToDelete, so this block's tiles
				// go first.
				this.DeleteFloorTiles();

				if (!swipeMode)
				{
					this.SwipeTiles(this.GridLocation(new Vector2(position.x, position.y)));
				}
			}
		}
		
		this.newObject = false;
		this.newIndex = 0;
	}
	
	private void SwipeTiles(int[] _gridLocation)
	{
		// The gap fill below rewrites the shared gridLocation array that is passed in, so the
		// touched cell is kept in a copy.
		_gridLocation = (int[])_gridLocation.Clone();
		if (this.lastFloorIndex != null && this.lastFloorIndex != _gridLocation)
		{
			// Absolute row and column distance from the previous sample, plus a signed two-cell
			// step in each direction.
			this.vSwipeDiff = (int)Mathf.Abs((float)(_gridLocation[0]-this.lastFloorIndex[0]));
			this.hSwipeDiff = (int)Mathf.Abs((float)(_gridLocation[1]-this.lastFloorIndex[1]));
			this.diffY = ((_gridLocation[0]-this.lastFloorIndex[0]) >= 0) ? 2 : -2;
			this.diffX = ((_gridLocation[1]-this.lastFloorIndex[1]) >= 0) ? 2 : -2;
			
			// The distance is halved with integer division before the cast, so CeilToInt has
			// nothing left to round. A column distance of 8 gives 4 steps, and a distance of 7
			// gives 3.
			this.steps = Mathf.CeilToInt((float)((this.hSwipeDiff >= this.vSwipeDiff ? this.hSwipeDiff : this.vSwipeDiff)/2));
			
			// Only gaps of more than two cells are filled. The loop visits the previous cell and
			// the cells between it and the current one, but not the current cell, which the caller
			// has already handled.
			if (this.hSwipeDiff > 2 || this.vSwipeDiff > 2)
			{
				for (this.swipeIter=0; this.swipeIter < this.steps; this.swipeIter++)
				{
					this.hStepSize = (float)this.hSwipeDiff/(float)this.steps;
					this.vStepSize = (float)this.vSwipeDiff/(float)this.steps;
					
					if (this.removeFloor == true)
					{
						// Along the longer axis, each step moves one two-cell unit; the shorter
						// axis follows by rounded fractions. For example, going from (0,0) to
						// (4,8) gives vStepSize 1, and the rows visited are 0, 0, 2 and 4
						// (Mathf.RoundToInt sends 0.5 to 0 and 1.5 to 2) at columns 0, 2, 4 and 6.
						if (this.hSwipeDiff >= this.vSwipeDiff)
						{
							// Each interpolated cell is removed only if it is inside the grid and
							// not next to a thickness-two object. The call passes swipeMode as
							// true, so it cannot start another gap fill.
							if (this.lastFloorIndex[1]+this.swipeIter*this.diffX >= 0 && this.lastFloorIndex[1]+this.swipeIter*this.diffX < GlobalData.COLUMNS && !this.CheckWallNeighbours(this.lastFloorIndex[0]+Mathf.RoundToInt((0.5f*this.vStepSize)*(float)this.swipeIter)*this.diffY, this.lastFloorIndex[1]+this.swipeIter*this.diffX))
							{
								this.RemoveFloorObject(this.GetPosition(this.lastFloorIndex[1]+this.swipeIter*this.diffX, this.lastFloorIndex[0]+Mathf.RoundToInt((0.5f*this.vStepSize)*(float)this.swipeIter)*this.diffY, false), true);
							}
						}
						else
						{
							if (this.lastFloorIndex[0]+this.swipeIter*this.diffY >= 0 && this.lastFloorIndex[0]+this.swipeIter*this.diffY < GlobalData.ROWS &&!this.CheckWallNeighbours(this.lastFloorIndex[0]+this.swipeIter*this.diffY, this.lastFloorIndex[1]+Mathf.RoundToInt((0.5f*this.hStepSize)*(float)this.swipeIter)*this.diffX))
							{
								this.RemoveFloorObject(this.GetPosition(this.lastFloorIndex[1]+Mathf.RoundToInt((0.5f*this.hStepSize)*(float)this.swipeIter)*this.diffX, this.lastFloorIndex[0]+this.swipeIter*this.diffY, false), true);
							}
						}
					}
					
					if (this.addFloor == true)
					{	
						if (this.hSwipeDiff >= this.vSwipeDiff)
						{
							// The add branch checks only that the previous sample lies in the
							// grid; AddFloorObject range-checks each cell itself.
							if (this.lastFloorIndex[1] >= 0 && this.lastFloorIndex[1] < GlobalData.COLUMNS)
							{
								this.AddFloorObject(this.GetPosition(this.lastFloorIndex[1]+this.swipeIter*this.diffX, this.lastFloorIndex[0]+Mathf.RoundToInt((0.5f*this.vStepSize)*(float)this.swipeIter)*this.diffY, false), true);
							}
						}
						else
						{
							if (this.lastFloorIndex[0] >= 0 && this.lastFloorIndex[0] < GlobalData.ROWS)
							{
								this.AddFloorObject(this.GetPosition(this.lastFloorIndex[1]+Mathf.RoundToInt((0.5f*this.hStepSize)*(float)this.swipeIter)*this.diffX, this.lastFloorIndex[0]+this.swipeIter*this.diffY, false), true);
							}	
						}											
					}
				}
			}
		}
		
		// Only in-grid samples become the new reference, so a stroke that leaves the grid resumes
		// from its last cell inside it.
		if (_gridLocation[0] >= 0 && _gridLocation[1] >= 0 && _gridLocation[0] < GlobalData.ROWS && _gridLocation[1] < GlobalData.COLUMNS)
		{
			this.lastFloorIndex[0] = _gridLocation[0];
			this.lastFloorIndex[1] = _gridLocation[1];
		}
	}

	private void DeleteFloorTiles()
	{
		for (this.tileIterator = 0; this.tileIterator<this.floorTilesToDelete.Count; this.tileIterator++)
		{
			DeleteFloorTile(this.floorTilesToDelete[this.tileIterator][0], this.floorTilesToDelete[this.tileIterator][1]);
		}
	}

	/// <summary>
	/// Takes row and column. The tile shows the remove hatching, and the cell's object value
	/// becomes 1, which marks removed floor, while its floor and rotation values are cleared.
	/// </summary>
	private void DeleteFloorTile(int y, int x)
	{						
		this.tempFloorObject = GameManager.Instance.LevelSystem.FloorGameObjects.GetObject(y, x);
		this.tempFloorObject.GetComponent<FloorTile>().SetTexture(GUIItem.RemoveAreaHatching);
		
		LevelData.FloorObjectsLayer.SetIndex(y, x, 0);
		LevelData.LevelObjectsLayer.SetIndex(y, x, 1);
		LevelData.LevelObjectsRotation.SetIndex(y, x, 0);
	}
	
	/// <summary>
	/// After a floor edit, deletes each spike that no longer has a valid wall corner. A spike
	/// stored after the north or west adjustment is moved back one row or column before it is
	/// checked.
	/// </summary>
	private void CheckSpikes()
	{
		for (this.levelObjectIter=0; this.levelObjectIter < this.levelSystem.SpikeObjects.Count; this.levelObjectIter++)
		{
			this.tempSpikeID.SetIndex(0, 0, this.levelSystem.SpikeObjects[this.levelObjectIter].GetComponent<Entity>().ID.GetIndex(0, 0));
			this.tempSpikeID.SetIndex(0, 1, this.levelSystem.SpikeObjects[this.levelObjectIter].GetComponent<Entity>().ID.GetIndex(0, 1));
			
			if (this.levelSystem.SpikeObjects[this.levelObjectIter].GetComponent<Entity>().CurrentDirection == Entity.Direction.NORTH)
			{
				this.tempSpikeID.SetIndex(0, 0, this.tempSpikeID.GetIndex(0, 0)-1);
			}
			if (this.levelSystem.SpikeObjects[this.levelObjectIter].GetComponent<Entity>().CurrentDirection == Entity.Direction.WEST)
			{
				this.tempSpikeID.SetIndex(0, 1, this.tempSpikeID.GetIndex(0, 1)-1);
			}
			
			// A spike whose adjusted cell falls outside the top or left edge is not checked and is
			// kept.
			if (this.tempSpikeID.GetIndex(0, 0) >= 0 && this.tempSpikeID.GetIndex(0, 1) >= 0 && !this.CheckSpikeNeighbours(this.tempSpikeID.GetIndex(0, 0), this.tempSpikeID.GetIndex(0, 1), this.levelSystem.SpikeObjects[this.levelObjectIter].GetComponent<Entity>()))
			{
				this.DeleteObject(this.levelSystem.SpikeObjects[this.levelObjectIter], this.levelSystem.SpikeObjects[this.levelObjectIter].GetComponent<Entity>());
				// DeleteObject removes the spike from SpikeObjects, so the index is stepped back
				// to read the next spike from the same slot.
				this.levelObjectIter -= 1;
			}
		}
	}
	
	/// <summary>
	/// Restores floor under the 2x2 block at a touched cell. Each cell holding 1, the removed-floor
	/// mark, gets a new floor tile; this call always marks the level as changed.
	/// </summary>
	private void AddFloorObject(Vector3 position, bool swipeMode)
	{	
		this.levelChanged = true;
		this.tempGridLocation = this.GridLocation(new Vector2(position.x, position.y));	
		if (LevelEditor.WithinGrid(this.tempGridLocation[0], this.tempGridLocation[1]))
		{
			this.floorChanged = true;
		}

		if (this.tempGridLocation[0] >= 0 && this.tempGridLocation[0] < GlobalData.ROWS)
		{
			if (this.tempGridLocation[1] >= 0 && this.tempGridLocation[1] < GlobalData.COLUMNS)
			{
				if (LevelData.LevelObjectsLayer.GetIndex(this.tempGridLocation[0], this.tempGridLocation[1]) == 1)
				{
					this.levelSystem.InitFloorTile(this.tempGridLocation[0], this.tempGridLocation[1]);
				}
			}
			
			this.tempGridLocation = this.GridLocation(new Vector2(position.x, position.y));
			if (this.tempGridLocation[1] >= -1 && this.tempGridLocation[1] < GlobalData.COLUMNS-1)
			{
				this.tempGridLocation[1] += 1;
				if (LevelData.LevelObjectsLayer.GetIndex(this.tempGridLocation[0], this.tempGridLocation[1]) == 1)
				{
					this.levelSystem.InitFloorTile(this.tempGridLocation[0], this.tempGridLocation[1]);
				}
			}
		}
		
		this.tempGridLocation = this.GridLocation(new Vector2(position.x, position.y));
		if (this.tempGridLocation[0] >= -1 && this.tempGridLocation[0] < GlobalData.ROWS-1)
		{
			if (this.tempGridLocation[1] >= 0 && this.tempGridLocation[1] < GlobalData.COLUMNS)
			{
				this.tempGridLocation[0] += 1;
				if (LevelData.LevelObjectsLayer.GetIndex(this.tempGridLocation[0], this.tempGridLocation[1]) == 1)
				{
					this.levelSystem.InitFloorTile(this.tempGridLocation[0], this.tempGridLocation[1]);
				}
			}
			
			this.tempGridLocation = this.GridLocation(new Vector2(position.x, position.y));
			if (this.tempGridLocation[1] >= -1 && this.tempGridLocation[1] < GlobalData.COLUMNS-1)
			{
				this.tempGridLocation[0] += 1;
				this.tempGridLocation[1] += 1;
				if (LevelData.LevelObjectsLayer.GetIndex(this.tempGridLocation[0], this.tempGridLocation[1]) == 1)
				{
					this.levelSystem.InitFloorTile(this.tempGridLocation[0], this.tempGridLocation[1]);
				}
			}
		}
		
		if (!swipeMode)
		{
			this.SwipeTiles(this.GridLocation(new Vector2(position.x, position.y)));	
		}
	}
	
	/// <summary>
	/// Deletes an object and clears its grid cells, links and list entries. The player and the last
	/// ring are never deleted; they are put back where they were instead.
	/// </summary>
	private void DeleteObject(GameObject _levelObject, Entity _entityObject)
	{		
		// A new object was never written to the grids.
		if (this.newObject && _levelObject == this.selectedObject)
		{
			this.DeleteNewObject(_levelObject);
			this.newObject = false;
			this.newIndex = 0;
		}
		else if (_entityObject.Type == Entity.EntityType.PLAYER || (_entityObject.Type == Entity.EntityType.RING && GameManager.Instance.RingsLeft <= 1))
		{
			// This branch also catches the player or the last ring dragged off the field, since
			// WithinField deletes through this method.
			this.ToPreviousLocation(_entityObject);
			this.ClearSelection();
		}
		else 
		{
			AudioManager.Instance.PlaySound("EditorRemoveObject");
			
			// A button unlinks all of its objects; any other object is unlinked from the button it
			// belongs to.
			if (_levelObject.GetComponent<Button>() != null)
			{
				this.RemoveLinks(_entityObject);
			}
			else 
			{
				this.RemoveLinkableObject(_entityObject);
			}

			if (this.levelSystem.UpDownObjects.Contains(_levelObject))
			{
				GameManager.Instance.LevelSystem.UpDownObjects.Remove(_levelObject);
			}
			if (this.levelSystem.RotatorObjects.Contains(_levelObject))
			{
				this.levelSystem.RotatorObjects.Remove(_levelObject);
			}
			
			// Negative cells are cleared unless the object sits on removed floor (1) or is a
			// spike, since spikes never filled any.
			if ((LevelData.LevelObjectsLayer.GetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1)) != 1) && !this.spikeMode && _entityObject.Type != Entity.EntityType.SPIKES)
			{
				this.ClearNegativeArea(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), 0, 1);
			}

			if (_entityObject.Type != Entity.EntityType.SPIKES)
			{
				LevelData.FloorObjectsLayer.SetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), 0);
				LevelData.LevelObjectsLayer.SetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), 0);
				LevelData.LevelObjectsRotation.SetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), 0);
			}
			else if ((LevelData.LevelObjectsLayer.GetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1)) != 1))
			{
				LevelData.FloorObjectsLayer.SetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), 0);
				LevelData.LevelObjectsLayer.SetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), 0);
				LevelData.LevelObjectsRotation.SetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), 0);
			}
			
			this.levelSystem.LevelObjects.Remove(_levelObject);
			if(this.levelSystem.SpikeObjects.Contains(_levelObject))
			{
				this.levelSystem.SpikeObjects.Remove(_levelObject);
			}
			// Teleport-pair bookkeeping runs only for the first of the pair. The twin's later pass
			// skips it, so the twin does not read a Twin that is already destroyed, and the pair's
			// index is freed once. Both twins share that index.
			if (_levelObject != this.teleportTwin)
			{
				if (_levelObject.GetComponent<Teleport>() != null)
				{
					this.teleportTwin = _levelObject.GetComponent<Teleport>().Twin;
				}
				
				switch (_entityObject.GetComponent<Entity>().Type) {
				case Entity.EntityType.SPLITTER:
					LevelEditor.ContainsSplitter = false;
					break;
				case Entity.EntityType.TELEPORT1:
					LevelEditor.TeleportsActive.Remove(9);
					break;
				case Entity.EntityType.TELEPORT2:
					LevelEditor.TeleportsActive.Remove(10);
					break;
				case Entity.EntityType.TELEPORT3:
					LevelEditor.TeleportsActive.Remove(11);
					break;
				}
			}

			// Destroyed at once, so the recursive call below works on a grid and object lists that
			// no longer contain this object.
			UnityEngine.Object.DestroyImmediate(_levelObject);
			this.ClearSelection();
			
			if (this.teleportTwin != null)
			{
				this.DeleteObject(this.teleportTwin, this.teleportTwin.GetComponent<Entity>());
				this.teleportTwin = null;
			}
		}
	}
	
	/// <summary>
	/// Removes an object that was never written to the grids, so only the twin's cells need
	/// clearing. TeleportsActive is freed here because AddObject reserved the pair index.
	/// </summary>
	private void DeleteNewObject(GameObject _levelObject)
	{
		AudioManager.Instance.PlaySound("EditorRemoveObject");
		this.levelSystem.LevelObjects.Remove(_levelObject);
		this.linkableObjects.Remove(_levelObject.GetComponent<Entity>());
		if(this.levelSystem.SpikeObjects.Contains(_levelObject))
		{
			this.levelSystem.SpikeObjects.Remove(_levelObject);
		}

		// Clearing ContainsSplitter makes the splitter item pickable again the next time the
		// folder opens.
		if (_levelObject.GetComponent<Entity>().Type == Entity.EntityType.SPLITTER)
		{
			LevelEditor.ContainsSplitter = false;
		}
		
		if (this.levelSystem.UpDownObjects.Contains(_levelObject))
		{
			this.levelSystem.UpDownObjects.Remove(_levelObject);
		}
		if (this.levelSystem.RotatorObjects.Contains(_levelObject))
		{
			this.levelSystem.RotatorObjects.Remove(_levelObject);
		}
		
		if (_levelObject.GetComponent<Teleport>() != null && _levelObject.GetComponent<Teleport>().Twin != null)
		{
			switch (_levelObject.GetComponent<Entity>().Type)
			{
				case Entity.EntityType.TELEPORT1:
					LevelEditor.TeleportsActive.Remove(9);
					break;
				case Entity.EntityType.TELEPORT2:
					LevelEditor.TeleportsActive.Remove(10);
					break;
				case Entity.EntityType.TELEPORT3:
					LevelEditor.TeleportsActive.Remove(11);
					break;
			}
			LevelData.LevelObjectsLayer.SetIndex(_levelObject.GetComponent<Teleport>().Twin.GetComponent<Entity>().ID.GetIndex(0, 0), _levelObject.GetComponent<Teleport>().Twin.GetComponent<Entity>().ID.GetIndex(0, 1), 0);
			this.ClearNegativeArea(_levelObject.GetComponent<Teleport>().Twin.GetComponent<Entity>().ID.GetIndex(0, 0), _levelObject.GetComponent<Teleport>().Twin.GetComponent<Entity>().ID.GetIndex(0, 1), 0, 1);
			this.levelSystem.LevelObjects.Remove(_levelObject.GetComponent<Teleport>().Twin);
			this.linkableObjects.Remove(_levelObject.GetComponent<Teleport>().Twin.GetComponent<Entity>());
			GameObject.Destroy(_levelObject.GetComponent<Teleport>().Twin);
		}
		
		GameObject.Destroy(_levelObject);
		this.ClearSelection();
	}
	
	/// <summary>
	/// Stores the button's cell in the target's floor value as 1000 + row * COLUMNS + column. For
	/// example, with 24 columns, a button at row 3, column 5 gives 1077.
	/// </summary>
	private void LinkObject(Entity _entityObject, Entity _targetEntity)
	{
		LevelData.FloorObjectsLayer.SetIndex(_targetEntity.ID.GetIndex(0, 0), _targetEntity.ID.GetIndex(0, 1), 1000+_entityObject.ID.GetIndex(0, 0)*GlobalData.COLUMNS+_entityObject.ID.GetIndex(0, 1));
	}
	
	/// <summary>
	/// Rotators handle their own rotation step; other objects step their direction by one and wrap
	/// back to NORTH after value 3. The new direction is stored in the rotation grid as an int.
	/// </summary>
	private void RotateObject(GameObject _levelObject, Entity _entityObject)
	{
		if (_levelObject.GetComponent<Rotator>() != null)
		{
			_levelObject.GetComponent<Rotator>().SignalRotate();
		
		}
		else
		{
			_entityObject.CurrentDirection = (Entity.Direction)((int)_entityObject.CurrentDirection + 1);
			if ((int)_entityObject.CurrentDirection > 3)
			{
				_entityObject.CurrentDirection = Entity.Direction.NORTH;
			}
		}
		
		AudioManager.Instance.PlaySound("ObjectRotate");
		// The object is drawn at direction * 90 degrees, with the 180-degree y turn that every
		// placed object here uses.
		this.targetAngle = (int)_entityObject.CurrentDirection * 90.0f;
		_levelObject.transform.eulerAngles = new Vector3(0.0f, 180.0f, this.targetAngle);
		LevelData.LevelObjectsRotation.SetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), (int)_entityObject.CurrentDirection);
	}

	/// <summary>
	/// Flips an object between hidden and shown, and stores the state in its floor value.
	/// </summary>
	private void UpDownObject(GameObject _levelObject, Entity _entityObject)
	{
		if (_levelObject.GetComponent<UpDown>() != null)
		{
			// A linked object keeps its button cell and switches between the 1000 and 2000
			// prefixes, for example 1077 to 2077 and back.
			if (LevelData.FloorObjectsLayer.GetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1)) > 2)
			{
				if (LevelData.FloorObjectsLayer.GetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1)) >= 2000)
				{
					LevelData.FloorObjectsLayer.SetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), LevelData.FloorObjectsLayer.GetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1))-1000);
				}
				else 
				{
					LevelData.FloorObjectsLayer.SetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), LevelData.FloorObjectsLayer.GetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1))+1000);
				}
				_levelObject.GetComponent<UpDown>().SignalUpDown();
			}
			else 
			{
				// An object not linked to a button stores 2 when up and 1 when down.
				_levelObject.GetComponent<UpDown>().SignalUpDown();
				LevelData.FloorObjectsLayer.SetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), _levelObject.GetComponent<UpDown>().Up ? 2 : 1);
			}
			
			AudioManager.Instance.PlaySound("ObjectUpDown");
		}
	}
	
	/// <summary>
	/// Adds or removes an object's UpDown component and keeps the floor value, UpDownObjects and
	/// the option buttons in step. Removing first signals the object up, then clears the floor
	/// value to 0.
	/// </summary>
	private void AddOrRemoveUpDown(GameObject _levelObject, Entity _entityObject)
	{
		if (_levelObject.GetComponent<UpDown>() == null)
		{
			_levelObject.AddComponent<UpDown>();
			LevelData.FloorObjectsLayer.SetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), _levelObject.GetComponent<UpDown>().Up ? 2 : 1);
			this.upDown.Highlight(false);
			GameManager.Instance.LevelSystem.UpDownObjects.Add(_levelObject);
		}
		else 
		{
			_levelObject.GetComponent<UpDown>().SignalUp();
			GameManager.Instance.LevelSystem.UpDownObjects.Remove(_levelObject);
			UnityEngine.Object.DestroyImmediate(_levelObject.GetComponent<UpDown>());
			LevelData.FloorObjectsLayer.SetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), 0);
		}
		
		this.UpdateOptions();
	}
	
	/// <summary>
	/// Commits a dragged or new object to a target cell if placement rules allow. Otherwise a new
	/// object is deleted and an existing one goes back to its stored cell.
	/// </summary>
	private void UpdateID(Entity _entityObject, int[] newID)
	{
		this.levelChanged = true;
		if (this.spikeMode)
		{
			// The call below also turns the spike to face its two walls and fills isWall.
			if (this.CheckSpikeNeighbours(newID[0], newID[1]))
			{	
				// When wall can be in 4 directions and spikes on 2 corners.
				if (this.isWall[0] && this.isWall[1])
				{
					// Walls in the top two cells mean the spike is stored one row lower.
					// ToPreviousSpikeLocation undoes this when LevelEditor.TopWall reports it.
					newID[0]+=1;
				}
				if (this.isWall[0] && this.isWall[2])
				{
					// Walls in the left two cells mean the spike is stored one column to the
					// right.
					newID[1]+=1;
				}
				
				if (this.newObject)
				{
					LevelData.FloorObjectsLayer.SetIndex(newID[0], newID[1], 0);
					LevelData.LevelObjectsLayer.SetIndex(newID[0], newID[1], this.newIndex);	
					LevelData.LevelObjectsRotation.SetIndex(newID[0], newID[1], (int)_entityObject.CurrentDirection);
					this.levelSystem.LevelGameObjects.SetObject(newID[0], newID[1], this.selectedObject);
					AudioManager.Instance.PlaySound("EditorPlaceObject");
				}
				else
				{
					
					// A moved spike keeps its floor and rotation values from the old cell; the old
					// cell is cleared only if the spike actually moved.
					LevelData.FloorObjectsLayer.SetIndex(newID[0], newID[1], LevelData.FloorObjectsLayer.GetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1)));
					LevelData.LevelObjectsLayer.SetIndex(newID[0], newID[1], this.selectedIndex);	
					LevelData.LevelObjectsRotation.SetIndex(newID[0], newID[1], LevelData.LevelObjectsRotation.GetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1)));
					this.levelSystem.LevelGameObjects.SetObject(newID[0], newID[1], this.selectedObject);
				
					if (newID[0] != _entityObject.ID.GetIndex(0, 0) || newID[1] != _entityObject.ID.GetIndex(0, 1))
					{
				
						LevelData.FloorObjectsLayer.SetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), 0);
						LevelData.LevelObjectsLayer.SetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), 0);
						LevelData.LevelObjectsRotation.SetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), 0);
						this.levelSystem.LevelGameObjects.SetObject(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), null);
					}
				}
				
				_entityObject.ID.SetIndex(0, 0, newID[0]);
				_entityObject.ID.SetIndex(0, 1, newID[1]);
								
				this.newObject = false;
				this.newIndex = 0;
			}
			else 
			{
				// An invalid spike position deletes a new spike; an existing spike goes back to
				// its previous wall.
				if (this.newObject)
				{
					this.DeleteNewObject(this.selectedObject);
					this.ClearSelection();
					this.newObject = false;
					this.newIndex = 0;
				}
				else 
				{
					this.ToPreviousSpikeLocation(_entityObject);
				}
			}
		}
		else 
		{
			// Cells past the right edge are rejected.
			if (newID[1] < GlobalData.COLUMNS)
			{
				// For a dragged object, the emptiness test passes on its own old cell, because the
				// drag zeroed that cell.
				if (LevelData.LevelObjectsLayer.GetIndex(newID[0], newID[1]) == 0 && !this.CheckNeighbours(newID[0], newID[1], false))
				{
					if (this.newObject)
					{
						AudioManager.Instance.PlaySound("EditorPlaceObject");
						
						// A new hidden-or-shown object starts its floor value at 2 if up and 1 if
						// down.
						if (this.selectedObject.GetComponent<UpDown>() != null)
						{
							LevelData.FloorObjectsLayer.SetIndex(newID[0], newID[1], this.selectedObject.GetComponent<UpDown>().Up ? 2 : 1);
						}
						else 
						{
							LevelData.FloorObjectsLayer.SetIndex(newID[0], newID[1], 0);
						}
				
						LevelData.LevelObjectsLayer.SetIndex(newID[0], newID[1], this.newIndex);	
						LevelData.LevelObjectsRotation.SetIndex(newID[0], newID[1], 0);
						this.levelSystem.LevelGameObjects.SetObject(newID[0], newID[1], _entityObject.gameObject);
						this.newObject = false;
						this.newIndex = 0;
				
						this.FillNegativeArea(newID[0], newID[1], 0, 1, _entityObject.Thickness);
					}
					else
					{
						// A moved object carries its floor value, layer value and rotation to the
						// new cell.
						LevelData.FloorObjectsLayer.SetIndex(newID[0], newID[1], LevelData.FloorObjectsLayer.GetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1)));
						LevelData.LevelObjectsLayer.SetIndex(newID[0], newID[1], this.selectedIndex);	
						LevelData.LevelObjectsRotation.SetIndex(newID[0], newID[1], LevelData.LevelObjectsRotation.GetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1)));
						this.levelSystem.LevelGameObjects.SetObject(newID[0], newID[1], this.selectedObject);
						
						if (newID[0] != _entityObject.ID.GetIndex(0, 0) || newID[1] != _entityObject.ID.GetIndex(0, 1))
						{
				
							LevelData.FloorObjectsLayer.SetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), 0);
							LevelData.LevelObjectsLayer.SetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), 0);
							LevelData.LevelObjectsRotation.SetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), 0);
							this.levelSystem.LevelGameObjects.SetObject(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), null);
							// The old negative cells are cleared before the new ones are filled.
							// If the two areas overlap, the reverse order would wipe the new
							// object's own negative cells.
							this.ClearNegativeArea(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), 0, 1);
						}
						
						this.FillNegativeArea(newID[0], newID[1], 0, 1, _entityObject.Thickness);
				
						if (this.selectedEntity.Type == Entity.EntityType.BUTTON)
						{
							this.UpdateLinks(_entityObject, newID);
						}
					}
					
					_entityObject.ID.SetIndex(0, 0, newID[0]);
					_entityObject.ID.SetIndex(0, 1, newID[1]);
					
					// A button's name encodes its cell so other objects can find it with
					// GameObject.Find. After a move, the name is rewritten and the link lines are
					// redrawn.
					if (this.selectedEntity.Type == Entity.EntityType.BUTTON)
					{
						this.selectedObject.name = "button_(" + newID[0] + "," + newID[1] + ")";
						this.selectedEntity.GetComponent<Button>().UpdateLinks();
					}
					else if (LevelData.FloorObjectsLayer.GetIndex(newID[0], newID[1]) > 2)
					{
						// A linked object that moved asks its button to redraw; the button is
						// found by decoding the link value as in RemoveLinkableObject.
						this.tempLinkNum = LevelData.FloorObjectsLayer.GetIndex(newID[0], newID[1]);
						this.tempLinkNum -= (this.tempLinkNum >= 2000 ? 2000 : 1000);
						GameObject.Find("button_(" + this.levelSystem.GetXYFromInt(this.tempLinkNum).y + "," + this.levelSystem.GetXYFromInt(this.tempLinkNum).x + ")").GetComponent<Button>().UpdateLinks();
					}
				}
				else if (!this.removeFloor)
				{
			    	// Failure handling is skipped while the floor tool is active.
			    	if (this.newObject)
					{
						this.DeleteNewObject(_entityObject.gameObject);
						this.ClearSelection();
						this.newObject = false;
						this.newIndex = 0;
					}
					else 
					{
						this.ToPreviousLocation(_entityObject);
					}
				}
			}
			else if (!this.removeFloor)
			{
				if (this.newObject)
				{
					this.DeleteNewObject(_entityObject.gameObject);
					this.ClearSelection();
					this.newObject = false;
					this.newIndex = 0;
				}
				else 
				{
					this.ToPreviousLocation(_entityObject);
				}
			}
		}
	}		

	/// <summary>
	/// Marks the other cells of an object's block with the negative of its value, writing only into
	/// empty cells. With min 0 and max 1, a triangle (7) at row 4, column 6 writes -7 into (4,7),
	/// (5,6) and (5,7).
	/// </summary>
	public void FillNegativeArea(int y, int x, int min, int max, int thickness)
	{
		for (this.negativeAreaIteratorY=min; this.negativeAreaIteratorY <= max; this.negativeAreaIteratorY++)
		{
			for (this.negativeAreaIteratorX=min; this.negativeAreaIteratorX <= max; this.negativeAreaIteratorX++)
			{
				if (this.negativeAreaIteratorX != 0 || this.negativeAreaIteratorY != 0)
				{
					if (LevelData.LevelObjectsLayer.GetIndex(this.negativeAreaIteratorY+y, this.negativeAreaIteratorX+x) == 0)
					{
						LevelData.LevelObjectsLayer.SetIndex(this.negativeAreaIteratorY+y, this.negativeAreaIteratorX+x, LevelData.LevelObjectsLayer.GetIndex(y, x)*-1);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Zeroes the negative cells around a block and leaves positive values alone, so neighbouring
	/// objects stay intact.
	/// </summary>
	public void ClearNegativeArea(int y, int x, int min, int max)
	{
		for (this.negativeAreaIteratorY=min; this.negativeAreaIteratorY <= max; this.negativeAreaIteratorY++)
		{
			for (this.negativeAreaIteratorX=min; this.negativeAreaIteratorX <= max; this.negativeAreaIteratorX++)
			{
				if (this.negativeAreaIteratorX != 0 || this.negativeAreaIteratorY != 0)
				{
					if (LevelData.LevelObjectsLayer.GetIndex(this.negativeAreaIteratorY+y, this.negativeAreaIteratorX+x) < 0)
					{
						LevelData.LevelObjectsLayer.SetIndex(this.negativeAreaIteratorY+y, this.negativeAreaIteratorX+x, 0);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Converts a world position to (row, column) in the shared gridLocation array. Outside dev and
	/// spike mode, odd values are floored to even. For example, with 1-unit tiles, (5.2, -3.4)
	/// gives row 3, which becomes 2, and column 5, which becomes 4. Negative values also round
	/// down: -1 becomes -2.
	/// </summary>
	public int[] GridLocation(Vector2 worldPosition)
	{
		this.gridLocation[0] = Mathf.RoundToInt(worldPosition.y / GlobalData.HEIGHT * GlobalData.ROWS) * -1;
		this.gridLocation[1] = Mathf.RoundToInt(worldPosition.x/GlobalData.WIDTH * GlobalData.COLUMNS);
		
		if (!this.devMode && !this.spikeMode)
		{
			if (this.gridLocation[0] % 2 != 0)
			{
				this.gridLocation[0] = Mathf.RoundToInt(Mathf.Floor((float)(this.gridLocation[0])/2f)*2);
			}
			if (this.gridLocation[1] % 2 != 0)
			{
				this.gridLocation[1] = Mathf.RoundToInt(Mathf.Floor((float)(this.gridLocation[1])/2f)*2);
			}
		}
		
		return this.gridLocation;
	}
	
	/// <summary>
	/// Puts the selected object back on its stored cell, then rewrites the layer value and negative
	/// cells that the drag had cleared.
	/// </summary>
	private void ToPreviousLocation(Entity _entityObject)
	{
		this.selectedEntity.SetPosition(this.GetPosition(_entityObject.ID.GetIndex(0, 1), _entityObject.ID.GetIndex(0, 0), this.movementOffset));
		this.objectSelected.SetPosition(new Vector3(this.selectedEntity.transform.position.x, this.selectedEntity.transform.position.y, this.menuItemDepth));
		this.safeZones[0].SetPosition(new Vector3(this.selectedEntity.transform.position.x, this.selectedEntity.transform.position.y, this.menuItemDepth));
		
		if (this.selectedEntity.Type == Entity.EntityType.TRIANGLE || 
		    this.selectedEntity.Type == Entity.EntityType.ROTATOR ||
		    this.selectedEntity.Type == Entity.EntityType.SPLITTER ||
		    this.selectedEntity.Type == Entity.EntityType.BREAKABLE_BLOCK)
		{
			this.safeZones[1].SetPosition(new Vector3(this.selectedEntity.transform.position.x, this.selectedEntity.transform.position.y+GlobalData.INGAME_TILE_SIZE.y*2.0f, this.menuItemDepth));
			this.safeZones[2].SetPosition(new Vector3(this.selectedEntity.transform.position.x+GlobalData.INGAME_TILE_SIZE.x*2.0f, this.selectedEntity.transform.position.y, this.menuItemDepth));
			this.safeZones[3].SetPosition(new Vector3(this.selectedEntity.transform.position.x, this.selectedEntity.transform.position.y-GlobalData.INGAME_TILE_SIZE.y*2.0f, this.menuItemDepth));
			this.safeZones[4].SetPosition(new Vector3(this.selectedEntity.transform.position.x-GlobalData.INGAME_TILE_SIZE.x*2.0f, this.selectedEntity.transform.position.y, this.menuItemDepth));
		}
		
		LevelData.LevelObjectsLayer.SetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), this.selectedIndex);
		this.FillNegativeArea(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), 0, 1, _entityObject.Thickness);
	}
	
	/// <summary>
	/// Returns a spike to its stored wall cell. The TopWall and LeftWall checks undo the row or
	/// column shift UpdateID applied, and the direction is read back from the rotation grid.
	/// </summary>
	private void ToPreviousSpikeLocation(Entity _entityObject)
	{
		this.tempSpikeID.SetIndex(0, 0, _entityObject.ID.GetIndex(0, 0));
		this.tempSpikeID.SetIndex(0, 1, _entityObject.ID.GetIndex(0, 1));
	
		if (LevelEditor.TopWall(this.tempSpikeID.GetIndex(0, 0), this.tempSpikeID.GetIndex(0, 1)))
		{
			this.tempSpikeID.SetIndex(0, 0, this.tempSpikeID.GetIndex(0, 0)-1);
		}
		else if (LevelEditor.LeftWall(this.tempSpikeID.GetIndex(0, 0), this.tempSpikeID.GetIndex(0, 1)))
		{
			this.tempSpikeID.SetIndex(0, 1, this.tempSpikeID.GetIndex(0, 1)-1);
		}
		
		this.selectedEntity.SetPosition(this.GetPosition(this.tempSpikeID.GetIndex(0, 1), this.tempSpikeID.GetIndex(0, 0), this.movementOffset));
		this.objectSelected.SetPosition(new Vector3(this.selectedEntity.transform.position.x, this.selectedEntity.transform.position.y, this.menuItemDepth));
		this.safeZones[0].SetPosition(new Vector3(this.selectedEntity.transform.position.x, this.selectedEntity.transform.position.y, this.menuItemDepth));
		LevelData.LevelObjectsLayer.SetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1), this.selectedIndex);
		this.selectedEntity.CurrentDirection = (Entity.Direction)LevelData.LevelObjectsRotation.GetIndex(_entityObject.ID.GetIndex(0, 0), _entityObject.ID.GetIndex(0, 1));
		this.selectedEntity.transform.eulerAngles = new Vector3(0.0f, 180.0f, 90.0f*(int)this.selectedEntity.CurrentDirection);
	}
	
	
	/// <summary>
	/// Deletes the selected object if it has been dragged outside the play field, and returns false
	/// in that case.
	/// </summary>
	private bool WithinField()
	{		
		if (this.movementOffset)
		{
			// Offset objects must stay 0.3 tile inside the left and right edges. In spike mode the
			// limits move out, to 0.7 tile past the left edge and 0.6 tile past the right edge.
			if (this.selectedObject.transform.position.x < (this.spikeMode ? -GlobalData.INGAME_TILE_SIZE.x : 0.0f) + GlobalData.INGAME_TILE_SIZE.x*0.3f|| this.selectedObject.transform.position.x > GlobalData.INGAME_TILE_SIZE.x*(GlobalData.COLUMNS-1) - (this.spikeMode ? -GlobalData.INGAME_TILE_SIZE.x*0.6f : GlobalData.INGAME_TILE_SIZE.x*0.3f))
			{
				this.DeleteObject(this.selectedObject, this.selectedEntity);
				return false;
			}
			if (this.selectedObject.transform.position.y > (this.spikeMode ? GlobalData.INGAME_TILE_SIZE.y*1.6f : 0.0f) - GlobalData.INGAME_TILE_SIZE.x*0.3f|| this.selectedObject.transform.position.y < -(GlobalData.INGAME_TILE_SIZE.y*(GlobalData.ROWS-1) - (this.spikeMode ? -GlobalData.INGAME_TILE_SIZE.y*0.6f : GlobalData.INGAME_TILE_SIZE.y*0.3f)))
			{
				this.DeleteObject(this.selectedObject, this.selectedEntity);
				return false;
			}
		}
		else 
		{
			if (this.selectedObject.transform.position.x < 0.0f || this.selectedObject.transform.position.x > GlobalData.INGAME_TILE_SIZE.x*(GlobalData.COLUMNS-1))
			{
				this.DeleteObject(this.selectedObject, this.selectedEntity);
				return false;
			}
			if (this.selectedObject.transform.position.y > 0.0f || this.selectedObject.transform.position.y < -(GlobalData.INGAME_TILE_SIZE.y*(GlobalData.ROWS-1)))
			{
				this.DeleteObject(this.selectedObject, this.selectedEntity);
				return false;
			}
		}
		return true;
	}
	
	private bool WithinField(Vector3 position)
	{		
		if (this.movementOffset)
		{
			if (position.x < 0.0f + GlobalData.INGAME_TILE_SIZE.x*0.3f|| position.x > GlobalData.INGAME_TILE_SIZE.x*(GlobalData.COLUMNS-1)-GlobalData.INGAME_TILE_SIZE.x*0.3f)
			{
				return false;
			}
			if (position.y > 0.0f-GlobalData.INGAME_TILE_SIZE.x*0.3f|| position.y < -(GlobalData.INGAME_TILE_SIZE.y*(GlobalData.ROWS-1)-GlobalData.INGAME_TILE_SIZE.y*0.3f))
			{
				return false;
			}
		}
		else 
		{
			if (position.x < 0.0f || position.x > GlobalData.INGAME_TILE_SIZE.x*(GlobalData.COLUMNS-1))
			{
				return false;
			}
			if (position.y > 0.0f || position.y < -(GlobalData.INGAME_TILE_SIZE.y*(GlobalData.ROWS-1)))
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Handles every frame of editor input. Presses, holds and releases of mouse button 0 are
	/// processed in that order within a frame, so one frame can both start and finish a tap.
	/// </summary>
	public override void Update()
	{
		if (!this.publishMode)
		{
			// Input is ignored while a popup is open or the popup timer is running.
			if (this.manager.CurrentPopup == null && !GameManager.Instance.PopupTimer.GetStart())
			{
				if (Input.GetMouseButtonDown(0))
				{		
					// Each press starts its tap window and clears floorChanged, the per-press
					// floor flag.
					this.floorChanged = false;
					this.tapTimer.Reset();
					this.tapTimer.SetStart(true);
					this.mousePosition = Input.mousePosition;
				
					// A folder item picked on this press is handled by LevelObjects and skips the
					// selection logic.
					if(!this.LevelObjects())
					{
						if (!this.objectFolderActive && !this.removeFloor && !this.addFloor)
						{
							// With nothing selected, the last non-wall object under the cursor in
							// LevelObjects order becomes the selection.
							if (this.selectedObject == null)
							{
								for (this.levelObjectIter=0; this.levelObjectIter < this.levelSystem.LevelObjects.Count; this.levelObjectIter++)
								{
									this.levelObject = this.levelSystem.LevelObjects[this.levelObjectIter];
									if (this.levelObject != null)
									{
										this.entityObject = this.levelSystem.LevelObjects[this.levelObjectIter].GetComponent<Entity>();
										if (this.entityObject != null && this.entityObject.Type != Entity.EntityType.WALL && this.entityObject.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.levelObjectDepth)))
										{
											this.SelectObject(this.levelObject);
										}					
									}
								}
								this.levelObject = null;
								this.entityObject = null;
							}
							else 
							{
								// A press on an option button leaves the selection as it is; the
								// release performs the action.
								if (!this.OptionTouched())
								{
									// Pressing the selected object again re-arms dragging, hides
									// its options and shows its safe zones.
									if (this.selectedEntity.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.levelObjectDepth)))
									{
										this.movementEnabled = true;
										if (this.selectedEntity.Type != Entity.EntityType.WALL)
										{
											this.movementOffset = true;
										}
									
										this.DisableOptions();
										this.safeZones[0].Enable();
										if (this.selectedEntity.Type == Entity.EntityType.TRIANGLE || 
										    this.selectedEntity.Type == Entity.EntityType.ROTATOR ||
										    this.selectedEntity.Type == Entity.EntityType.SPLITTER ||
										    this.selectedEntity.Type == Entity.EntityType.BREAKABLE_BLOCK)
										{
											for (this.guiQuadIterator = 1; this.guiQuadIterator < this.safeZones.Length; this.guiQuadIterator++)
											{
												this.safeZones[this.guiQuadIterator].Enable();
											}
										}
										
										this.selected = true;

										// Spikes
										if (this.selectedEntity.Type == Entity.EntityType.SPIKES)
										{
											this.spikeMode = true;
										}
										else 
										{
											this.spikeMode = false;
										}
									}
									else 
									{
										// A press elsewhere drops the current selection and may
										// select another object under the cursor.
										this.ClearSelection();
							
										for (this.levelObjectIter=0; this.levelObjectIter < this.levelSystem.LevelObjects.Count; this.levelObjectIter++)
										{
											this.levelObject = this.levelSystem.LevelObjects[this.levelObjectIter];
											if (this.levelObject != null)
											{
												this.entityObject = this.levelSystem.LevelObjects[this.levelObjectIter].GetComponent<Entity>();
												if (this.entityObject != null && this.entityObject.Type != Entity.EntityType.WALL && this.entityObject.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.levelObjectDepth)))
												{
													this.SelectObject(this.levelObject);
												}					
											}	
										}
										this.levelObject = null;
										this.entityObject = null;
									}
								}
							}
						}
						else if (this.removeFloor || this.addFloor)
						{
							// The first touched cell becomes the stroke's reference cell, so the
							// first SwipeTiles call sees no gap.
							this.tempGridLocation = this.GridLocation(new Vector2(this.GetGridPositionFromMouse(Input.mousePosition, this.levelObjectDepth, this.movementOffset).x, this.GetGridPositionFromMouse(Input.mousePosition, this.levelObjectDepth, this.movementOffset).y));
							this.lastFloorIndex[0] = this.tempGridLocation[0];
							this.lastFloorIndex[1] = this.tempGridLocation[1];
							
							if (LevelEditor.WithinGrid(this.tempGridLocation[0], this.tempGridLocation[1]))
							{
								this.floorChanged = true;
								// A cell that still has floor (any value but 1) starts a remove
								// stroke; a removed cell starts an add stroke.
								if (LevelData.LevelObjectsLayer.GetIndex(this.tempGridLocation[0], this.tempGridLocation[1]) != 1)
								{
									this.removeFloor = true;
									this.addFloor = false;
								}
								else 
								{
									this.removeFloor = false;
									this.addFloor = true;
								}
							}
						}
					}
				}
							
				if (Input.GetMouseButton(0))
				{
					if (!this.removeFloor && !this.addFloor)
					{
						if (!this.objectFolderActive && this.selectedObject != null && this.selectedEntity != null && this.movementEnabled && !this.OptionTouched())
						{
							// Once the tap window has passed, the object follows the cursor. An
							// existing object's cell and negative area are cleared so that
							// placement checks do not collide with itself.
							if (this.tapTimer.ExceedsLimit(false))
							{
								this.mousePosition = Input.mousePosition;
								this.selectedEntity.SetPosition(this.GetGridPositionFromMouse(this.mousePosition, this.levelObjectDepth, this.movementOffset));
								if (!this.newObject)
								{
									if (LevelData.LevelObjectsLayer.GetIndex(this.selectedEntity.ID.GetIndex(0, 0), this.selectedEntity.ID.GetIndex(0, 1)) != 1)
									{
										LevelData.LevelObjectsLayer.SetIndex(this.selectedEntity.ID.GetIndex(0, 0), this.selectedEntity.ID.GetIndex(0, 1), 0);
										if (!this.spikeMode)
										{
											this.ClearNegativeArea(this.selectedEntity.ID.GetIndex(0, 0), this.selectedEntity.ID.GetIndex(0, 1), 0, 1);
										}
									}
								}
							}
							else if (this.newObject)
							{
								// A new object follows the cursor from the start; moving more than
								// 5 pixels ends the tap window at once.
								if (Vector2.Distance(this.mousePosition, Input.mousePosition) > 5.0f)
								{
									this.tapTimer.SetTime(0.35f);
								}
								else 
								{
									this.mousePosition = Input.mousePosition;
									this.selectedEntity.SetPosition(this.GetGridPositionFromMouse(this.mousePosition, this.levelObjectDepth, this.movementOffset));
								}
							}
							else if (Vector2.Distance(this.mousePosition, Input.mousePosition) > 5.0f)
							{
								// Moving an existing object more than 5 pixels also ends the tap
								// window, so dragging starts on the next frame.
								this.tapTimer.SetTime(0.35f);
							}

							
							this.objectSelected.SetPosition(new Vector3(this.selectedEntity.transform.position.x, this.selectedEntity.transform.position.y, this.menuItemDepth));
							this.safeZones[0].SetPosition(new Vector3(this.selectedEntity.transform.position.x, this.selectedEntity.transform.position.y, this.menuItemDepth));
						
							if (this.selectedEntity.Type == Entity.EntityType.TRIANGLE || 
							    this.selectedEntity.Type == Entity.EntityType.ROTATOR ||
							    this.selectedEntity.Type == Entity.EntityType.SPLITTER ||
							    this.selectedEntity.Type == Entity.EntityType.BREAKABLE_BLOCK)
							{
								this.safeZones[1].SetPosition(new Vector3(this.selectedEntity.transform.position.x, this.selectedEntity.transform.position.y+GlobalData.INGAME_TILE_SIZE.y*2.0f, this.menuItemDepth));
								this.safeZones[2].SetPosition(new Vector3(this.selectedEntity.transform.position.x+GlobalData.INGAME_TILE_SIZE.x*2.0f, this.selectedEntity.transform.position.y, this.menuItemDepth));
								this.safeZones[3].SetPosition(new Vector3(this.selectedEntity.transform.position.x, this.selectedEntity.transform.position.y-GlobalData.INGAME_TILE_SIZE.y*2.0f, this.menuItemDepth));
								this.safeZones[4].SetPosition(new Vector3(this.selectedEntity.transform.position.x-GlobalData.INGAME_TILE_SIZE.x*2.0f, this.selectedEntity.transform.position.y, this.menuItemDepth));
							}
							
							// The safe-zone hatching shows whether the current cell would be
							// accepted; spikes use their wall-corner rules.
							if (this.spikeMode)
							{
								this.UpdateSpikeSafeZone(this.safeZones[0], this.selectedEntity);
							}
							else 
							{
								this.UpdateSafeZones(this.selectedEntity);
							}
						}
					}
					else 
					{
						if (this.removeFloor)
						{
							// Floor is edited under the cursor every frame, then spikes that have
							// lost their walls are removed.
							this.RemoveFloorObject(this.GetGridPositionFromMouse(Input.mousePosition, this.levelObjectDepth, this.movementOffset), false);
							this.CheckSpikes();
						}
						if (this.addFloor)
						{
							this.AddFloorObject(this.GetGridPositionFromMouse(Input.mousePosition, this.levelObjectDepth, this.movementOffset), false);
							this.CheckSpikes();
						}
					}
				}
				
				if (Input.GetMouseButtonUp(0))
				{	
					// Tapping a new folder object without dragging drops it at the first free
					// cell. Setting the timer to 0.36 passes the limit check below, so UpdateID
					// commits the object.
					if (this.newObject && !this.tapTimer.ExceedsLimit(false))
					{
						this.PlaceAtFirstFreePosition(this.selectedObject);
						this.tapTimer.SetTime(0.36f);
					}
					this.tapTimer.SetStart(false);
					
					// Starts the editor-unlock purchase and shows the waiting popup. This happens
					// only while the editor is locked and this press did not change floor.
					if(!this.floorChanged && !LevelEditor.EditorUnlocked && this.unlockEditor != null && this.unlockEditor.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth)))
					{
						Debug.Log("UNLOCK EDITOR");
						GameManager.Instance.InAppPurchaseSystem.RequestProductPurchase("inapp_editor");
						MenuManager.Instance.CurrentPopup = MenuManager.Instance.gameObject.GetComponent<WaitingPopup>();
						MenuManager.Instance.CurrentPopup.Enable();
					}
					
					if (this.selectedObject != null)
					{	
						// WithinField deletes an object dragged off the field, which also clears
						// the selection.
						if(this.WithinField())
						{
							if (this.tapTimer.ExceedsLimit(false))
							{
								if (this.movementOffset)
								{
									// Offset objects are looked up from their cell corner: x minus
									// half a tile and y plus half a tile.
									this.UpdateID(this.selectedEntity, this.GridLocation(new Vector2(this.selectedObject.transform.position.x-GlobalData.INGAME_TILE_SIZE.x*0.5f, this.selectedObject.transform.position.y+GlobalData.INGAME_TILE_SIZE.y*0.5f)));
								}
								else
								{
									this.UpdateID(this.selectedEntity, this.GridLocation(new Vector2(this.selectedObject.transform.position.x, this.selectedObject.transform.position.y)));
								}
							}
							
							this.tapTimer.Reset();
							
							// A tap that is away from the selected object and did not select
							// anything goes to the folder and menu buttons.
							if (this.selectedEntity != null && !this.selected && !this.selectedEntity.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.levelObjectDepth)))
							{
								EditingObjects();
							}
							
							
							if (!this.selected)
							{
								// An unselecting tap performs an option if one was hit, otherwise
								// it clears the selection.
								if (!this.Options())
								{
									this.ClearSelection();
								}
							}
							else
							{
								// The press that selected the object ends by showing its option
								// buttons and hiding its safe zones.
								this.selected = false;
								// Update the menu
								this.UpdateOptions();

								for (this.guiQuadIterator=0; this.guiQuadIterator < this.safeZones.Length; this.guiQuadIterator++)
								{
									this.safeZones[this.guiQuadIterator].Disable();
								}
							}
						}
					}
					else if (!this.floorChanged)
					{
						EditingObjects();
					}

					// After a floor stroke that touched the grid, walls are rebuilt and link
					// candidates refreshed.
					if (this.removeFloor || this.addFloor)
					{
						if (this.floorChanged)
						{
							this.levelSystem.UpdateWalls();
							this.SetLinkableObjects();
						}
					}
				}
			}
		}
		else if (this.manager.CurrentPopup == null && !GameManager.Instance.PopupTimer.GetStart() && Input.GetMouseButtonUp(0))
		{
			// In test play only the retry and back buttons respond, on release.
			InGameOptions();
		}
	}
	
	// UpdateSafeZone for spikeMode.
	private void UpdateSpikeSafeZone(GUIQuad _safeZone, Entity _selectedEntity)
	{
		// Only offset positions recompute moveID; otherwise the previous value is used.
		if (this.movementOffset)
		{
			this.moveID = this.GridLocation(new Vector2(_selectedEntity.transform.position.x-GlobalData.INGAME_TILE_SIZE.x*0.5f, _selectedEntity.transform.position.y+GlobalData.INGAME_TILE_SIZE.y*0.5f));
		}
	
		// The zone shows the delete hatching when the cell is outside the spike grid or fails the
		// spike rules.
		if (LevelEditor.WithinSpikeGrid(this.moveID[0], this.moveID[1]))
		{
			if (this.CheckSpikeNeighbours(this.moveID[0], this.moveID[1]))
			{
				_safeZone.Highlight(false);
			}
			else 
			{
				_safeZone.Highlight(true);
			}
		}
		else 
		{
			_safeZone.Highlight(true);
		}
	}
	
	/// <summary>
	/// Validates a spike already in place: exactly two walls in its 2x2 block, not diagonal to each
	/// other, and a valid wall strip for its current direction. Unlike the two-argument version, it
	/// changes neither the direction nor the selection.
	/// </summary>
	private bool CheckSpikeNeighbours(int y, int x, Entity _entity)
	{
		this.numberOfWalls = 0;
		this.isWall.Clear();
		
		this.neighbourRange.x = -1.0f;
		this.neighbourRange.y = 2.0f;
		
		this.UpdateSpikeRotation(y, x);
		if (this.numberOfWalls == 2)
		{
			// Walls only on opposite corners, top-left with bottom-right or top-right with
			// bottom-left, form no edge to mount on.
			if (this.isWall[0] && this.isWall[3] || this.isWall[1] && this.isWall[2])
			{
				return false;
			}
			if (!this.SpikesValid(y, x, _entity))
			{
				return false;
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Validates a spike position for the selected spike and turns that spike toward its walls: top
	/// pair faces NORTH, right pair EAST, bottom pair SOUTH and left pair WEST. It then checks for
	/// nearby spikes and the wall strip.
	/// </summary>
	private bool CheckSpikeNeighbours(int y, int x)
	{
		this.numberOfWalls = 0;
		this.isWall.Clear();
		
		this.neighbourRange.x = -1.0f;
		this.neighbourRange.y = 2.0f;
		
		this.UpdateSpikeRotation(y, x);
		if (this.numberOfWalls == 2)
		{
			if (this.isWall[0] && this.isWall[3] || this.isWall[1] && this.isWall[2])
			{
				return false;
			}
			if (this.isWall[0] && this.isWall[1])
			{
				this.selectedEntity.CurrentDirection = Entity.Direction.NORTH;
			}
			if (this.isWall[1] && this.isWall[3])
			{
				this.selectedEntity.CurrentDirection = Entity.Direction.EAST;
			}
			if (this.isWall[2] && this.isWall[3])
			{
				this.selectedEntity.CurrentDirection = Entity.Direction.SOUTH;
			}
			if (this.isWall[0] && this.isWall[2])
			{
				this.selectedEntity.CurrentDirection = Entity.Direction.WEST;
			}
			
			this.selectedEntity.transform.eulerAngles = new Vector3(0.0f, 180.0f, 90.0f*(int)this.selectedEntity.CurrentDirection);
						
			// NoNeighbourSpikes must run before SpikesValid, because SpikesValid overwrites
			// neighbourRange, which NoNeighbourSpikes reads.
			if (this.NoNeighbourSpikes(y, x))
			{
				if (!this.SpikesValid(y, x, this.selectedEntity))
				{
					return false;
				}
				return true;
			}
			return false;
		}
		return false;
	}
	
	// Check for walls around the spike
	private bool SpikesValid(int y, int x, Entity entity)
	{
		// Counts walls in an eight-cell strip: two rows by four columns (columns -1 to 2) for
		// NORTH and SOUTH, and four rows by two columns for EAST and WEST. Cells outside the grid
		// count as walls, and exactly four walls are required.
		this.numberOfWalls = 0;
		switch (entity.CurrentDirection)
        {
			case (Entity.Direction.NORTH) :
			case (Entity.Direction.SOUTH) :
				this.startX = -1;
				this.neighbourRange.x = 2.0f;
				this.startY = 0;
				this.neighbourRange.y = 1.0f;
				break;
			case (Entity.Direction.EAST) :
			case (Entity.Direction.WEST) :
				this.startX = 0;
				this.neighbourRange.x = 1.0f;
				this.startY = -1;
				this.neighbourRange.y = 2.0f;
				break;
			}
			
		for (this.neighbourIterY = this.startY ; this.neighbourIterY <= this.neighbourRange.y; this.neighbourIterY++)
		{
			for (this.neighbourIterX = this.startX; this.neighbourIterX <= this.neighbourRange.x; this.neighbourIterX++)
			{
				if (LevelEditor.WithinGrid(y+this.neighbourIterY, x+this.neighbourIterX))
				{
					if (LevelEditor.IsWall(y+this.neighbourIterY, x+this.neighbourIterX))
					{
						this.numberOfWalls+=1;
					}
				}
				else 
				{
					this.numberOfWalls+=1;
				}
			}
		}
		if (this.numberOfWalls != 4)
		{
			return false;	
		}
		return true;
	}
	
	/// <summary>
	/// Scans offsets -1 to 2 on both axes but records only the inner 2x2 block, offsets 0 and 1.
	/// Row offsets vary slowest, which gives the isWall order top-left, top-right, bottom-left,
	/// bottom-right. Inner cells outside the grid count as walls.
	/// </summary>
	private void UpdateSpikeRotation(int y, int x)
	{
		for (this.neighbourIterX = (int)this.neighbourRange.x ; this.neighbourIterX <= this.neighbourRange.y; this.neighbourIterX++)
		{
			for (this.neighbourIterY = (int)this.neighbourRange.x ; this.neighbourIterY <= this.neighbourRange.y; this.neighbourIterY++)
			{
				if (LevelEditor.WithinGrid(y+this.neighbourIterX, x+this.neighbourIterY))
				{
					if (this.neighbourIterX != (int)this.neighbourRange.x && 
				    	this.neighbourIterY != (int)this.neighbourRange.x && 
				    	this.neighbourIterX != (int)this.neighbourRange.y && 
				    	this.neighbourIterY != (int)this.neighbourRange.y)
					{
						if (LevelEditor.IsWall(y+this.neighbourIterX, x+this.neighbourIterY))
						{
							this.numberOfWalls+=1;
							this.isWall.Add(true);
						}
						else 
						{
							this.isWall.Add(false);
						}
					}
				}
				else if (this.neighbourIterX != (int)this.neighbourRange.x && 
				    	 this.neighbourIterY != (int)this.neighbourRange.x && 
				    	 this.neighbourIterX != (int)this.neighbourRange.y && 
				    	 this.neighbourIterY != (int)this.neighbourRange.y)
				{
						this.numberOfWalls+=1;
						this.isWall.Add(true);
				}
			}
		}
	}
	
	// Check if there are no spikes next to the spike you want to place/move.
	private bool NoNeighbourSpikes(int y, int x)
	{
		// Rejects the spot if another spike (5) sits too close. For SOUTH the check covers columns
		// x-1 to x+1 in row y, for EAST rows y-1 to y+1 in column x, and for NORTH and WEST the
		// 3x3 block at offsets -1 to 1.
		for (this.neighbourIterX = (int)this.neighbourRange.x ; this.neighbourIterX <= this.neighbourRange.y; this.neighbourIterX++)
		{
			for (this.neighbourIterY = (int)this.neighbourRange.x ; this.neighbourIterY <= this.neighbourRange.y; this.neighbourIterY++)
			{
				if (LevelEditor.WithinGrid(y+this.neighbourIterX, x+this.neighbourIterY))
				{	
					if (this.selectedEntity.CurrentDirection == Entity.Direction.SOUTH && this.neighbourIterY != (int)this.neighbourRange.y && LevelEditor.WithinGrid(y, x+this.neighbourIterY))
					{
						if (LevelData.LevelObjectsLayer.GetIndex(y, x+this.neighbourIterY) == 5)
						{
							return false;
						}
					}
					if (this.selectedEntity.CurrentDirection == Entity.Direction.EAST && this.neighbourIterX != (int)this.neighbourRange.y && LevelEditor.WithinGrid(y+this.neighbourIterX, x))
					{
						if (LevelData.LevelObjectsLayer.GetIndex(y+this.neighbourIterX, x) == 5)
						{
							return false;
						}
					}
					if (this.selectedEntity.CurrentDirection == Entity.Direction.NORTH || this.selectedEntity.CurrentDirection == Entity.Direction.WEST)
					{
						if (this.neighbourIterX != (int)this.neighbourRange.y &&
					    	this.neighbourIterY != (int)this.neighbourRange.y &&
							LevelEditor.WithinGrid(y+this.neighbourIterX, x+this.neighbourIterY))
						{
							if (LevelData.LevelObjectsLayer.GetIndex(y+this.neighbourIterX, x+this.neighbourIterY) == 5)
							{
								return false;
							}
						}
					}			
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// Decides whether the dragged object's target is blocked, and sets all five zones to the
	/// delete hatching if it is, or to plain hatching if not. It stops at the first blocking zone.
	/// </summary>
	private void UpdateSafeZones(Entity _selectedEntity)
	{
		for (this.guiQuadIterator = 0; this.guiQuadIterator < this.safeZones.Length; this.guiQuadIterator++)
		{
			if (this.safeZones[this.guiQuadIterator].gameObject.active)
			{
				// Each zone is looked up from its corner cell, just like an offset object.
				this.moveID = this.GridLocation(new Vector2(this.safeZones[this.guiQuadIterator].transform.position.x-GlobalData.INGAME_TILE_SIZE.x*0.5f, this.safeZones[this.guiQuadIterator].transform.position.y+GlobalData.INGAME_TILE_SIZE.y*0.5f));
				if (LevelEditor.WithinGrid(this.moveID[0], this.moveID[1]))
				{
					// The centre zone is blocked by any non-empty cell or a neighbour clash. A
					// side zone turns the zones red-hatched only when its cell holds a
					// thickness-two value; a clash alone leaves them plain.
					if ((this.guiQuadIterator == 0 ? LevelData.LevelObjectsLayer.GetIndex(this.moveID[0], this.moveID[1]) != 0 : this.twoThicknessObjects.Contains(LevelData.LevelObjectsLayer.GetIndex(this.moveID[0], this.moveID[1]))) || this.CheckNeighbours(this.moveID[0], this.moveID[1], true))
					{
						// A zone over the object's own stored cell is never treated as blocked.
						if (_selectedEntity.ID.GetIndex(0, 0) != this.moveID[0] || _selectedEntity.ID.GetIndex(0, 1) != this.moveID[1])
						{
							if (this.guiQuadIterator == 0)
							{
								this.UpdateSafeZoneColor(true);
								break;
							}
							else 
							{
								if (this.twoThicknessObjects.Contains(LevelData.LevelObjectsLayer.GetIndex(this.moveID[0], this.moveID[1])))
								{
									this.UpdateSafeZoneColor(true);
									break;
								}
								else 
								{
									this.UpdateSafeZoneColor(false);
								}
							}
						}
						else 
						{
							this.UpdateSafeZoneColor(false);
						}
					}
					else 
					{
						this.UpdateSafeZoneColor(false);	
					}
				}
				else 
				{
					// Any active zone outside the grid marks the target as blocked.
					this.UpdateSafeZoneColor(true);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Applies the same highlight to all five zones, including disabled ones.
	/// </summary>
	private void UpdateSafeZoneColor(bool highlight)
	{
		for (this.objectIterator = 0; this.objectIterator < this.safeZones.Length; this.objectIterator++)
		{
			this.safeZones[this.objectIterator].Highlight(highlight);
		}
	}
	
	// Check around the grid position.
	private bool CheckWallNeighbours(int y, int x)
	{
		// Scans the 4x4 window at offsets -1 to 2 and returns true when a thickness-two object
		// value sits on its outer ring, corners excluded. That is eight cells; floor under the
		// block is then kept.
		this.neighbourRange.x = -1.0f;
		this.neighbourRange.y = 2.0f;
		
		for (this.neighbourIterX = (int)this.neighbourRange.x ; this.neighbourIterX <= this.neighbourRange.y; this.neighbourIterX++)
		{
			for (this.neighbourIterY = (int)this.neighbourRange.x; this.neighbourIterY <= this.neighbourRange.y; this.neighbourIterY++)
			{
				if (LevelEditor.WithinGrid(y+this.neighbourIterX, x+this.neighbourIterY))
				{
					if (!LevelEditor.IndexEmpty(y+this.neighbourIterX, x+this.neighbourIterY))
					{
						if (this.neighbourIterX == (int)this.neighbourRange.x || 
						    this.neighbourIterY == (int)this.neighbourRange.x || 
						    this.neighbourIterX == (int)this.neighbourRange.y || 
						    this.neighbourIterY == (int)this.neighbourRange.y)
						{
							// On the ring, a cell is a corner when both of its offsets are -1 or
							// 2; corners are skipped.
							if (this.neighbourIterX != (int)this.neighbourRange.x && 
							    this.neighbourIterX != (int)this.neighbourRange.y || 
							    this.neighbourIterY != (int)this.neighbourRange.x && 
							    this.neighbourIterY != (int)this.neighbourRange.y)
							{
								if (LevelData.LevelObjectsLayer.GetIndex(y+this.neighbourIterX, x+this.neighbourIterY) == 2 ||
									LevelData.LevelObjectsLayer.GetIndex(y+this.neighbourIterX, x+this.neighbourIterY) == 6 ||
									LevelData.LevelObjectsLayer.GetIndex(y+this.neighbourIterX, x+this.neighbourIterY) == 7 ||
									LevelData.LevelObjectsLayer.GetIndex(y+this.neighbourIterX, x+this.neighbourIterY) == 8 ||
									LevelData.LevelObjectsLayer.GetIndex(y+this.neighbourIterX, x+this.neighbourIterY) == -2 ||
									LevelData.LevelObjectsLayer.GetIndex(y+this.neighbourIterX, x+this.neighbourIterY) == -6 ||
									LevelData.LevelObjectsLayer.GetIndex(y+this.neighbourIterX, x+this.neighbourIterY) == -7 ||
									LevelData.LevelObjectsLayer.GetIndex(y+this.neighbourIterX, x+this.neighbourIterY) == -8)
								{
									return true;
								}
							}
						}
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Reports whether placing the selected object at a cell would clash. Any cell in the window
	/// that is outside the grid clashes; the check is off while the floor tool is active or nothing
	/// is selected.
	/// </summary>
	private bool CheckNeighbours(int y, int x, bool safeZone)
	{	
		if (this.removeFloor || this.addFloor || this.selectedEntity == null)
		{
			return false;
		}

		// The window grows with thickness: thickness 1 covers offsets 0 to 1 (a 2x2 block), and
		// thickness 2 covers -1 to 2 (4x4).
		this.neighbourRange.x = 0-(this.selectedEntity.Thickness - 1);
		this.neighbourRange.y = this.selectedEntity.Thickness;
		
		if (!safeZone)
		{
			// Placement checks for these four kinds always use the 4x4 window, whatever their
			// thickness; safe-zone checks use the thickness window.
			if (this.selectedEntity.Type == Entity.EntityType.TRIANGLE ||
			    this.selectedEntity.Type == Entity.EntityType.ROTATOR ||
			    this.selectedEntity.Type == Entity.EntityType.SPLITTER ||
			    this.selectedEntity.Type == Entity.EntityType.BREAKABLE_BLOCK)
			{
				this.neighbourRange.x = -1.0f;
				this.neighbourRange.y = 2.0f;
			}
		}
		
		for (this.neighbourIterX = (int)this.neighbourRange.x ; this.neighbourIterX <= this.neighbourRange.y; this.neighbourIterX++)
		{
			for (this.neighbourIterY = (int)this.neighbourRange.x ; this.neighbourIterY <= this.neighbourRange.y; this.neighbourIterY++)
			{
				if (LevelEditor.WithinGrid(y+this.neighbourIterX, x+this.neighbourIterY))
				{
					if (!LevelEditor.IndexEmpty(y+this.neighbourIterX, x+this.neighbourIterY))
					{ 
						// In a 4x4 window, any filled cell in the inner 2x2 clashes. A filled cell
						// on the ring clashes only if it holds a thickness-two value, and corners
						// never clash.
						if (this.neighbourRange.y == 2.0f)
						{
							if (this.neighbourIterX == (int)this.neighbourRange.x || 
							    this.neighbourIterY == (int)this.neighbourRange.x || 
							    this.neighbourIterX == (int)this.neighbourRange.y || 
							    this.neighbourIterY == (int)this.neighbourRange.y)
							{
								if (this.neighbourIterX != (int)this.neighbourRange.x && 
								    this.neighbourIterX != (int)this.neighbourRange.y || 
								    this.neighbourIterY != (int)this.neighbourRange.x && 
								    this.neighbourIterY != (int)this.neighbourRange.y)
								{
									
									if (this.twoThicknessObjects.Contains(LevelData.LevelObjectsLayer.GetIndex(y+this.neighbourIterX, x+this.neighbourIterY)))
									{
										return true;
									}
								}
							}
							else 
							{
								 return true;
							}
						}
						else 
						{
							// In smaller windows, any filled cell clashes.
							return true;
						}
					}
				}
				else 
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Rebuilds the option buttons for the selection and lays them out in a row above it.
	/// </summary>
	private void UpdateOptions()
	{
		this.DisableOptions();
		this.buttonsActive.Clear();
		
		if (this.selectedEntity.Type == Entity.EntityType.SPLITTER || 
		    this.selectedEntity.Type == Entity.EntityType.TRIANGLE ||
		    this.selectedEntity.Type == Entity.EntityType.ROTATOR ||
		    this.selectedEntity.Type == Entity.EntityType.PLAYER)
		{
			this.buttonsActive.Add(this.rotate);
		}
		
		// A non-zero floor value means the object can be hidden or shown, so the lightbulb appears
		// and is lit when the object is up.
		if (LevelData.FloorObjectsLayer.GetIndex(this.selectedEntity.ID.GetIndex(0, 0), this.selectedEntity.ID.GetIndex(0, 1)) != 0)
		{
			this.upDown.Highlight(this.selectedObject.GetComponent<UpDown>().Up);
			this.buttonsActive.Add(this.upDown);
		}
		
		if (this.selectedEntity.Type == Entity.EntityType.BUTTON)
		{
			this.buttonsActive.Add(this.link);
		}

		// Delete is offered for everything except the player and the last ring.
		if (this.selectedEntity.Type != Entity.EntityType.PLAYER && 
		    (this.selectedEntity.Type != Entity.EntityType.RING || (this.selectedEntity.Type == Entity.EntityType.RING && GameManager.Instance.RingsLeft > 1)))
		{
			this.buttonsActive.Add(this.delete);
		}

		for (this.activeIterator = 0; this.activeIterator < this.buttonsActive.Count; this.activeIterator++)
		{
			// The buttons go to the right of the object while count * 0.8 still fits before the
			// grid width, otherwise to the left.
			if (this.selectedObject.transform.position.x+this.buttonsActive.Count * 0.8f < GlobalData.WIDTH)
			{
				// Button i sits 2.75 * (i + 1) + 0.75 * i tiles from the object, which gives 2.75,
				// 6.25 and 9.75 tiles, and 1.65 tiles above it.
				this.buttonsActive[this.activeIterator].SetPosition(new Vector3(this.selectedEntity.transform.position.x+GlobalData.INGAME_TILE_SIZE.x*(2.75f*(this.activeIterator+1)) + GlobalData.INGAME_TILE_SIZE.x*(0.75f*(this.activeIterator)),this.selectedEntity.transform.position.y+GlobalData.INGAME_TILE_SIZE.y*1.65f, this.menuItemDepth));
			}
			else 
			{
				this.buttonsActive[this.activeIterator].SetPosition(new Vector3(this.selectedEntity.transform.position.x-GlobalData.INGAME_TILE_SIZE.x*(2.75f*(this.activeIterator+1)) - GlobalData.INGAME_TILE_SIZE.x*(0.75f*(this.activeIterator)),this.selectedEntity.transform.position.y+GlobalData.INGAME_TILE_SIZE.y*1.65f, this.menuItemDepth));
			}
			
			this.buttonsActive[this.activeIterator].SetBoundsScale(new Vector3(3.0f, 3.0f, 1.0f));
			this.buttonsActive[this.activeIterator].Enable();
		}
	}
	
	/// <summary>
	/// Hides all four option buttons and clears the link highlight.
	/// </summary>
	private void DisableOptions()
	{
		this.rotate.Disable();
		this.delete.Disable();
		this.upDown.Disable();
		this.link.Disable();
		this.link.Highlight(false);
	}

	/// <summary>
	/// Switches link mode. On entry, a paperclip marker is shown on each candidate that is free or
	/// already linked to the selected button, and the tool buttons are disabled. On exit, every
	/// marker is hidden and the tool buttons return.
	/// </summary>
	private void LinkMode(bool _linkMode)
	{
		this.linkMode = _linkMode;
		if (this.linkMode)
		{
			for (this.linkIterator = 0; this.linkIterator < this.linkableObjects.Count; this.linkIterator++)
			{
				// Objects linked to another button get no marker; 1000 is the link to the button on
				// cell 0.
				if (LevelData.FloorObjectsLayer.GetIndex(this.linkableObjects[this.linkIterator].ID.GetIndex(0, 0), this.linkableObjects[this.linkIterator].ID.GetIndex(0, 1)) >= 1000)
				{	
					this.tempLinkNum = LevelData.FloorObjectsLayer.GetIndex(this.linkableObjects[this.linkIterator].ID.GetIndex(0, 0), this.linkableObjects[this.linkIterator].ID.GetIndex(0, 1));
					this.tempLinkNum -= (this.tempLinkNum >= 2000 ? 2000 : 1000);
					if (this.selectedEntity.ID.GetIndex(0, 0) != this.levelSystem.GetXYFromInt(this.tempLinkNum).y || this.selectedEntity.ID.GetIndex(0, 1) != this.levelSystem.GetXYFromInt(this.tempLinkNum).x)
					{
						continue;
					}
				}
				
				// The marker's Index records which candidate it belongs to.
				this.linkGUIQuads[this.linkIterator].Index = this.linkIterator;
				this.linkGUIQuads[this.linkIterator].Enable();
				if (this.linkableObjects[this.linkIterator].transform.position.x + 0.8f < GlobalData.WIDTH)
				{
					this.linkGUIQuads[this.linkIterator].SetPosition(new Vector3(this.linkableObjects[this.linkIterator].transform.position.x, this.linkableObjects[this.linkIterator].transform.position.y, this.menuItemDepth));
				}
				else 
				{
					this.linkGUIQuads[this.linkIterator].SetPosition(new Vector3(this.linkableObjects[this.linkIterator].transform.position.x, this.linkableObjects[this.linkIterator].transform.position.y, this.menuItemDepth));
				}
				
				// A marker shows the crossed paperclip when its object already has an UpDown
				// component.
				if (this.linkableObjects[this.linkIterator].GetComponent<UpDown>() != null)
				{
					this.linkGUIQuads[this.linkIterator].Highlight(true);
				}
				else 
				{
					this.linkGUIQuads[this.linkIterator].Highlight(false);
				}
			}
			
       	    this.objectFolder.SetAlpha(0.5f);
       	    this.floorTool.SetAlpha(0.5f);
       		this.testPublish.SetAlpha(0.5f);
       		this.objectFolder.Touchable = false;
      		this.floorTool.Touchable = false;
			this.testPublish.Touchable = false;
			this.DisableOptions();
		}
		else 
		{
			for (this.linkIterator = 0; this.linkIterator < this.linkGUIQuads.Count; this.linkIterator++)
			{
				this.linkGUIQuads[this.linkIterator].Disable();
			}
			this.objectFolder.SetAlpha(1.0f);
       		this.floorTool.SetAlpha(1.0f);
       		this.testPublish.SetAlpha(1.0f);
       		this.objectFolder.Touchable = true;
      		this.floorTool.Touchable = true;
			this.testPublish.Touchable = true;
		}
	}
	
	/// <summary>
	/// Handles taps on the folder, the floor tool, test-and-publish and Back.
	/// </summary>
	private void EditingObjects()
	{
		if (!this.FolderObjects())
		{
			// A tap outside the folder and its arrows closes the open folder.
			if (this.objectFolderActive && !this.nextObject.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth)) && !this.previousObject.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth)))
			{
				this.DisableLevelObjects();
			}
		}		
		if (!this.publishMode)
		{
			if (this.back.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth)))
			{
				// Back opens the save popup when the level or its name changed; otherwise it
				// returns to the user levels menu.
				if (this.levelChanged == true)
				{
					this.DeactiveFloorMode();
					this.manager.CurrentPopup = this.manager.gameObject.GetComponent<SavePopup>();
					this.manager.CurrentPopup.Enable();
				}
				else 
				{
					if (this.LevelName != this.previousLevelName)
					{
						this.DeactiveFloorMode();
						this.manager.CurrentPopup = this.manager.gameObject.GetComponent<SavePopup>();
						this.manager.CurrentPopup.Enable();
					}
					else 
					{
						ToMenu(this.manager.GetComponent<UserLevelsMenu>());
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Reports whether the cursor is over an option button or, in link mode, over a marker. Any
	/// option hit marks the level as changed.
	/// </summary>
	private bool OptionTouched()
	{
		if (this.rotate.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth)) || this.upDown.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth)) || this.link.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth)) || this.delete.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth)))
		{
			this.levelChanged = true;
			return true;
		}
		
		if (this.linkMode)
		{
			for (this.linkIterator = 0; this.linkIterator < this.linkableObjects.Count; this.linkIterator++)
			{
				if (this.linkGUIQuads[this.linkIterator].MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth-0.5f)))
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Replaces the three grids with empty ones and seeds the GlobalData.EDITOR_BALL value at row
	/// 10, column 12 and a ring (3) at row 8, column 12. It then hands the grids to LevelSystem and
	/// clears the teleport pairs.
	/// </summary>
	private void InitNewLevel()
	{
		LevelData.FloorObjectsLayer = new IntArray(GlobalData.ROWS, GlobalData.COLUMNS);
		LevelData.LevelObjectsLayer = new IntArray(GlobalData.ROWS, GlobalData.COLUMNS);
		LevelData.LevelObjectsRotation = new IntArray(GlobalData.ROWS, GlobalData.COLUMNS);
		
		LevelData.LevelObjectsLayer.SetIndex(10, 12, GlobalData.EDITOR_BALL);
		LevelData.LevelObjectsLayer.SetIndex(8, 12, 3);
		// Fills each seeded object's negative cells before LevelSystem receives the grids.
		this.FillNegativeArea(10, 12, 0, 1, 1);
		this.FillNegativeArea(8, 12, 0, 1, 1);
		
		this.levelSystem.SetLevelData(LevelData.FloorObjectsLayer, LevelData.LevelObjectsLayer, LevelData.LevelObjectsRotation);
		this.SetLinkableObjects();
		LevelEditor.TeleportsActive.Clear();
	}
	
	/// <summary>
	/// In test play, retry resets the level, and back resets it and starts the menu transition.
	/// </summary>
	private bool InGameOptions()
	{
		if (this.retryButton.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth)))
		{
			
			this.levelSystem.ResetLevel();
			return true;
		}
		if (this.back.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth)))
		{
			this.levelSystem.ResetLevel();
			this.manager.StartTransition(null);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Leaves test play. The level is reset, the editor state, camera and GUI come back, and walls
	/// and link candidates are rebuilt.
	/// </summary>
	public void BackToLevelEditor()
	{
		this.publishMode = false;
		
		levelSystem.ResetLevel();
		GameManager.Instance.CurrentGameState = GameManager.GameState.EDITOR;
		this.levelEditorManager.SetCamera();
		
		// Lite builds with ads show a banner only during test play.
		if (GlobalData.isLiteVersion == true && GlobalData.AdsEnabled)
		{
			GameManager.Instance.AdvertSystem.HideBanner();
		}
		
		this.UpdateScreen();
		this.EnableAll();
		this.retryButton.Disable();
		this.back.SetPosition(this.SetPositionTopLeft(0.0f, 0.0f, 4.0f, 4.0f, this.back));
		
		levelSystem.UpdateWalls();
		this.SetLinkableObjects();
	}
		
	/// <summary>
	/// Performs the action of the option or link marker under the cursor and returns whether one
	/// was hit.
	/// </summary>
	private bool Options()
	{
		if (this.rotate.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth)))
		{
			this.RotateObject(this.selectedObject, this.selectedEntity);
			return true;
		}
		
		if (this.upDown.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth)))
		{
			this.UpDownObject(this.selectedObject, this.selectedEntity);
			// Teleport twins are always hidden or shown together.
			if (this.selectedEntity.Type == Entity.EntityType.TELEPORT1 || this.selectedEntity.Type == Entity.EntityType.TELEPORT2 || this.selectedEntity.Type == Entity.EntityType.TELEPORT3)
			{
				this.UpDownObject(selectedEntity.GetComponent<Teleport>().Twin, selectedEntity.GetComponent<Teleport>().Twin.GetComponent<Entity>());
			}
			this.upDown.Highlight(this.selectedEntity.GetComponent<UpDown>().Up);	
			return true;
		}
		
		if (this.link.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth)))
		{
			this.LinkMode(!this.linkMode);
			return true;
		}
		
		if (this.delete.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth)))
		{
			this.DeleteObject(this.selectedObject, this.selectedEntity);
			return true;
		}
		
		if (this.linkMode)
		{
			for (this.linkIterator = 0; this.linkIterator < this.linkableObjects.Count; this.linkIterator++)
			{
				if (this.linkGUIQuads[this.linkIterator].MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth-0.5f)))
				{
					// The link marker toggles the link. After AddOrRemoveUpDown, no UpDown means the
					// object was linked and is now unlinked. Teleport twins are linked or unlinked
					// together with their partner.
					this.AddOrRemoveUpDown(this.linkableObjects[this.linkIterator].gameObject, this.linkableObjects[this.linkIterator]);
					if (this.linkableObjects[this.linkIterator].GetComponent<UpDown>() == null)
					{
						LevelData.FloorObjectsLayer.SetIndex(this.linkableObjects[this.linkIterator].ID.GetIndex(0, 0), this.linkableObjects[this.linkIterator].ID.GetIndex(0, 1), 0);
						this.selectedEntity.GetComponent<Button>().RemoveLinkedObject(this.linkableObjects[this.linkIterator].gameObject);
						if (this.linkableObjects[this.linkIterator].Type == Entity.EntityType.TELEPORT1 || this.linkableObjects[this.linkIterator].Type == Entity.EntityType.TELEPORT2 || this.linkableObjects[this.linkIterator].Type == Entity.EntityType.TELEPORT3)
						{
							this.AddOrRemoveUpDown(this.linkableObjects[this.linkIterator].GetComponent<Teleport>().Twin, this.linkableObjects[this.linkIterator].GetComponent<Teleport>().Twin.GetComponent<Entity>());
							LevelData.FloorObjectsLayer.SetIndex(this.linkableObjects[this.linkIterator].GetComponent<Teleport>().Twin.GetComponent<Entity>().ID.GetIndex(0, 0), this.linkableObjects[this.linkIterator].GetComponent<Teleport>().Twin.GetComponent<Entity>().ID.GetIndex(0, 1), 0);
							this.selectedEntity.GetComponent<Button>().RemoveLinkedObject(this.linkableObjects[this.linkIterator].GetComponent<Teleport>().Twin);
						}
					}
					else 
					{
						// Linking writes the button's cell into the target's floor value,
						// registers the target with the Button, marks its UpDown as linked and
						// draws a line. DrawLink takes column and row vectors.
						this.LinkObject(this.selectedEntity, this.linkableObjects[this.linkIterator]);
						this.selectedEntity.GetComponent<Button>().AddLinkedObject(this.linkableObjects[this.linkIterator].gameObject);
						this.linkableObjects[this.linkIterator].GetComponent<UpDown>().Linked = true;
						this.selectedEntity.GetComponent<Button>().DrawLink(new Vector2(this.selectedEntity.ID.GetIndex(0, 1), this.selectedEntity.ID.GetIndex(0, 0)), new Vector2(this.linkableObjects[this.linkIterator].ID.GetIndex(0, 1), this.linkableObjects[this.linkIterator].ID.GetIndex(0, 0)));
						
						if (this.linkableObjects[this.linkIterator].Type == Entity.EntityType.TELEPORT1 || this.linkableObjects[this.linkIterator].Type == Entity.EntityType.TELEPORT2 || this.linkableObjects[this.linkIterator].Type == Entity.EntityType.TELEPORT3)
						{
							this.AddOrRemoveUpDown(this.linkableObjects[this.linkIterator].GetComponent<Teleport>().Twin, this.linkableObjects[this.linkIterator].GetComponent<Teleport>().Twin.GetComponent<Entity>());
							this.LinkObject(this.selectedEntity, this.linkableObjects[this.linkIterator].GetComponent<Teleport>().Twin.GetComponent<Entity>());
							this.selectedEntity.GetComponent<Button>().AddLinkedObject(this.linkableObjects[this.linkIterator].GetComponent<Teleport>().Twin);
							this.linkableObjects[this.linkIterator].GetComponent<Teleport>().Twin.GetComponent<UpDown>().Linked = true;
							this.selectedEntity.GetComponent<Button>().DrawLink(new Vector2(this.selectedEntity.ID.GetIndex(0, 1), this.selectedEntity.ID.GetIndex(0, 0)), new Vector2(this.linkableObjects[this.linkIterator].GetComponent<Teleport>().Twin.GetComponent<Entity>().ID.GetIndex(0, 1), this.linkableObjects[this.linkIterator].GetComponent<Teleport>().Twin.GetComponent<Entity>().ID.GetIndex(0, 0)));
						}
					}
					this.linkGUIQuads[this.linkIterator].Highlight(true);
					// Each link mode session changes one link and then ends.
					this.LinkMode(false);
					
					return true;
				}
			}
		}
		
		return false;	
	}
	
	/// <summary>
	/// Handles the three tool buttons and returns true when the folder or the floor tool consumed
	/// the tap. Test-and-publish starts the transition but still returns false.
	/// </summary>
	private bool FolderObjects()
	{
		if (this.objectFolder.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth)))
		{
			this.DeactiveFloorMode();
			this.objectFolderIndex = 0;
			if (!this.objectFolderActive)
			{
				this.EnableLevelObjects();
			}
			else 
			{
				this.DisableLevelObjects();
			}
			return true;
		}
		// The release that ends a floor stroke does not toggle the floor tool; it only clears the
		// stroke flag.
		if (!this.floorChanged)
		{
			if (this.floorTool.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth)))
			{
				if (this.objectFolderActive)
				{
					this.DisableLevelObjects();
				}
				if (this.removeFloor || this.addFloor)
				{
					this.DeactiveFloorMode();
				}
				else 
				{
					// Opening the floor tool always starts in remove mode; the first press then
					// picks the actual mode.
					this.removeFloor = true;
					this.movementEnabled = true;
					this.movementOffset = false;
					this.floorTool.HighlightChilds(true);
					this.UpdateInfoText("WALL");
				}
				return true;
			}
		}
		else 
		{
			this.floorChanged = false;
		}
		if (this.testPublish.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth)))
		{
			this.SetLinkableObjects();
			this.manager.StartTransition(null);
		}
		return false;	
	}
	
	/// <summary>
	/// Enters test play: it closes the floor tool, resets the level, switches the game state and
	/// camera, hides the editor GUI and shows only retry and back.
	/// </summary>
	public void ActivatePublishMode()
	{
		this.DeactiveFloorMode();
		this.publishMode = true;
		
		this.levelSystem.ResetLevel();
		GameManager.Instance.CurrentGameState = GameManager.GameState.INGAME;
		this.DisableAll();
		GameManager.Instance.SetCamera();
		
		if (GlobalData.isLiteVersion == true && GlobalData.AdsEnabled)
		{
			GameManager.Instance.AdvertSystem.ShowBanner();
		}
		
		this.UpdateScreen();
		this.retryButton.Enable();
		this.back.Enable();
		this.back.SetPosition(this.SetPositionTopLeft(0.0f, 0.0f, 4.0f, 4.0f, this.back));
		this.retryButton.SetPosition(this.SetPositionTopLeft(0.92f, 0.04f, 2.0f, 2.0f, this.retryButton));
		
		GameManager.Instance.LevelSystem.UpdateWalls();
		this.SetLinkableObjects();
	}
	
	/// <summary>
	/// Opens the object folder. First the splitter and teleport items are updated against their
	/// limits, then the first window of items is laid out at 2 + 4.3 * i tiles, with arrows if the
	/// folder holds more than maxVisible.
	/// </summary>
	private void EnableLevelObjects()
	{
		if (LevelEditor.ContainsSplitter)
		{
			this.splitterObject.UpdateToggle(true);
			this.splitterObject.Touchable = false;
			this.splitterObject.SetAlpha(0.5f);
		}
		else 
		{
			this.splitterObject.UpdateToggle(false);
			if (LevelEditor.EditorUnlocked)
			{
				this.splitterObject.Touchable = true;
			}
			this.splitterObject.SetAlpha(1.0f);
		}
		
		// All three teleport pairs (9, 10 and 11) are in use, so the item is greyed out.
		if (LevelEditor.TeleportsActive.Count == 3)
		{
			this.teleportObject.UpdateToggle(true);
			this.teleportObject.Touchable = false;
			this.teleportObject.SetAlpha(0.5f);
			this.teleportObject.SetTexture((Texture2D)Resources.Load("Textures/Objects/teleport_grey"));
		}
		else 
		{
			this.teleportObject.SetAlpha(1.0f);
			// The icon shows the pair AddObject would create next: blue when 9 is free, green when
			// only 10 is free, red when 9 and 10 are taken.
			if (LevelEditor.TeleportsActive.Contains(9))
			{
				if (LevelEditor.TeleportsActive.Contains(10))
				{
					this.teleportObject.SetTexture((Texture2D)Resources.Load("Textures/Objects/teleport_red"));
				}
				else 
				{
					this.teleportObject.SetTexture((Texture2D)Resources.Load("Textures/Objects/teleport_green"));
				}
			}
			else 
			{
				this.teleportObject.SetTexture((Texture2D)Resources.Load("Textures/Objects/teleport_blue"));
			}
			this.teleportObject.UpdateToggle(false);
			if (LevelEditor.EditorUnlocked)
			{
				this.teleportObject.Touchable = true;
			}
		}
		
		this.DisableAllObjects();
    	this.objectFolderActive = true;
    	this.objectFolder.HighlightChilds(true);
    	
    	this.objectsBack.Enable();
    	
    	for (this.objectIterator = 0; this.objectIterator < (this.objectFolderSize > this.maxVisible ? this.maxVisible : this.objectFolderSize); this.objectIterator++)
    	{
    		this.objectList[this.objectIterator].Enable();
    		this.objectList[this.objectIterator].SetPosition(new Vector3(GlobalData.INGAME_TILE_SIZE.x*2.0f + GlobalData.INGAME_TILE_SIZE.x*this.itemSpacing * this.objectIterator, this.objectFolder.transform.position.y, this.menuItemDepth));
		}
		
		if (this.objectFolderSize > this.maxVisible)
		{
			this.previousObject.SetPosition(new Vector3(GlobalData.INGAME_TILE_SIZE.x*1.6f + GlobalData.INGAME_TILE_SIZE.x * this.itemSpacing * this.maxVisible, this.objectFolder.transform.position.y, this.menuItemDepth));
			// The arrows sit past the fifth slot: previous at 1.6 + 4.3 * 5 = 23.1 tiles and next
			// at 25.45 tiles.
			this.nextObject.SetPosition(new Vector3(GlobalData.INGAME_TILE_SIZE.x*3.95f + GlobalData.INGAME_TILE_SIZE.x * this.itemSpacing * this.maxVisible, this.objectFolder.transform.position.y, this.menuItemDepth));
			this.previousObject.Enable();
			this.nextObject.Enable();
		}
		
		this.UpdateInfoText("DRAG");
	}
	
	/// <summary>
	/// Closes the folder and hides all items and, where present, the arrows.
	/// </summary>
	private void DisableLevelObjects()
	{
		this.objectFolderActive = false;
		this.objectFolder.HighlightChilds(false);
    	this.objectsBack.Disable();
    	
    	for (this.objectIterator = 0; this.objectIterator < this.objectList.Count; this.objectIterator++)
    	{	
    		this.objectList[this.objectIterator].Disable();
        }

        if (this.objectFolderSize > this.maxVisible)
        {
        	this.nextObject.Disable();
	       	this.previousObject.Disable();
       	}
		
		this.UpdateInfoText("RESET");
	}

	/// <summary>
	/// Scrolls the folder right by one item: the leftmost item is hidden and the window from
	/// objectFolderIndex is laid out again. For example, index 0 becomes 1, and items 1 to 5 fill
	/// slots 0 to 4.
	/// </summary>
	private void NextObject()
	{
		if (this.objectFolderActive)
		{
			AudioManager.Instance.PlaySound("ButtonPress");

			this.objectList[this.objectFolderIndex].Disable();
			this.objectFolderIndex++;
		
			for (this.objectIterator = this.objectFolderIndex; this.objectIterator < this.maxVisible+this.objectFolderIndex; this.objectIterator++)
			{
				this.objectList[this.objectIterator].Enable();
				this.objectList[this.objectIterator].SetPosition(new Vector3(GlobalData.INGAME_TILE_SIZE.x*2.0f + GlobalData.INGAME_TILE_SIZE.x*this.itemSpacing*(this.objectIterator-this.objectFolderIndex), this.objectFolder.transform.position.y, this.menuItemDepth));
			}
		}
	}

	private void PreviousObject()
	{
		if (this.objectFolderActive)
		{			
			AudioManager.Instance.PlaySound("ButtonPress");
			// The rightmost visible item, at objectFolderIndex + maxVisible - 1, is hidden before
			// the window shifts left.
			this.objectList[this.objectFolderIndex+(this.maxVisible-1)].Disable();
			this.objectFolderIndex--;
	
			for (this.objectIterator = this.objectFolderIndex; this.objectIterator < this.maxVisible+this.objectFolderIndex; this.objectIterator++)
			{
				this.objectList[this.objectIterator].Enable();
				this.objectList[this.objectIterator].SetPosition(new Vector3(GlobalData.INGAME_TILE_SIZE.x*2.0f + GlobalData.INGAME_TILE_SIZE.x*this.itemSpacing*(this.objectIterator-this.objectFolderIndex), this.objectFolder.transform.position.y, this.menuItemDepth));
			}
		}
	}
	
	/// <summary>
	/// Closes the folder and turns off dragging and the floor tool.
	/// </summary>
	private void DisableAllObjects()
	{
		this.DisableLevelObjects();

		this.movementEnabled = false;
		this.removeFloor = false;
		this.addFloor = false;		
	}
	
	/// <summary>
	/// Handles taps inside the open folder. It returns true only when an item was picked, which
	/// creates the object and starts its tap window; arrow taps scroll and return false.
	/// </summary>
	private bool LevelObjects()
	{
		if (this.objectFolderActive)
		{	
			if (this.nextObject.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth)))
			{	
				// Scrolling stops when the last item is in the last visible slot.
				if (this.objectFolderIndex < this.objectList.Count-this.maxVisible)
				{
					this.NextObject();
				}
				return false;
			}
			else if (this.previousObject.MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth)))
			{	
				if (this.objectFolderIndex > 0)
				{
					this.PreviousObject();
				}
				return false;
			}
			else 
			{
				for (this.objectIterator = 0; this.objectIterator < this.objectList.Count; this.objectIterator++)
				{
					if (this.objectList[this.objectIterator].MouseTouch(this.GetPositionFromMouse(Input.mousePosition, this.menuItemDepth)))
					{
						switch (this.objectList[this.objectIterator].Index)
						{
						// Spikes switch to spike mode right after creation.
						case 5:
							this.AddObject(this.objectList[this.objectIterator].Index);
							this.spikeMode = true;
							break;
						case 77:
							this.AddObject(7);
							this.selectedObject.AddComponent<UpDown>();
							GameManager.Instance.LevelSystem.UpDownObjects.Add(this.selectedObject);
							this.UpdateInfoText("HIDE");
							this.upDown.Highlight(false);
							break;
						default:
							this.AddObject(this.objectList[this.objectIterator].Index);
							break;
						}
						// The new object's tap window starts now; a quick release drops it at the
						// first free cell.
						this.tapTimer.Reset();
						this.tapTimer.SetStart(true);
						this.DisableLevelObjects();
						return true;
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Hides every quad and text registered with this menu.
	/// </summary>
	public void DisableAll()
	{	
		for (this.guiQuadIterator = 0; this.guiQuadIterator < this.GUIQuads.Count; this.guiQuadIterator++)
		{
			this.GUIQuads[this.guiQuadIterator].Disable();
		}
		for (this.textQuadIterator = 0; this.textQuadIterator < this.textQuads.Count; this.textQuadIterator++)
		{
			this.textQuads[this.textQuadIterator].Disable();
		}
	}
	
	/// <summary>
	/// Shows every registered quad and text, then hides again those that only appear on demand:
	/// folder items, option buttons, the selection frame and the safe zones.
	/// </summary>
	public void EnableAll()
	{
		for (this.guiQuadIterator = 0; this.guiQuadIterator < this.GUIQuads.Count; this.guiQuadIterator++)
		{
			this.GUIQuads[this.guiQuadIterator].Enable();
		}
		for (this.textQuadIterator = 0; this.textQuadIterator < this.textQuads.Count; this.textQuadIterator++)
		{
			this.textQuads[this.textQuadIterator].Enable();
		}
		
		this.DisableAllObjects();
		this.DisableOptions();
		this.objectSelected.Disable();
		
		
		for (this.guiQuadIterator=0; this.guiQuadIterator < this.safeZones.Length; this.guiQuadIterator++)
		{
			this.safeZones[this.guiQuadIterator].Disable();
		}
		
		if (LevelEditor.EditorUnlocked && this.unlockEditor != null)
		{
			this.unlockEditor.Disable();
		}
	}
	
	/// <summary>
	/// Opens the editor on a fresh level. The level is marked unchanged and the current name is
	/// remembered, so Back can tell whether to ask about saving.
	/// </summary>
	public override void Enable()
	{
		this.UpdateInfoText("RESET");
		this.levelChanged = false;
		
		this.previousLevelName = this.LevelName;
		
		// Clears the current campaign and server level so the freshly edited level is not tied to
		// either.
		LevelData.CurrentLevel = -1;
		LevelData.CurrentServerLevel = null;
		
		this.InitNewLevel();
		this.EnableAll();
		this.retryButton.Disable();
		
		this.UpdateScreen();
		this.back.SetPosition(this.SetPositionTopLeft(0.0f, 0.0f, 4.0f, 4.0f, this.back));

		this.UpdateScreen();
		base.enabled = true;
		
		if (LevelEditor.EditorUnlocked && this.unlockEditor != null)
		{
			this.unlockEditor.Disable();
		}
	}
	
	/// <summary>
	/// Leaves the floor tool if it is active and resets its button and the info line.
	/// </summary>
	public void DeactiveFloorMode()
	{
		if (this.addFloor || this.removeFloor)
		{
			this.removeFloor = false;
			this.addFloor = false;	
        	this.movementEnabled = false;
       		this.floorTool.HighlightChilds(false);
       		this.UpdateInfoText("RESET");
       	}
	}

	/// <summary>
	/// Closes the editor: the floor tool ends, the GUI is hidden and the level is cleared before
	/// the state switches back to the menu.
	/// </summary>
	public override void Disable()
	{
		this.DeactiveFloorMode();
        this.DisableAll();
        
    	GameManager.Instance.LevelSystem.ClearLevel();
    	GameManager.Instance.CurrentGameState = GameManager.GameState.MENU;
    	
        base.Disable();
	}
}
