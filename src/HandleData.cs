/*
 * Keeps the player's progress and statistics in static fields and persists them to PlayerPrefs as
 * a text block of Key|value rows, under SaveData or, in the lite build, SaveDataLite. Init must
 * run first: it sets the data directory, sizes the per-level medal array from LevelData.TextAssets
 * and then loads the save. SetLevelPlayed, UserName and the toggle methods write the whole block
 * back through SaveGame, while the plain property setters and AddScore only change memory.
 * Building and parsing share static scratch fields, so each such call overwrites the previous
 * one's working values.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public static class HandleData
{
	private static DirectoryInfo dir = null;
	
	//stores the levels unlocked to continue
	private static int levelsUnlocked = 1;
	/// <summary>
	/// One medal value per level asset, 0 meaning not yet played; null until InitArrays, so
	/// LevelsPlayedCount, SetLevelPlayed and GetData need Init first.
	/// </summary>
	private static int[] levelsPlayed = null;
	
	//stores the unpublished/published levels data
	private static List<string> openIDs = new List<string>();
	
	//stores shared stats (anything that applies to ALL users, like what levels have been played)
	private static int sharedLevelsPlayed = 0; //only used for the client side to set the number of played shared levels
	
	//stats that need to be shown in FB
	private static int levelsPlayedCount = 0;
	private static string userName = string.Empty;
	/// <summary>
	/// Sum of the best medal per level plus any AddScore amounts; the public Score adds
	/// totalDownloads on top.
	/// </summary>
	private static int score = 0;
	private static int previousScore = 0;
	private static int deletedDownloads = 0;
	private static int currentDownloads = 0;	//updated on app start
	private static int totalDownloads = 0; 		//updated on app start
	private static bool music = true;
	private static bool sound = true;
	private static int totalTaps = 0;
	private static int levelsPublished = 0;
	
	/// <summary>
	/// Starts at the full-build amount; Init swaps in the lite amount, and a saved SharedCredits
	/// row overrides either.
	/// </summary>
	private static int sharedCredits = GlobalData.SHARED_CREDITS;
	private static bool sharedUnlocked = false;
	private static bool gameUnlocked = false;
	/// <summary>
	/// Null until loaded or granted; holds DateTime.Today's short date string from the last free
	/// credit, so any differing value allows another grant.
	/// </summary>
	private static string lastFreeCredit;
	
	private static WWWForm form;
	
	//values reused while building and parsing the save data
	private static string tempData = string.Empty;
	/// <summary>
	/// Scratch state for GetData, SetData, SetUserName, ConvertData, the string parsers and the
	/// LevelsPlayedCount getter; each use overwrites it, so it carries nothing between calls.
	/// </summary>
	private static string[] tempRows = null;
	private static string[] tempColumns = null;
	private static string[] tempIndex = null;
	private static string tempString = string.Empty;
	private static int rowIter = 0;
	private static int indexIter = 0;
	
	// getters and setters
	#region Member Getters and Setters
	public static int LevelsUnlocked
	{
		get { return levelsUnlocked; }
		set{ levelsUnlocked = value; }
	}
	
	public static int[] LevelsPlayed
	{
		get { return levelsPlayed; }
	}
	
	public static List<string> OpenIDs
	{
		get { return openIDs; }
	}
	
	public static int SharedLevelsPlayed
	{
		get{ return sharedLevelsPlayed; }
		set{ sharedLevelsPlayed = value; }
	}
	
	public static int LevelsPlayedCount
	{
		// Recounts on every read: each entry above 0 counts once, then sharedLevelsPlayed is
		// added, e.g. medals {2,0,1} with 3 shared levels give 5; the stored field is overwritten
		// with that result.
		get { levelsPlayedCount = 0;
		indexIter = 0;
		while(indexIter < levelsPlayed.Length)
		{
			if(levelsPlayed[indexIter] > 0)
				levelsPlayedCount++;
			indexIter++;
		}
			levelsPlayedCount += sharedLevelsPlayed;
			
			return levelsPlayedCount;
		}
		// The assigned value is replaced on the next read; the lasting effect is the
		// CheckAchievements call.
		set{ levelsPlayedCount = value;
			Achievements.CheckAchievements();
		}
	}
	
	public static string UserName
	{
		get { return userName; }
		set { userName = value;
			SaveGame(); }
	} 
	
	public static int Score
	{
		// Adds the stored totalDownloads field, not the TotalDownloads property, e.g. score 40 and
		// totalDownloads 12 give 52.
		get { return (score + totalDownloads); }
	}
	
	public static int PreviousScore
	{
		get { return previousScore; }
		set{ previousScore = value; }
	}
	
	public static int DeletedDownloads
	{
		get { return deletedDownloads; }
		set{ deletedDownloads = value; }
	}
	
	public static int CurrentDownloads
	{
		get { return currentDownloads; }
		set{ currentDownloads = value; }
	}
	
	public static int TotalDownloads
	{
		get { return (currentDownloads + deletedDownloads); } //added this way because the server stores them differently
		// The setter writes totalDownloads, which Score and the save use, while the getter sums
		// currentDownloads and deletedDownloads, so setting it does not change what it returns.
		set{ totalDownloads = value; }
	}
	
	public static int TotalTaps
	{
		get { return totalTaps; }
		set{ totalTaps = value; }
	}
	
	public static int LevelsPublished
	{
		get { return levelsPublished; }
		set{ levelsPublished = value; }
	}
	
	public static int SharedCredits
	{
		get{ return sharedCredits; }
		set {sharedCredits = value; }
	}
	
	public static bool SharedUnlocked
	{
		get{ return sharedUnlocked; }
		set{ sharedUnlocked = value; }
	}
	
	public static bool GameUnlocked
	{
		get{ return gameUnlocked; }
		set{ gameUnlocked = value; }
	}
	#endregion

	#region Default Functions
	/// <summary>
	/// The order matters: the directory and medal array must exist before LoadGame parses into
	/// them, and the lite credit amount is set before loading so a saved value can replace it.
	/// </summary>
	public static void Init()
	{
		InitDirectory();
		InitArrays();
		
		if(GlobalData.isLiteVersion)
		{
			sharedCredits = GlobalData.SHARED_CREDITS_LITE;
		}
		
		LoadGame();
	}
	
	private static void InitDirectory()
	{
		dir = new DirectoryInfo(Application.persistentDataPath);
	}
	
	/// <summary>
	/// Needs Init to have set dir; before that dir is null.
	/// </summary>
	public static void AddDirectory(string subDir)
	{
		dir.CreateSubdirectory(subDir);
	}
	
	private static void InitArrays()
	{
		levelsPlayed = new int[LevelData.TextAssets.Length];
	}
	
	/// <summary>
	/// Grows levelsPlayed to the new level count, keeping the old medals, then moves the unlock
	/// point; the copy loop assumes the new count is not smaller than the old one. oldCount is the
	/// previous number of levels.
	/// </summary>
	public static void UpdateArrays(int oldCount)
	{
		int[] array = new int[LevelData.TextAssets.Length]; //new list!
		for(int i = 0; i < levelsPlayed.Length; i++)
		{
			array[i] = levelsPlayed[i];
		}
		
		levelsPlayed = array;
		
		//now figure out how much levelsUnlocked needs to change!
		//after the 1st world, it adds 3 levels and jumps ahead 1 place
		int oldLevelsPlayed = 0;
		for(int i = 0; i < levelsPlayed.Length; i++)
		{
			if(levelsPlayed[i] > 0)
				oldLevelsPlayed++;
		}
		
		if(LevelsUnlocked > 10) //world 2
		{
			// Example: LevelsUnlocked 14, oldCount 20, 18 of them played: 20 + (3 - 2) = 21, so
			// each unplayed old level costs one of the three new unlocks.
			LevelsUnlocked = oldCount + (3 - (oldCount - oldLevelsPlayed)); //go to the forward world
		}
		else if((oldCount - oldLevelsPlayed) == 0) //first world complete
		{
			LevelsUnlocked++; //go to 11!
		}
		//else the level remains the same
	}
	
	public static void ToggleMusic()
	{
		// Copies the GlobalData flag rather than flipping anything, so the caller must change
		// GlobalData.MusicEnabled first; ToggleSound works the same way with the sound flag.
		music = GlobalData.MusicEnabled;
		SaveGame();
	}
	
	public static void ToggleSound()
	{
		sound = GlobalData.SoundEnabled;
		SaveGame();
	}
	
	/// <summary>
	/// The first medal on a level unlocks the next one and counts the play; later calls only keep a
	/// higher medal. A medal of 0 on an unplayed level still unlocks and counts but leaves the
	/// entry at 0, so a later call treats it as unplayed again. Every call ends by saving.
	/// </summary>
	public static void SetLevelPlayed(int index, int medal)
	{
		if(levelsPlayed[index] == 0)
		{
			levelsUnlocked++;
			if(levelsPlayedCount == -1)
			{
				levelsPlayedCount = 0;
			}
            levelsPlayedCount++;
            
			//world after 1 is world 3
			if(levelsUnlocked == 11)
			{
				// Reaching 11 jumps straight to 13, so 11 is never left as the unlock value here;
				// the clamp below then caps it at the level count.
				levelsUnlocked += 2;
			}
			
			if(levelsUnlocked > LevelData.TextAssets.Length)
			{
				levelsUnlocked = LevelData.TextAssets.Length;
			}
			
				levelsPlayed[index] = medal;
				score += medal;
		}
		else if(medal > levelsPlayed[index])
		{
			// Only the improvement is added: a level first earning 2 and then 3 adds 2 and then 1,
			// and a lower medal later changes nothing.
			score += (medal - levelsPlayed[index]);
			levelsPlayed[index] = medal;
		}
		
		SaveGame();
	}
	
	/// <summary>
	/// Changes memory only; nothing is saved until a later SaveGame.
	/// </summary>
	public static void AddScore(int num)
	{
		score += num;
	}
	
	public static void AddID(string levelID)
	{
		// Duplicates are allowed; RemoveID removes only the first match, and GetLevelID returns
		// the earliest entry or an empty string.
		openIDs.Add (levelID);
	}
	
	public static void RemoveID(string levelID)
	{
		if(openIDs.Contains(levelID))
		{
			openIDs.Remove(levelID);
		}
	}
	
	public static string GetLevelID()
	{
		if(openIDs.Count > 0)
			return openIDs[0];
		
		return string.Empty;
	}
	
	public static void UpdateSharedStats()
	{
		// A new form per call carries only userName as user_id and is handed to
		// Database.Instance.GetSharedStats.
		form = new WWWForm();
		
		form.AddField("user_id", userName);
		
		Database.Instance.GetSharedStats(form);
	}
	
	
	/// <summary>
	/// Builds the save block with one Key|value row per field separated by newlines and lists
	/// joined by commas; bools are written by ToString as True or False, which StringToBool reads
	/// back.
	/// </summary>
	private static string GetData()
	{
		tempData = string.Empty; //reset the upload string!
		tempString = string.Empty; //used to build behind the data before putting it in
		
		tempData += "LevelsUnlocked|" + levelsUnlocked + "\n";
		
		for(rowIter = 0; rowIter < levelsPlayed.Length; rowIter++)
		{
			//pump them all together
			tempString += levelsPlayed[rowIter];
			// Medals {2,0,3} become 2,0,3 with no trailing comma; an empty array leaves the value
			// empty.
			if(rowIter < (levelsPlayed.Length - 1))
				tempString += ","; //leave out the last one!
		}
		
		tempData += "LevelsPlayed|" + tempString + "\n";
		
		tempString = string.Empty; //reset
		
		for(rowIter = 0; rowIter < openIDs.Count; rowIter++)
		{
			//pump them all together
			tempString += openIDs[rowIter];
			if(rowIter < (openIDs.Count - 1))
				tempString += ","; //leave out the last one!
		}
		
		tempData += "OpenIDs|" + tempString + "\n";
		
		//store statistic data
		tempData += "UserName|" + userName + "\n";
		tempData += "Score|" + score + "\n";
		tempData += "Music|" + music + "\n";
		tempData += "Sound|" + sound + "\n";
		// TotalDownloads is written before DeletedDownloads, and SetData relies on that order to
		// derive currentDownloads.
		tempData += "TotalDownloads|" + totalDownloads + "\n";
		tempData += "DeletedDownloads|" + deletedDownloads + "\n";
		tempData += "TotalTaps|" + totalTaps + "\n";
		tempData += "LevelsPublished|" + levelsPublished + "\n";
		tempData += "EditorUnlocked|" + LevelEditor.EditorUnlocked + "\n";
		tempData += "AdsEnabled|" + GlobalData.AdsEnabled + "\n";
		
		tempData += "SharedCredits|" + sharedCredits + "\n";
		tempData += "SharedUnlocked|" + sharedUnlocked + "\n";
		tempData += "SharedLevelsPlayed|" + sharedLevelsPlayed + "\n";
		tempData += "LastFreeCredit|" + lastFreeCredit + "\n";
		tempData += "GameUnlocked|" + gameUnlocked;
		
		return tempData;
	}
	
	/// <summary>
	/// Reads only the UserName row and leaves every other field untouched; LoadGame uses it to
	/// carry the name over from the lite save.
	/// </summary>
	private static void SetUserName(string rawData)
	{
		tempData = rawData;
		
		tempRows = tempData.Split("\n"[0]);
		for(rowIter = 0; rowIter < tempRows.Length; rowIter++)
		{
			tempColumns = tempRows[rowIter].Split("|"[0]);
			switch(tempColumns[0])
			{
			case "UserName":
				userName = tempColumns[1];
				break;
			}
		}
	}
	
	/// <summary>
	/// Parses a saved block back into the fields and returns the loaded user name, empty if none
	/// was stored. Unknown keys are ignored, and a field with no row keeps its current value.
	/// previousScore is set after every row is read, so it includes the loaded downloads.
	/// </summary>
	private static string SetData(string rawData)
	{
		tempData = rawData;
		
		tempRows = tempData.Split("\n"[0]);
		for(rowIter = 0; rowIter < tempRows.Length; rowIter++)
		{
			tempColumns = tempRows[rowIter].Split("|"[0]);
			// A row without a pipe means the block is in positional form, so the whole block goes
			// to ConvertData and parsing stops.
			if(tempColumns.Length <= 1)
			{
				ConvertData();
				Debug.Log ("ConvertData");
				break;
			}
			
			switch(tempColumns[0])
			{
			case "LevelsUnlocked":
				levelsUnlocked = StringToInt(levelsUnlocked, tempColumns[1]);
				break;
			case "LevelsPlayed":
				StringToIntArray(levelsPlayed, tempColumns[1]);
				break;
			case "OpenIDs":
				StringToStringList(openIDs, tempColumns[1]);
				break;
			case "SharedLevelsPlayed":
				sharedLevelsPlayed = StringToInt(sharedLevelsPlayed, tempColumns[1]);
				break;
			case "UserName":
				userName = tempColumns[1];
				break;
			case "Score":
				score = StringToInt(score, tempColumns[1]);
				break;
			case "Music":
				GlobalData.MusicEnabled = music = StringToBool(music, tempColumns[1]);
				break;
			case "Sound":
				GlobalData.SoundEnabled = sound = StringToBool(sound, tempColumns[1]);
				break;
			case "TotalDownloads":
				totalDownloads = StringToInt(totalDownloads, tempColumns[1]);
				break;
			case "DeletedDownloads":
				deletedDownloads = StringToInt(deletedDownloads, tempColumns[1]);
				// Derived from both loaded counts, e.g. totalDownloads 30 and deletedDownloads 5
				// give 25.
				currentDownloads = totalDownloads - deletedDownloads;
				break;
			case "TotalTaps":
				totalTaps = StringToInt(totalTaps, tempColumns[1]);
				break;
			case "LevelsPublished":
				levelsPublished = StringToInt(levelsPublished, tempColumns[1]);
				break;
			case "EditorUnlocked":
				LevelEditor.EditorUnlocked = StringToBool(LevelEditor.EditorUnlocked, tempColumns[1]);
				break;
			case "AdsEnabled":
				GlobalData.AdsEnabled = StringToBool(GlobalData.AdsEnabled, tempColumns[1]);
				break;
			case "SharedCredits":
				sharedCredits = StringToInt(sharedCredits, tempColumns[1]);
				break;
			case "SharedUnlocked":
				sharedUnlocked = StringToBool(sharedUnlocked, tempColumns[1]);
				break;
			case "LastFreeCredit":
				lastFreeCredit = tempColumns[1];
				break;
			case "GameUnlocked":
				gameUnlocked = StringToBool(gameUnlocked, tempColumns[1]);
				break;
			}
		}
		
		//initial social setup
		previousScore = Score;
		
		return userName;
	}
	
	public static void UpdateSharedCredits()
	{
		// Grants one credit at most once per calendar day, and only when the player has none left;
		// a null lastFreeCredit always differs from today's string. The change is not saved here.
		if(System.DateTime.Today.ToShortDateString() != lastFreeCredit
		&& sharedCredits == 0)
		{
			sharedCredits = 1;
			lastFreeCredit = System.DateTime.Today.ToShortDateString();
		}
	}
	
	/// <summary>
	/// Reads rows by position instead of by key: 0 unlocked levels, 1 medals, 2 user name, 3 score,
	/// 4 music, 5 sound, 6 total downloads, 7 taps, 8 published levels. Missing rows keep current
	/// values, and the result is then saved back in keyed form.
	/// </summary>
	private static void ConvertData()
	{
		if(tempRows.Length > 0)
		{
			levelsUnlocked = StringToInt(levelsUnlocked, tempRows[0]);
		}
		if(tempRows.Length > 1)
		{
			StringToIntArray(levelsPlayed, tempRows[1]);
		}
		if(tempRows.Length > 2)
		{
			userName = tempRows[2];
		}
		if(tempRows.Length > 3)
		{
			score = StringToInt(score, tempRows[3]);
		}
		if(tempRows.Length > 4)
		{
			GlobalData.MusicEnabled = music = StringToBool(music, tempRows[4]);
			
		}
		if(tempRows.Length > 5)
		{
			GlobalData.SoundEnabled = sound = StringToBool(sound, tempRows[5]);
			
		}
		if(tempRows.Length > 6)
		{
			totalDownloads = StringToInt(totalDownloads, tempRows[6]);
		}
		if(tempRows.Length > 7)
		{
			totalTaps = StringToInt(totalTaps, tempRows[7]);
		}
		if(tempRows.Length > 8)
		{
			levelsPublished = StringToInt(levelsPublished, tempRows[8]);
		}
		
		previousScore = Score;
		SaveGame();
	}
	
	#endregion
	
	#region String To Data
	public static int StringToInt(int original, string data)
	{
		if(data != string.Empty)
		{
			// Parsed as a float and truncated, so 3.7 gives 3; an empty string keeps the original,
			// and text that is not a number makes float.Parse throw.
			return (int)float.Parse(data);
		}
		return original;
	}
	
	public static bool StringToBool(bool original, string data)
	{
		if(data != string.Empty)
		{
			// The comparison ignores case, so True and true both give true; any other non-empty
			// text gives false.
			if(data.ToUpper() == "TRUE")
			{
				return true;
			}
			return false;
		}
		return original;
	}
	
	public static void StringToStringList(List<string> original, string data)
	{
		if(data != string.Empty)
		{
			// Appends each comma-separated value without clearing the list, so parsing into a list
			// that already has entries adds to them.
			tempIndex = data.Split(","[0]);
			for(indexIter = 0; indexIter < tempIndex.Length; indexIter++)
			{
				original.Add(tempIndex[indexIter]);
			}
		}
	}
	
	public static void StringToIntArray(int[] original, string data)
	{
		if(data != string.Empty)
		{
			tempIndex = data.Split(","[0]);
			for(indexIter = 0; indexIter < tempIndex.Length; indexIter++)
			{
				// Values past the array's length are dropped, and missing values leave entries
				// unchanged: 1,0,3 into a two-slot array gives {1,0}.
				if(original.Length > indexIter)
					original[indexIter] = (int)float.Parse(tempIndex[indexIter]);
			}
		}
	}
	
	public static float StringToFloat(float original, string data)
	{
		if(data != string.Empty)
		{
			return float.Parse(data);
		}
		return original;
	}
	#endregion
	
	#region Game Saving/Loading   
	/// <summary>
	/// Thin PlayerPrefs wrappers; Synchronize forces pending writes to storage with
	/// PlayerPrefs.Save.
	/// </summary>
	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}
	
	public static string GetString(string key)
	{
		return PlayerPrefs.GetString(key);
	}
	
	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}
	
	public static void Synchronize()
	{
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// The lite build reads only its own key. The full build loads SaveData and, if that gave no
	/// user name or no SaveData exists, takes just the name from the lite save.
	/// </summary>
	public static void LoadGame()
	{
		if(GlobalData.isLiteVersion)
		{
			if (HasKey("SaveDataLite"))
			{
				SetData(GetString("SaveDataLite"));
			}
		}
		else
		{
			if(HasKey("SaveData"))
			{
				string name = SetData(GetString("SaveData"));
				if(name == string.Empty)
				{
					if(HasKey("SaveDataLite"))
					{
						SetUserName(GetString("SaveDataLite"));
					}
				}
			}
			else if(HasKey("SaveDataLite"))
			{
				SetUserName(GetString("SaveDataLite"));
			}
	     }
		
		// Runs after every load path and overrides any saved SharedUnlocked value.
		sharedUnlocked = true; //unlock shared levels
	}
	
	/// <summary>
	/// Each save rewrites the whole block under the build's key and flushes it at once.
	/// </summary>
	public static void SaveGame()
	{
		if(GlobalData.isLiteVersion)
		{
			SetString("SaveDataLite", GetData());
		}
		else
		{
			SetString("SaveData", GetData());
		}
		
		Synchronize();
	}
	#endregion
}
