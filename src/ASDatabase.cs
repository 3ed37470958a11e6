using UnityEngine;

/// <summary>
/// Sends every server request through AsWWW and handles the reply in callbacks. The www, tempWWW,
/// levels and loadLevel fields are shared by all calls, so each one holds whatever the most recent
/// call stored.
/// </summary>
public class ASDatabase : MonoBehaviour {

	#region Database

	// WWW
	private AsWWW www;
	/// <summary>
	/// DownloadLevel prepares this load request but only starts it after the download succeeds.
	/// PreloadLevels also assigns this field, so a preload in between replaces the request that
	/// DownloadSuccess starts.
	/// </summary>
	private AsWWW tempWWW;
	// Level IDs
	private int levelIter;
	/// <summary>
	/// The reply lines from the last PreloadLevels call. CheckLoaded compares the finished count
	/// against this array.
	/// </summary>
	private string[] levelIDs;
	private int levelsLoaded;
	/// <summary>
	/// Read only when the download reply arrives, so it always reflects the most recent
	/// DownloadLevel call.
	/// </summary>
	private bool loadLevel;
	/// <summary>
	/// The array that preload callbacks write into. The Load*Levels methods set it before they send
	/// their request.
	/// </summary>
	private ServerLevel[] levels;

	#endregion

	#region URLs

	// All URLs to database
	private string baseURL = "http://levels.example/php/";
	private string totalDownloadsURL = "shared_stats.php";
	private string ratedLevelURL = "rated_level.php";
	private string saveLevelURL = "save_level.php";
	private string deleteLevelURL = "delete_level.php";
	private string downloadURL = "download_level.php";
	private string rateURL = "rate_level.php";
	private string loadLevelURL = "load_level.php";
	private string preloadLevelURL = "request_level.php";
	private string loadLevelInfoURL = "load_level_info.php";
	private string downloadNewestURL = "load_newest_levels.php";
	private string downloadPopularURL = "load_popular_levels.php";
	private string downloadBestRatedURL = "load_best_rated_levels.php";
	private string downloadCodeURL = "load_code_levels.php";
	private string downloadUserIDURL = "load_user_id_levels.php";

	#endregion

	#region Data

	// ID of the user
	private string userID = string.Empty;
	public string UserID {
		get { return userID; }
		set { userID = value; }
	}

	// Saves the string version of the data of a level
	private string levelData = string.Empty;
	// Stores the downloaded shared total downloads
	private int totalDownloads;

	#endregion

	#region Singleton

	// Single instance of the database
	private static ASDatabase instance = null;
	// Returns the single instance of the database
	public static ASDatabase Instance {
		get { return instance; }
	}

	#endregion

	#region Init

	// Called when this script is loaded
	private void Awake() {
		// The last instance to run Awake becomes Instance. Before any Awake, Instance is null.
		instance = this;
	}

	// Sets the user id to the username
	public void SetUsername() {
		// An empty user name leaves the current userID unchanged.
		if (HandleData.UserName != string.Empty) {
			userID = HandleData.UserName;
		}
	}

	#endregion
	#region Server_operations
	// Publish a level to the server
	public void PublishLevel(string levelName) {
		// Store the data of the level
		levelData = LevelData.ConvertLevelToTextAsset(LevelData.FloorObjectsLayer, LevelData.LevelObjectsLayer, LevelData.LevelObjectsRotation);
		
		// Add the data to the form
		www = new AsWWW(baseURL + saveLevelURL);
		www.AddField("user_id", userID);
		www.AddField("level_data", levelData);
		www.AddField("level_name", levelName);
		// The level id comes from HandleData, so the same id is later removed from OpenIDs on
		// success.
		www.AddField("level_id", HandleData.GetLevelID());

		// Save the new level
		StartCoroutine(www.loadData(PublishSuccess, PublishFailed));
	}

