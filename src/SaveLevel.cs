using System.IO;

/// <summary>
/// Writes the player's saved levels in the files LoadLevel reads.
/// </summary>
public static class SaveLevel
{
	public static void SaveLevelToFolder(int index)
	{
		File.WriteAllText(LoadLevel.LevelPath(index), LevelData.ConvertLevelToTextAsset(LevelData.FloorObjectsLayer, LevelData.LevelObjectsLayer, LevelData.LevelObjectsRotation));
	}
	
	/// <summary>
	/// Keeps the published code already stored for the slot.
	/// </summary>
	public static void SaveLevelInfoToFolder(int index, string name)
	{
		SavePublishedLevelInfoToFolder(index, name, LoadLevel.GetLevelID(index));
	}
	
	public static void SavePublishedLevelInfoToFolder(int index, string name, string code)
	{
		File.WriteAllText(LoadLevel.InfoPath(index), name + "\n" + code);
	}
}
