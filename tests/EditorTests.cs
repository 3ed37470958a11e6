/*
 * Each test drives a GameRun through start commands such as clicks, drags, typing and waits, then
 * checks the results in several places: the static LevelData layers, the files under the run's
 * data path, the visible objects and the playing sounds. OpenTemplate and OpenLevel bring a game
 * into the editor, either from the first template or from a level that WriteLevel puts on disk
 * before the run boots. Cell and Point turn grid cells into the screen coordinates that commands
 * expect, and Cell needs a started run because it reads Camera.main. Every new GameRun resets the
 * game's statics, so each test starts from a fresh game state.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests
{
	// Main menu, Create, the first empty slot, the first template ("Open Field": the ball and a ring, no walls).
	internal static GameRun OpenTemplate()
	{
		GameRun game = new GameRun();
		game.Do("click Splash", "click Create", "click Level0");
		// Ordering by x minus y puts the top-left thumbnail first, since screen y grows upward:
		// (100,500) scores -400 and beats (300,500) at -200.
		Player.Visible first = game.Visible().Where(v => v.Object.name == "thumbnail").OrderBy(v => v.Center.x - v.Center.y).First();
		game.Do("click " + Point(first.Center), "wait 2");
		Assert.Equal("LevelEditorMenu", MenuManager.Instance.CurrentMenuName);
		// The template's lack of walls is asserted here because later tests count on that field
		// being empty.
		Assert.DoesNotContain("|1|", LevelData.ConvertLevelToTextAsset(LevelData.FloorObjectsLayer, LevelData.LevelObjectsLayer, LevelData.LevelObjectsRotation));
		return game;
	}

	// A saved level as the editor writes it: the ball, a ring and the given pieces (row, column, code, floor code; a block at
	// (4,4) if none given), each 2x2 piece with the cells it covers, a wall (code 1) on its cell alone.
	static void WriteLevel(string dataPath, string id, string name, params int[][] pieces)
	{
		// The level and floor layers are separate arrays, and the rotation layer is passed fresh
		// at save time, so every written piece keeps rotation 0.
		IntArray floor = new IntArray(GlobalData.ROWS, GlobalData.COLUMNS), level = new IntArray(GlobalData.ROWS, GlobalData.COLUMNS);
		// The ball (10,12, code 4) and the ring (8,12, code 3) are always written first. A call
		// with no pieces adds the default block, so OpenLevel() needs no arguments.
		foreach (int[] cell in new[] { new[] { 10, 12, 4, 0 }, new[] { 8, 12, 3, 0 } }.Concat(pieces.Length > 0 ? pieces : new[] { new[] { 4, 4, 6, 0 } }))
		{
			level.SetIndex(cell[0], cell[1], cell[2]);
			// The floor code is written only on the anchor cell, never on the covered ones.
			floor.SetIndex(cell[0], cell[1], cell[3]);
			// A wall fills a single cell, so the 2x2 cover step is skipped for it.
			if (cell[2] == 1)
				continue;
			// The other three cells of the 2x2 take the negated code. A block 6 at (4,4) puts -6
			// at (4,5), (5,4) and (5,5), and the ball and ring get covers the same way.
			level.SetIndex(cell[0], cell[1] + 1, -cell[2]);
			level.SetIndex(cell[0] + 1, cell[1], -cell[2]);
			level.SetIndex(cell[0] + 1, cell[1] + 1, -cell[2]);
		}
		// NewDataPath returns a folder that does not exist yet, so both subfolders are created
		// here.
		Directory.CreateDirectory(Path.Combine(dataPath, "Levels"));
		Directory.CreateDirectory(Path.Combine(dataPath, "LevelInfo"));
		File.WriteAllText(Path.Combine(dataPath, "Levels", id + ".txt"), LevelData.ConvertLevelToTextAsset(floor, level, new IntArray(GlobalData.ROWS, GlobalData.COLUMNS)));
		// The level info file holds the name followed by a line break.
		File.WriteAllText(Path.Combine(dataPath, "LevelInfo", id + ".txt"), name + "\n");
	}

	// A game opened on the editor with that saved level in slot 0.
	static GameRun OpenLevel(params int[][] pieces)
	{
		string dataPath = GameRun.NewDataPath();
		// The files go in before the GameRun exists, so the game finds the level on disk as if it
		// had been saved in an earlier session.
		WriteLevel(dataPath, "0000", "Field", pieces);
		GameRun game = new GameRun(dataPath);
		// Slot 0 already holds a level, so clicking it goes to the editor, whereas an empty slot
		// opens the template popup.
		game.Do("click Splash", "click Create", "click Level0", "wait 2");
		return game;
	}

	// The screen point of a grid cell's centre (row, column) under the game's camera.
	static string Cell(int row, int column)
	{
		// The x coordinate is the column plus a half tile, and rows run downward as negative y.
		// Cell(-1,10) therefore lies half a tile above the top edge of row 0.
		return Point(Camera.main.WorldToScreenPoint(new Vector3((column + 0.5f) * GlobalData.INGAME_TILE_SIZE.x, -(row + 0.5f) * GlobalData.INGAME_TILE_SIZE.y, 0)));
	}

	static string Point(Vector3 p)
	{
		// The invariant culture keeps a dot as the decimal mark in any locale, and "0.#" drops a
		// zero fraction: 480.0 prints as "480" and 480.46 as "480.5". Tests that compare two of
		// these strings therefore match to a tenth of a pixel.
		return string.Format(CultureInfo.InvariantCulture, "{0:0.#} {1:0.#}", p.x, p.y);
	}

	static string Text(GameRun game, string name)
	{
		// First throws when no visible object has that name, and the test then fails at this
		// point.
		return game.Visible().First(v => v.Object.name == name).Object.GetComponent<TextMesh>().text;
	}

	static Entity Placed(Entity.EntityType type)
	{
		// Null slots in LevelObjects and objects without an Entity are skipped, and the result is
		// null when no entity of the type is left, which is what Assert.Null relies on.
		return GameManager.Instance.LevelSystem.LevelObjects.Where(o => o != null).Select(o => o.GetComponent<Entity>()).FirstOrDefault(e => e != null && e.Type == type);
	}

	static int[] Layer(string levelText, int row, int column)
	{
		IntArray floor = new IntArray(GlobalData.ROWS, GlobalData.COLUMNS), level = new IntArray(GlobalData.ROWS, GlobalData.COLUMNS), rotation = new IntArray(GlobalData.ROWS, GlobalData.COLUMNS);
		LevelData.ConvertStringToLevelArrays(levelText, floor, level, rotation);
		// The pair holds the level code and the rotation of one cell, and the floor value is
		// dropped.
		return new[] { level.GetIndex(row, column), rotation.GetIndex(row, column) };
	}

	static bool ThumbnailShown(GameRun game, int slotOnPage)
	{
		Texture thumbnail = LevelData.CreatedLevelThumbnails[slotOnPage];
		// The texture is matched by reference against the materials of visible renderers, and a
		// slot with no thumbnail yields false.
		return thumbnail != null && game.Visible().Any(v => v.Object.renderer != null && v.Object.renderer.sharedMaterial != null && v.Object.renderer.sharedMaterial.mainTexture == thumbnail);
	}

	[Fact]
	public void TemplateLevelTakesPlacedMovedRotatedAndDeletedObjects()
	{
		GameRun game = OpenTemplate();
		Assert.True(game.Shows("ball") && game.Shows("ring_(8,12)") && game.Shows("objectFolder"));

		// A tap on a folder item puts the object in the first free spot: the block's 2x2 at (2,2).
		game.Do("click objectFolder", "click blockObject");
		Assert.Equal(6, LevelData.LevelObjectsLayer.GetIndex(2, 2));
		// The anchor (2,2) holds 6, and its diagonal covered cell (3,3) holds -6.
		Assert.Equal(-6, LevelData.LevelObjectsLayer.GetIndex(3, 3));

		// The drag moves the whole piece, so the old anchor and the old cover must both read 0.
		game.Do("drag " + Cell(2, 2) + " " + Cell(2, 8));
		Assert.Equal(0, LevelData.LevelObjectsLayer.GetIndex(2, 2));
		Assert.Equal(0, LevelData.LevelObjectsLayer.GetIndex(3, 3));
		Assert.Equal(6, LevelData.LevelObjectsLayer.GetIndex(2, 8));
		// Besides the layer, the block's object itself must render at the centre of the new cell.
		Assert.Equal(Cell(2, 8), Point(Camera.main.WorldToScreenPoint(Placed(Entity.EntityType.BREAKABLE_BLOCK).transform.position)));

		// The freed spot takes the triangle; rotate turns it a quarter.
		game.Do("click objectFolder", "click triangleObject", "click rotate");
		Assert.Equal(7, LevelData.LevelObjectsLayer.GetIndex(2, 2));
		// The rotation layer stores the direction as its integer value.
		Assert.Equal((int)Entity.Direction.EAST, LevelData.LevelObjectsRotation.GetIndex(2, 2));
		Assert.Equal(Entity.Direction.EAST, Placed(Entity.EntityType.TRIANGLE).CurrentDirection);

		game.Do("click " + Cell(2, 8), "click delete");
		Assert.Equal(0, LevelData.LevelObjectsLayer.GetIndex(2, 8));
		Assert.Null(Placed(Entity.EntityType.BREAKABLE_BLOCK));
		// Deleting also removes the rendered object, not just the layer entry.
		Assert.DoesNotContain(game.Visible(), v => v.Object.name.StartsWith("breakable_block"));
	}

	[Fact]
	public void NamedSavedLevelIsListedWithThumbnailAlsoAfterRestart()
	{
		GameRun game = OpenTemplate();
		// Back from an edited level opens the save popup, and its name field still shows the
		// placeholder text.
		game.Do("click objectFolder", "click blockObject", "click back");
		Assert.Equal("Tap here to change", Text(game, "LevelName"));

		game.Do("click LevelName", "type Rocks\\n");
		Assert.Equal("Rocks", Text(game, "LevelName"));
		game.Do("click SAVE", "wait 2");
		Assert.Equal("Rocks", Text(game, "Level0"));
		// The saved level's thumbnail must be visible in slot 0 right after saving.
		Assert.True(ThumbnailShown(game, 0));
		// The next slot offers a new level, so the save filled only slot 0.
		Assert.Equal("Create new level", Text(game, "Level1"));

		// A new run on the same data path acts as a restart: statics are reset, so the listing can
		// only come from the files.
		game = new GameRun(game.DataPath);
		game.Do("click Splash", "click Create");
		Assert.Equal("Rocks", Text(game, "Level0"));
		Assert.True(ThumbnailShown(game, 0));
		// The block placed at (2,2) is read back from the saved file.
		Assert.Equal(6, Layer(File.ReadAllText(Path.Combine(game.DataPath, "Levels", "0000.txt")), 2, 2)[0]);
	}

	[Fact]
	public void LeavingTheEditorWithoutSavingPlaysTheMenuMusicAlone()
	{
		GameRun game = OpenTemplate();
		Assert.Contains("MusicEditor", game.Sounds());
		game.Do("click back", "click QUIT", "wait 3");
		Assert.Equal("UserLevelsMenu", MenuManager.Instance.CurrentMenuName);
		// After the QUIT, the menu track must be the only sound still playing.
		Assert.Equal(new[] { "MusicMenu" }, game.Sounds());
	}

	[Fact]
	public void SavedLevelReopensInTheEditorAndSavesItsChange()
	{
		GameRun game = OpenLevel();
		// Object names carry their anchor cell as (row,column).
		Assert.True(game.Shows("breakable_block_(4,4)"));

		game.Do("drag " + Cell(4, 4) + " " + Cell(4, 8), "click back");
		// The name shown comes from the LevelInfo file that WriteLevel wrote.
		Assert.Equal("Field", Text(game, "LevelName"));
		game.Do("click SAVE", "wait 2");

		Assert.Equal("Field", Text(game, "Level0"));
		string saved = File.ReadAllText(Path.Combine(game.DataPath, "Levels", "0000.txt"));
		Assert.Equal(0, Layer(saved, 4, 4)[0]);
		Assert.Equal(6, Layer(saved, 4, 8)[0]);
		// The ball at (10,12) survives the save unchanged.
		Assert.Equal(4, Layer(saved, 10, 12)[0]);
	}

	[Fact]
	public void DeletingALevelAsksFirstThenRemovesItsFiles()
	{
		string dataPath = GameRun.NewDataPath();
		WriteLevel(dataPath, "0000", "Field");
		GameRun game = new GameRun(dataPath);
		game.Do("click Splash", "click Create");
		// The delete button is located by the texture it shows.
		game.Do("click " + Point(game.Showing("delete")));
		// The confirmation message quotes the level's name.
		Assert.Contains("'Field'", Text(game, "MESSAGE"));

		game.Do("click CLOSE");
		Assert.Equal("Field", Text(game, "Level0"));
		// CLOSE cancels the delete, so the label and the file both remain.
		Assert.True(File.Exists(Path.Combine(dataPath, "Levels", "0000.txt")));

		// APPLY confirms it: both files go and the slot goes back to offering a new level.
		game.Do("click " + Point(game.Showing("delete")), "click APPLY");
		Assert.Equal("Create new level", Text(game, "Level0"));
		Assert.False(File.Exists(Path.Combine(dataPath, "Levels", "0000.txt")));
		Assert.False(File.Exists(Path.Combine(dataPath, "LevelInfo", "0000.txt")));
	}

	[Fact]
	public void LockedToolsPlaceNothing()
	{
		GameRun game = OpenTemplate();
		string before = LevelData.ConvertLevelToTextAsset(LevelData.FloorObjectsLayer, LevelData.LevelObjectsLayer, LevelData.LevelObjectsRotation);
		// These snapshots of the layers and the object count are compared at the end.
		int objects = GameManager.Instance.LevelSystem.LevelObjects.Count;

		game.Do("click floorTool", "click " + Cell(4, 4));
		// The locked floor tool must not show the wall tool's hint.
		Assert.NotEqual("The wall tool adds or removes walls.", Text(game, "Info"));

		// Folder order: rotator, ring, spikes, block, triangle, then the locked four; the arrow shows one more each.
		string[] locked = { "transTriangleObject", "splitterObject", "teleportObject", "buttonObject" };
		for (int i = 0; i < locked.Length; i++)
		{
			game.Do("click objectFolder");
			// The i-th locked tool takes i + 1 arrow clicks. The first takes one click and the
			// button takes four.
			for (int page = 0; page <= i; page++)
				game.Do("click arrowRight");
			Vector3 tool = game.Visible().First(v => v.Object.name == locked[i]).Center;
			// A lock icon has to sit within one pixel of the tool's centre.
			Assert.Contains(game.Visible(), v => v.Object.name == "Status" && v.Content == "lock" && Vector3.Distance(v.Center, tool) < 1);
			game.Do("click " + locked[i]);
		}

		Assert.Equal(before, LevelData.ConvertLevelToTextAsset(LevelData.FloorObjectsLayer, LevelData.LevelObjectsLayer, LevelData.LevelObjectsRotation));
		Assert.Equal(objects, GameManager.Instance.LevelSystem.LevelObjects.Count);
		Assert.False(LevelEditor.EditorUnlocked);
	}

	[Fact]
	public void SpikesTakeTheBorderWallAndGoBackWhenDroppedInTheOpen()
	{
		GameRun game = OpenTemplate();

		// Dropped half a tile past the top edge: a north spike stored at row 0; past the left edge: a west spike at column 0.
		game.Do("click objectFolder");
		// The tool's position is read once and reused for the second drag.
		string spikesTool = Point(game.Visible().First(v => v.Object.name == "spikesObject").Center);
		game.Do("drag " + spikesTool + " " + Cell(-1, 10));
		Assert.Equal(5, LevelData.LevelObjectsLayer.GetIndex(0, 10));
		Assert.Equal((int)Entity.Direction.NORTH, LevelData.LevelObjectsRotation.GetIndex(0, 10));
		// The click at a fixed point away from the field comes before the folder is reopened.
		game.Do("click 900 100", "click objectFolder", "drag " + spikesTool + " " + Cell(5, -1));
		Assert.Equal(5, LevelData.LevelObjectsLayer.GetIndex(5, 0));
		Assert.Equal((int)Entity.Direction.WEST, LevelData.LevelObjectsRotation.GetIndex(5, 0));

		// No wall in the open field: each spike returns to its wall, facing as before.
		game.Do("drag " + Cell(-1, 10) + " " + Cell(8, 6), "drag " + Cell(5, -1) + " " + Cell(12, 6));
		// Ordering by that ID value puts the north spike first, as the asserts below expect.
		Entity[] spikes = GameManager.Instance.LevelSystem.SpikeObjects.Select(o => o.GetComponent<Entity>()).OrderBy(e => e.ID.GetIndex(0, 0)).ToArray();
		Assert.Equal(2, spikes.Length);
		Assert.Equal(Cell(-1, 10), Point(Camera.main.WorldToScreenPoint(spikes[0].transform.position)));
		Assert.Equal(Entity.Direction.NORTH, spikes[0].CurrentDirection);
		Assert.Equal(Cell(5, -1), Point(Camera.main.WorldToScreenPoint(spikes[1].transform.position)));
		Assert.Equal(Entity.Direction.WEST, spikes[1].CurrentDirection);
		// The cell the spike was dropped on stays empty.
		Assert.Equal(0, LevelData.LevelObjectsLayer.GetIndex(8, 6));
	}

	[Fact]
	public void LevelInSlotTenIsListedOnTheLastPage()
	{
		string dataPath = GameRun.NewDataPath();
		WriteLevel(dataPath, "0002", "Two");
		// File ids are the slot numbers, so slot 10 is the highest taken.
		WriteLevel(dataPath, "0010", "Ten");
		GameRun game = new GameRun(dataPath);
		game.Do("click Splash", "click Create");

		// Slots 0 to 11 (one past the highest, rounded up to pages of three); Create opens the last page.
		Assert.Equal("Ten", Text(game, "Level10"));
		Assert.Equal("Create new level", Text(game, "Level11"));
		// From the last page (slots 9 to 11), three clicks step back through 6–8 and 3–5 to 0–2,
		// where slot 2 shows.
		game.Do("click arrowLeft", "click arrowLeft", "click arrowLeft");
		Assert.Equal("Two", Text(game, "Level2"));
	}

	[Fact]
	public void NewObjectDroppedOffTheFieldIsDiscardedAndTheNextMoveFreesTheOldCells()
	{
		GameRun game = OpenTemplate();
		game.Do("click objectFolder");
		// The point (60,320) lies off the field, so the new block is discarded rather than placed.
		game.Do("drag " + Point(game.Where("blockObject")) + " 60 320");
		Assert.Null(Placed(Entity.EntityType.BREAKABLE_BLOCK));

		// Moving the ring from (8,12) clears its anchor and its covered cell (9,13), then writes 3
		// and -3 at the new spot.
		game.Do("drag " + Cell(8, 12) + " " + Cell(8, 4));
		Assert.Equal(0, LevelData.LevelObjectsLayer.GetIndex(8, 12));
		Assert.Equal(0, LevelData.LevelObjectsLayer.GetIndex(9, 13));
		Assert.Equal(3, LevelData.LevelObjectsLayer.GetIndex(8, 4));
		Assert.Equal(-3, LevelData.LevelObjectsLayer.GetIndex(9, 5));
	}

	[Fact]
	public void NewRingDroppedOnATakenCellGetsNoLinkMarker()
	{
		// A button, code 12, sits at (4,4).
		GameRun game = OpenLevel(new[] { 4, 4, 12, 0 });
		Vector3 ball = game.Where("ball");
		game.Do("click objectFolder");
		game.Do("drag " + Point(game.Where("ringObject")) + " " + Cell(10, 12));
		// The ball keeps (10,12), so the dropped ring did not take that cell.
		Assert.Equal(4, LevelData.LevelObjectsLayer.GetIndex(10, 12));

		// The button's link mode marks the placed ring alone.
		game.Do("click " + Cell(4, 4), "click link");
		// Link markers are matched within five pixels of an object's screen point.
		Assert.Contains(game.Visible(), v => v.Object.name == "link" && Vector3.Distance(v.Center, game.Where("ring_(8,12)")) < 5);
		Assert.DoesNotContain(game.Visible(), v => v.Object.name == "link" && Vector3.Distance(v.Center, ball) < 5);
	}

	[Fact]
	public void LevelWithWallsOverAnOpenBottomRowOpensPlaysAndKeepsEachWallOnce()
	{
		// Every column of row ROWS-2 gets a wall, which leaves the last row open below them.
		GameRun game = OpenLevel(Enumerable.Range(0, GlobalData.COLUMNS).Select(column => new[] { GlobalData.ROWS - 2, column, 1, 0 }).ToArray());
		Assert.True(game.Shows("ball"));

		game.Do("click testPublish", "wait 1", "click back", "wait 2");
		// The walls must come back exactly COLUMNS in number and with no object counted twice.
		GameObject[] walls = GameManager.Instance.LevelSystem.LevelObjects.Where(o => o != null && o.GetComponent<Entity>().Type == Entity.EntityType.WALL).ToArray();
		Assert.Equal(GlobalData.COLUMNS, walls.Length);
		Assert.Equal(walls.Length, walls.Distinct().Count());
		Assert.DoesNotContain(game.Log, line => line.Contains("Exception"));
	}

	[Fact]
	public void PiecesLinkedToAButtonOnTheFirstCellStartDownOrUpInTestPlay()
	{
		// Floor code 1000 + the button's cell links a piece starting down, 2000 + the cell one starting up.
		GameRun game = OpenLevel(new[] { 0, 0, 12, 0 }, new[] { 4, 8, 7, 1000 }, new[] { 4, 16, 7, 2000 });
		game.Do("click testPublish", "wait 1");

		Assert.False(GameManager.Instance.LevelSystem.LevelGameObjects.GetObject(4, 8).GetComponent<UpDown>().Up);
		Assert.True(GameManager.Instance.LevelSystem.LevelGameObjects.GetObject(4, 16).GetComponent<UpDown>().Up);
		// Both triangles end up in the button's list of linked objects.
		Assert.Equal(2, GameObject.Find("button_(0,0)").GetComponent<Button>().LinkedObjects.Count);
		Assert.DoesNotContain(game.Log, line => line.Contains("Exception"));
	}
}
