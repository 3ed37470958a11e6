using System.Collections.Generic;

/// <summary>
/// Editor state shared with LevelSystem and HandleData, and the placement rules over LevelData's
/// layers. Cells are (row, column); the level layer holds 0 for an empty cell and 1 for a wall.
/// </summary>
public static class LevelEditor
{
	// Set only by the editor purchase (LevelEditorMenu.UnlockEditor) and by the saved game.
	private static bool editorUnlocked = false;
	private static bool containsSplitter = false;
	/// <summary>
	/// Teleport codes (9, 10, 11) present in the level, each at most once.
	/// </summary>
	private static List<int> teleportsActive = new List<int>();
	
	public static bool EditorUnlocked
	{
		get { return editorUnlocked; }
		set { editorUnlocked = value; }
	}
	
	public static bool ContainsSplitter
	{
		get { return containsSplitter; }
		set { containsSplitter = value; }
	}
	
	public static List<int> TeleportsActive
	{
		get { return teleportsActive; }
	}
	
	public static bool WithinGrid(int y, int x)
	{
		return y >= 0 && y < GlobalData.ROWS && x >= 0 && x < GlobalData.COLUMNS;
	}
	
	/// <summary>
	/// Top-left of a spike's 2x2 block. It may start one cell before the grid, since cells
	/// outside the grid count as the border wall, e.g. (-1, 4) is a north spike stored at (0, 4).
	/// </summary>
	public static bool WithinSpikeGrid(int y, int x)
	{
		return y >= -1 && y < GlobalData.ROWS && x >= -1 && x < GlobalData.COLUMNS;
	}
	
	public static bool IsWall(int y, int x)
	{
		return LevelData.LevelObjectsLayer.GetIndex(y, x) == 1;
	}
	
	/// <summary>
	/// Empty means 0 in the level layer; walls, objects, spikes and the negative area of a 2x2
	/// object all take the cell.
	/// </summary>
	public static bool IndexEmpty(int y, int x)
	{
		return LevelData.LevelObjectsLayer.GetIndex(y, x) == 0;
	}
	
	/// <summary>
	/// A wall, or the top border, right above the cell: a north spike is stored here. Same test as
	/// LevelSystem.RotateAndSnapToWall.
	/// </summary>
	public static bool TopWall(int y, int x)
	{
		return y <= 0 || IsWall(y - 1, x);
	}
	
	/// <summary>
	/// A wall, or the left border, right left of the cell: a west spike is stored here.
	/// </summary>
	public static bool LeftWall(int y, int x)
	{
		return x <= 0 || IsWall(y, x - 1);
	}
}