	// Success method of publishing a level
	private void PublishSuccess(string data) {
		// The reply text becomes the Code shown in the publish popup.
		MenuManager.Instance.CurrentPopup = (MenuManager.Instance).gameObject.GetComponent<PublishPopup>();
		((PublishPopup)(MenuManager.Instance.CurrentPopup)).Code = data;
		MenuManager.Instance.CurrentPopup.Enable();
		
		// The local id is removed and the game saved only when open ids exist.
		if (HandleData.OpenIDs.Count > 0) {
			HandleData.RemoveID(HandleData.GetLevelID());
			HandleData.SaveGame();
		}
	}

	// Failed method of publishing a level
	private void PublishFailed(string error) {
		MenuManager.Instance.CurrentPopup = (MenuManager.Instance).gameObject.GetComponent<ErrorPopup>();
		((ErrorPopup)(MenuManager.Instance.CurrentPopup)).SetError(ErrorPopup.Error.PUBLISH_FAILED);
		MenuManager.Instance.CurrentPopup.Enable();
	}

	// Delete a level from the server
	public void DeleteLevel(string levelID) {
		// Add data to the form
		www = new AsWWW(baseURL + deleteLevelURL);
		www.AddField("user_id", userID);
		www.AddField("level_id", levelID);

		// Delete the level
		StartCoroutine(www.loadData(DeleteSuccess, DeleteFailed));
	}

	// Success method of deleting a level
	private void DeleteSuccess(string data) {
		// Show the success popup
		MenuManager.Instance.CurrentPopup = (MenuManager.Instance).gameObject.GetComponent<MessagePopup>();
		// The success popup is enabled before the reply is parsed as a number.
		MenuManager.Instance.CurrentPopup.Enable();
		(MenuManager.Instance).gameObject.GetComponent<MessagePopup>().InitRemoveSuccessful();
		
		// Check if downloads were removed after deletion
		if (Mathf.RoundToInt(float.Parse(data)) != -1) {
			// The reply is parsed as a float and rounded. For example, "3.0" adds 3 to
			// DeletedDownloads, and -1 adds nothing. UnPublishLevel below still receives the
			// rounded value, -1 included.
			HandleData.DeletedDownloads += Mathf.RoundToInt(float.Parse(data));
		}

		// Remove the level from the local levels list
		MenuManager.Instance.GetComponent<UserLevelsMenu>().UnPublishLevel(Mathf.RoundToInt(float.Parse(data)));
	}

	// Failed method of deleting level
	private void DeleteFailed(string error) {
		MenuManager.Instance.CurrentPopup = (MenuManager.Instance).gameObject.GetComponent<ErrorPopup>();
		((ErrorPopup)(MenuManager.Instance.CurrentPopup)).SetError(ErrorPopup.Error.DELETE_FAILED);
		MenuManager.Instance.CurrentPopup.Enable();
	}

	// Downloads a shared level and possibly loads it
	public void DownloadLevel(string levelID, bool _loadLevel) {
		// Save if the level should be loaded after download
		loadLevel = _loadLevel;
		
		// Add data to the download form
		www = new AsWWW(baseURL + downloadURL);
		// The rating and tag fields are sent as the string "-1", and the load request below sends
		// the same values.
		www.AddField("user_id", userID);
		www.AddField("level_id", levelID);
		www.AddField("rating", "-1");
		www.AddField("tag1", "-1");
		www.AddField("tag2", "-1");
		
		// Add data to the temporary load form
		tempWWW = new AsWWW(baseURL + loadLevelURL);
		// The load form is built now with the same ids, so DownloadSuccess only has to start it.
		tempWWW.AddField("user_id", userID);
		tempWWW.AddField("level_id", levelID);
		tempWWW.AddField("rating", "-1");
		tempWWW.AddField("tag1", "-1");
		tempWWW.AddField("tag2", "-1");
		
		// Download the level
		StartCoroutine(www.loadData(DownloadSuccess, DownloadFailed));
	}
	
