using UnityEngine;
using System.IO;

/// <summary>
/// Reads the player's saved levels. Slot i is Levels/GetID(i).txt, the level text as
/// LevelData.ConvertLevelToTextAsset writes it, and LevelInfo/GetID(i).txt, the name on the first
/// line and the published code on the second, both under Application.persistentDataPath.
/// </summary>
public static class LoadLevel
{
	/// <summary>
	/// Zero-padded to four digits so the file names sort in slot order, e.g. "7" gives "0007".
	/// </summary>
	public static string GetID(string index)
	{
		return index.PadLeft(4, '0');
	}
	
	/// <summary>
	/// The published code, or empty when the slot was never published or has no info file.
	/// </summary>
	public static string GetLevelID(int index)
	{
		if (File.Exists(InfoPath(index)))
		{
			return LevelData.ConvertStringToLevelID(File.ReadAllText(InfoPath(index)));
		}
		return string.Empty;
	}
	
	public static string GetLevelName(int index)
	{
		if (File.Exists(InfoPath(index)))
		{
			return LevelData.ConvertStringToLevelName(File.ReadAllText(InfoPath(index)));
		}
		return string.Empty;
	}
	
	public static string GetLevelData(int index)
	{
		return File.ReadAllText(LevelPath(index));
	}
	
	/// <summary>
	/// Fills LevelData's layers from the slot's file; false leaves them untouched.
	/// </summary>
	public static bool LoadLevelFromFolder(int index)
	{
		if (File.Exists(LevelPath(index)))
		{
			LevelData.ConvertStringToLevel(GetLevelData(index));
			return true;
		}
		return false;
	}
	
	public static string LevelPath(int index)
	{
		return Application.persistentDataPath + "/Levels/" + GetID(index.ToString()) + ".txt";
	}
	
	public static string InfoPath(int index)
	{
		return Application.persistentDataPath + "/LevelInfo/" + GetID(index.ToString()) + ".txt";
	}
}