	// Loads a downloaded shared level for play
	public void LoadLevel(string levelID) {
		// Add data
		www = new AsWWW(baseURL + loadLevelURL);
		www.AddField("user_id", userID);
		www.AddField("level_id", levelID);
		www.AddField("rating", "-1");
		www.AddField("tag1", "-1");
		www.AddField("tag2", "-1");

		// Load the level
		StartCoroutine(www.loadData(LoadLevelSuccess, LoadLevelFailed));
	}

	// Success method of level download
	private void DownloadSuccess(string data) {
		// The download reply text is not used here. It only decides whether the prepared load
		// request runs.
		if (loadLevel) {
			// Start temporary load form
			StartCoroutine( tempWWW.loadData(LoadLevelSuccess, LoadLevelFailed));
		} 
	}
	
	// Failed method of level download
	private void DownloadFailed(string error) {
		Debug.LogError(error);
	}
	
	// Success method of loading a downloaded level
	private void LoadLevelSuccess(string data) {
		// Convert the data and load it
		LevelData.ConvertStringToLevel(data);
		// These are cleared after the level data is converted and before the transition to the
		// in-game menu.
		LevelData.CurrentServerLevel = null;
		LevelData.CurrentLevel = -1;
		MenuManager.Instance.StartTransition((MenuManager.Instance).gameObject.GetComponent<InGameMenu>());
	}
	
	// Failed method of loading a downloaded level
	private void LoadLevelFailed(string error) {
		Debug.LogError(error);
	}

	#region LevelCollections

	// Loads the newest levels
	public void LoadNewestLevels(ServerLevel[] newLevels, int startIndex) {
		// The array is stored before the request, because LoadLevelsSuccess reads this field
		// rather than a parameter. This is the same for each Load*Levels method.
		levels = newLevels;
		
		//Add data
		www = new AsWWW(baseURL + downloadNewestURL);
		// The start index is sent as text in the "index" field.
		www.AddField("index", startIndex.ToString());

		// Download the newest levels
		StartCoroutine(www.loadData(LoadLevelsSuccess, LoadLevelsFailed));
	}

	// Loads the popular levels
	public void LoadPopularLevels(ServerLevel[] popularLevels, int startIndex) {
		levels = popularLevels;
		
		//Add data
		www = new AsWWW(baseURL + downloadPopularURL);
		www.AddField("index", startIndex.ToString());

		// Download the popular levels
		StartCoroutine(www.loadData(LoadLevelsSuccess, LoadLevelsFailed));
	}

	// Loads the best rated levels
	public void LoadBestRatedLevels(ServerLevel[] bestRatedLevels, int startIndex) {
		levels = bestRatedLevels;
		
		// Add data
		www = new AsWWW(baseURL + downloadBestRatedURL);
		www.AddField("index", startIndex.ToString());

		// Download the best rated levels
		StartCoroutine(www.loadData(LoadLevelsSuccess, LoadLevelsFailed));
	}

	// Loads levels by user id
	public void LoadUserIDLevels(ServerLevel[] userIDLevels, string _userID, int startIndex) {
		levels = userIDLevels;
		
		// Add data
		www = new AsWWW(baseURL + downloadUserIDURL);
		// The _userID parameter is sent, not the userID field.
		www.AddField("user_id", _userID);
		www.AddField("index", startIndex.ToString());

		// Download the levels from the user
		StartCoroutine(www.loadData(LoadLevelsSuccess, LoadLevelsFailed));
	}

	// Loads levels by code
	public void LoadCodeLevels(ServerLevel[] codeLevels, string levelCode, int startIndex) {
		levels = codeLevels;
		
		// Add data
		www = new AsWWW(baseURL + downloadCodeURL);
		// The code is sent under the "level_id" field.
		www.AddField("level_id", levelCode);
		www.AddField("index", startIndex.ToString());

		// Download the levels with this code
		StartCoroutine(www.loadData(LoadLevelsSuccess, LoadLevelsFailed));
	}

	// Success method of loading server levels
	private void LoadLevelsSuccess(string data) {
		// Proceed to preloading the levels from the data
		PreloadLevels(data, levels);
	}

	// Failed method of loading server levels
	private void LoadLevelsFailed(string error) {
		MenuManager.Instance.CurrentPopup = (MenuManager.Instance).gameObject.GetComponent<ErrorPopup>();
		((ErrorPopup)(MenuManager.Instance.CurrentPopup)).SetError(ErrorPopup.Error.NO_INTERNET);
		MenuManager.Instance.CurrentPopup.Enable();
	}

	// Preloades the levels given a list of their IDs
	public void PreloadLevels(string data, ServerLevel[] levels) {
		// Split the IDs from the string
		levelIDs = data.Split("\n"[0]);

		// No levels have been loaded yet
		levelsLoaded = 0;

		// Destroy the screenshots of the currently loaded levels
		for (levelIter = 0; levelIter < 10; levelIter++) {
			// The array must hold at least 10 entries, since indices 0 to 9 are read here.
			if (levels[levelIter] != null) {
				Destroy(levels[levelIter].Thumb);
			}
		}

		// Handle the possibility that no levels were returned
		levelIter = levelIDs[levelIDs.Length-1] == string.Empty ? levelIDs.Length-1 : levelIDs.Length;
		// For example, "ABCD\nEFGH\n" splits into {"ABCD","EFGH",""}. The last entry is empty, so
		// the loop starts at 2 and clears slots 2 to 9. An empty reply splits into {""} and clears
		// all ten.
		for (; levelIter < 10; levelIter++) {
			levels[levelIter] = null;
		}
		
		// Check if only one empty item was returned
		if (levelIDs.Length == 1) {
			// Update the level list
			((SharedLevelsMenu)(MenuManager.Instance.CurrentMenu)).UpdateLevels(levels);

			// Display the not found message
			MenuManager.Instance.CurrentPopup = (MenuManager.Instance).gameObject.GetComponent<ErrorPopup>();
			((ErrorPopup)(MenuManager.Instance.CurrentPopup)).SetError(ErrorPopup.Error.NOT_FOUND);
			MenuManager.Instance.CurrentPopup.Enable();
		} else {
			// Request all the levels
			for (levelIter = 0; levelIter < levels.Length; levelIter++) {
				// The last split entry is never requested, and only ids exactly 4 characters long
				// are. levelIter is passed by value, so each callback gets its own slot index.
				if (levelIter < levelIDs.Length-1 && levelIDs[levelIter].Length == 4) {	
					// Add data
					tempWWW = new AsWWW(baseURL + preloadLevelURL);
					tempWWW.AddField("level_id", levelIDs[levelIter]);

					// Load the actual level
					StartCoroutine(tempWWW.loadData(PreloadLevelSuccess, PreloadLevelFailed, levelIter));
				} 
			}
		}
	}

	// Success method of preloading a server level
	private void PreloadLevelSuccess(string data, int index) {
		// This writes into the levels field, not into the array that was given to PreloadLevels.
		levels[index] = new ServerLevel(data);
		// Successes and failures both count toward the total that CheckLoaded waits for.
		levelsLoaded += 1;
		CheckLoaded();
	}

	// Failed method of preloading a server level
	private void PreloadLevelFailed(string error) {
		Debug.LogError(error);
		// A failure is counted as well, so one failed request does not stop completion. Its slot
		// keeps its earlier value.
		levelsLoaded += 1;
		CheckLoaded();
	}
	
	// Checks if all levels have loaded and send back the levels array if done
	private void CheckLoaded() {
		// The target is every split entry except the last. For example, 3 entries need 2 finished
		// requests. The list is only pushed while SharedLevelsMenu is the current menu.
		if (levelsLoaded == levelIDs.Length - 1 && MenuManager.Instance.CurrentMenuName == "SharedLevelsMenu") {
			((SharedLevelsMenu)(MenuManager.Instance.CurrentMenu)).UpdateLevels(levels);
		}
	}

	#endregion

	// Rate a shared level
	public void RateLevel(int rating, int tag1, int tag2, string levelID) {
		// Add data
		www = new AsWWW(baseURL + rateURL);
		// Rating and tags are sent as decimal strings.
		www.AddField("rating", rating.ToString());
		www.AddField("tag1", tag1.ToString());
		www.AddField("tag2", tag2.ToString());
		www.AddField("user_id", userID);
		www.AddField("level_id", levelID);

		// Rate the level
		StartCoroutine(www.loadData(RateSuccess, RateFailed));
	}

	// Success method of rating a level
	private void RateSuccess(string data) {
		// Nothing needs to be done
	}
	
	// Failed method of rating a level
	private void RateFailed(string error) {
		Debug.Log(error);
	}

	#region Stats

	// Gets the shared stats from the server
	public void GetSharedStats(string user_id) {
		// Add data
		www = new AsWWW(baseURL + totalDownloadsURL);
		// The user_id parameter is sent, not the userID field.
		www.AddField("user_id", user_id);

		// Get the shared stats
		StartCoroutine(www.loadData(SharedStatsSuccess, SharedStatsFailed));
	}
	
	// Success method of getting shared stats
	private void SharedStatsSuccess(string data) {
		Debug.Log (data);

		// Split and get the data
		string[] parts = data.Split ("\n" [0]);
		// The reply needs at least two lines: the download count, then the shared count. The count
		// is parsed as a float and the cast truncates it, so "12.7" with 2 deleted downloads gives
		// 14.
		totalDownloads = (int)(float.Parse(parts [0])) + HandleData.DeletedDownloads;
		
		// Check if shared levels have been downloaded
		if (totalDownloads - HandleData.TotalDownloads > 0) {
			// Show a message describing the shared downloads
			MenuManager.Instance.CurrentPopup = (MenuManager.Instance).GetComponent<MessagePopup>();
			MenuManager.Instance.CurrentPopup.Enable();
			(MenuManager.Instance).GetComponent<MessagePopup>().InitScoreMessage(totalDownloads);
		}

		// Update the amount of shared levels
		(MenuManager.Instance).GetComponent<MainMenu>().UpdateNumShared(parts [1]);
	}

	// Failed method of getting shared stats
	private void SharedStatsFailed(string error) {
		Debug.LogError(error);
	}

	#endregion

	// Gets if the current user has already rated this level
	public void GetRatedLevel(string levelID, string userID) {
		// Add data
		www = new AsWWW(baseURL + ratedLevelURL);
		www.AddField("level_id", levelID);
		www.AddField("user_id", userID);

		// Check if the user has an already rating for this level
		StartCoroutine(www.loadData(RatedLevelSuccess, RatedLevelFailed));
	}

	// Success method of rated check
	private void RatedLevelSuccess(string data) {
		// CurrentServerLevel must be set when the reply arrives, because LoadLevelSuccess sets it
		// to null.
		LevelData.CurrentServerLevel.LevelRated = HandleData.StringToBool(LevelData.CurrentServerLevel.LevelRated, data);
	}

	// Failed method of rated check
	private void RatedLevelFailed(string error) {
		Debug.LogError(error);
	}

	// Gets the stats of a currently selecter level
	public void GetLevelStats(UserLevelData data, string levelID, int numTags) {
		// Add data
		www = new AsWWW(baseURL + loadLevelInfoURL);
		// The UserLevelData is passed through to the callback rather than stored in a field, so
		// each request updates its own object.
		www.AddField("level_id", levelID);
		www.AddField("num_tags", numTags.ToString());

		// Get the stats of the level
		StartCoroutine(www.loadData(LevelStatsSuccess, LevelStatsFailed,data));
	}

	// Success method of getting the level stats
	private void LevelStatsSuccess(string data, UserLevelData uData) {
		uData.UpdateData(data);
	}

	// Failed method of getting the level stats
	private void LevelStatsFailed(string error) {
		Debug.LogError(error);
	}

	#endregion
}
