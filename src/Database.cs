using System.Collections;
using UnityEngine;

/// <summary>
/// Each request's WWW is passed into its own coroutine, which yields until it finishes and then
/// branches on its error. The www field only holds the latest request.
/// </summary>
public class Database : MonoBehaviour {

	#region Database

	// Forms and WWW for database communication
	private WWW www;
	/// <summary>
	/// Every request method replaces this form, so a reply handler can only rely on it before its
	/// first yield.
	/// </summary>
	private WWWForm form;
	private WWWForm statsForm;
	// Level IDs
	private int levelIter;
	private string[] levelIDs;
	private int levelsLoaded;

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
	private static Database instance = null;
	// Returns the single instance of the database
	public static Database Instance {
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
		form = new WWWForm();
		form.AddField("user_id", userID);
		form.AddField("level_data", levelData);
		form.AddField("level_name", levelName);
		form.AddField("level_id", HandleData.GetLevelID());

		// Save the new level
		www = new WWW(baseURL + saveLevelURL, form);
		// StartCoroutine runs the handler, which yields until this WWW is done.
		StartCoroutine(PublishSuccess(www));
	}

	// Success method of publishing a level
	private IEnumerator PublishSuccess(WWW _www) {
		yield return _www;

		if (_www.error == null) {
			MenuManager.Instance.CurrentPopup = (MenuManager.Instance).gameObject.GetComponent<PublishPopup>();
			((PublishPopup)(MenuManager.Instance.CurrentPopup)).Code = _www.text;
			MenuManager.Instance.CurrentPopup.Enable();

			// The local id is removed and the game saved only when open ids exist.
			if (HandleData.OpenIDs.Count > 0) {
				HandleData.RemoveID(HandleData.GetLevelID());
				HandleData.SaveGame();
			}
		} else {
			Debug.LogError(_www.error);

			MenuManager.Instance.CurrentPopup = (MenuManager.Instance).gameObject.GetComponent<ErrorPopup>();
			((ErrorPopup)(MenuManager.Instance.CurrentPopup)).SetError(ErrorPopup.Error.PUBLISH_FAILED);
			MenuManager.Instance.CurrentPopup.Enable();
		}
	}

	// Delete a level from the server
	public void DeleteLevel(string levelID) {
		// Add data to the form
		form = new WWWForm();
		form.AddField("user_id", userID);
		form.AddField("level_id", levelID);

		// Delete the level
		www = new WWW(baseURL + deleteLevelURL, form);
		StartCoroutine(DeleteSuccess(www));
	}

	// Success method of deleting a level
	private IEnumerator DeleteSuccess(WWW _www) {
		yield return _www;

		if (_www.error == null) {
			// Show the success popup
			MenuManager.Instance.CurrentPopup = (MenuManager.Instance).gameObject.GetComponent<MessagePopup>();
			// The success popup is enabled before the reply is parsed as a number.
			MenuManager.Instance.CurrentPopup.Enable();
			(MenuManager.Instance).gameObject.GetComponent<MessagePopup>().InitRemoveSuccessful();

			// Check if downloads were removed after deletion
			if (Mathf.RoundToInt(float.Parse(_www.text)) != -1) {
				// The reply is parsed as a float and rounded. For example, "3.0" adds 3, and -1
				// adds nothing. UnPublishLevel below still receives the rounded value.
				HandleData.DeletedDownloads += Mathf.RoundToInt(float.Parse(_www.text));
			}


			// Remove the level from the local levels list
			MenuManager.Instance.GetComponent<UserLevelsMenu>().UnPublishLevel(Mathf.RoundToInt(float.Parse(_www.text)));

		} else {
			Debug.LogError(_www.error);

			MenuManager.Instance.CurrentPopup = (MenuManager.Instance).gameObject.GetComponent<ErrorPopup>();
			((ErrorPopup)(MenuManager.Instance.CurrentPopup)).SetError(ErrorPopup.Error.DELETE_FAILED);
			MenuManager.Instance.CurrentPopup.Enable();
		}
	}

	// Downloads a shared level and possibly loads it
	public void DownloadLevel(string levelID, bool loadLevel) {
		// Add data to the form
		form = new WWWForm();
		form.AddField("user_id", userID);
		form.AddField("level_id", levelID);
		// These use the int overload of AddField.
		form.AddField("rating", -1);
		form.AddField("tag1", -1);
		form.AddField("tag2", -1);

		// Download the level
		www = new WWW(baseURL + downloadURL, form);
		// loadLevel is passed by value, so each download keeps its own flag.
		StartCoroutine(DownloadSuccess(www, loadLevel));
	}

	// Loads a downloaded shared level for play
	public void LoadLevel(string levelID) {
		// Add data
		form = new WWWForm();
		form.AddField("user_id", userID);
		form.AddField("level_id", levelID);
		form.AddField("rating", -1);
		form.AddField("tag1", -1);
		form.AddField("tag2", -1);

		// Load the level
		www = new WWW(baseURL + loadLevelURL, form);
		StartCoroutine(LoadLevelSuccess(www));
	}

	// Success method of level download
	private IEnumerator DownloadSuccess(WWW _www, bool loadLevel) {
		// The download's form, kept before a later request replaces the shared one
		WWWForm downloadForm = form;
		// StartCoroutine runs this body up to this first yield while still inside DownloadLevel.
		// So the form copied above is the download's own form.
		yield return _www;

		// On success, the same form fields are posted to the load script.
		if (_www.error == null) {
			if (loadLevel) {
				// Load the downloaded level
				_www = new WWW(baseURL + loadLevelURL, downloadForm);
				StartCoroutine(LoadLevelSuccess(_www));
			} 
		} else {
			Debug.LogError(_www.error);
		}
	}

	// Success method of loading a downloaded level
	private IEnumerator LoadLevelSuccess(WWW _www) {
		yield return _www;

		if (_www.error == null) {
			// Convert the data and load it
			LevelData.ConvertStringToLevel(_www.text);
			// These are cleared after the level data is converted and before the transition to the
			// in-game menu.
			LevelData.CurrentServerLevel = null;
			LevelData.CurrentLevel = -1;
			MenuManager.Instance.StartTransition((MenuManager.Instance).gameObject.GetComponent<InGameMenu>());
		} else {
			Debug.LogError(_www.error);
		}
	}

	#region LevelCollections

	// Loads the newest levels
	public void LoadNewestLevels(ServerLevel[] newLevels, int startIndex) {
		//Add data
		form = new WWWForm();
		// The start index is sent in the "index" field.
		form.AddField("index", startIndex);

		// Download the newest levels
		www = new WWW(baseURL + downloadNewestURL, form);
		StartCoroutine(LoadLevelsSuccess(www, newLevels));
	}

	// Loads the popular levels
	public void LoadPopularLevels(ServerLevel[] popularLevels, int startIndex) {
		//Add data
		form = new WWWForm();
		form.AddField("index", startIndex);

		// Download the popular levels
		www = new WWW(baseURL + downloadPopularURL, form);
		StartCoroutine(LoadLevelsSuccess(www, popularLevels));
	}

	// Loads the best rated levels
	public void LoadBestRatedLevels(ServerLevel[] bestRatedLevels, int startIndex) {
		// Add data
		form = new WWWForm();
		form.AddField("index", startIndex);

		// Download the best rated levels
		www = new WWW(baseURL + downloadBestRatedURL, form);
		StartCoroutine(LoadLevelsSuccess(www, bestRatedLevels));
	}

	// Loads levels by user id
	public void LoadUserIDLevels(ServerLevel[] userIDLevels, string _userID, int startIndex) {
		// Add data
		form = new WWWForm();
		// The _userID parameter is sent, not the userID field.
		form.AddField("user_id", _userID);
		form.AddField("index", startIndex);

		// Download the levels
		www = new WWW(baseURL + downloadUserIDURL, form);
		StartCoroutine(LoadLevelsSuccess(www, userIDLevels));
	}

	// Loads levels by code
	public void LoadCodeLevels(ServerLevel[] codeLevels, string levelCode, int startIndex) {
		// Add data
		form= new WWWForm();
		// The code is sent under the "level_id" field.
		form.AddField("level_id", levelCode);
		form.AddField("index", startIndex);

		// Download the levels with this code
		www = new WWW(baseURL + downloadCodeURL, form);
		StartCoroutine(LoadLevelsSuccess(www, codeLevels));
	}

	// Success method of loading server levels
	private IEnumerator LoadLevelsSuccess(WWW _www, ServerLevel[] levels) {
		yield return _www;

		// The array is passed through the coroutine, so each request fills the array it was given.
		if (_www.error == null) {
			// Proceed to preloading the levels from the data
			PreloadLevels(_www.text, levels);
		} else {
			Debug.LogError(_www.error);
			MenuManager.Instance.CurrentPopup = (MenuManager.Instance).gameObject.GetComponent<ErrorPopup>();
			((ErrorPopup)(MenuManager.Instance.CurrentPopup)).SetError(ErrorPopup.Error.NO_INTERNET);
			MenuManager.Instance.CurrentPopup.Enable();
		}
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
				// are. levelIter is passed by value, so each coroutine gets its own slot.
				if (levelIter < levelIDs.Length-1 && levelIDs[levelIter].Length == 4) {	
					// Add data
					form = new WWWForm();
					form.AddField("level_id", levelIDs[levelIter]);
					
					// Load the actual level
					StartCoroutine(PreloadLevelSuccess(new WWW(baseURL + preloadLevelURL, form),levels,levelIter));
				} 
			}
		}
	}

	// Handles loading a single item from the database given its ID
	private IEnumerator PreloadLevelSuccess(WWW _www, ServerLevel[] levels, int index) {
		// Successes and failures both count toward the total that is checked below. The target is
		// every split entry except the last, and the list is only pushed while SharedLevelsMenu is
		// current.
		yield return _www;

		if (_www.error == null) {
			// Save the loaded level
			levels[index] = new ServerLevel(_www.text);

			// Increment the amount of loaded levels
			levelsLoaded += 1;
			
		} else {
			Debug.LogError(_www.error);
			
			// Increment the amount of loaded levels
			levelsLoaded += 1;
		}

		// Check if all levels have loaded and send back the levels array if done
		if (levelsLoaded == levelIDs.Length-1 && MenuManager.Instance.CurrentMenuName == "SharedLevelsMenu") {
			((SharedLevelsMenu)(MenuManager.Instance.CurrentMenu)).UpdateLevels(levels);
		}
	}

	#endregion

	// Rate a shared level
	public void RateLevel(int rating, int tag1, int tag2, string levelID) {
		// Add data
		form = new WWWForm();
		// Rating and tags use the int overload of AddField.
		form.AddField("rating", rating);
		form.AddField("tag1", tag1);
		form.AddField("tag2", tag2);
		form.AddField("user_id", userID);
		form.AddField("level_id", levelID);

		// Rate the level
		www = new WWW(baseURL + rateURL, form);
		StartCoroutine(RateSuccess(www));
	}

	// Success method of rating a level
	private IEnumerator RateSuccess(WWW _www) {
		yield return _www;

		// On success, nothing is done. Only errors are logged.
		if (_www.error == null) {
		} else {
			Debug.LogError(_www.error);
		}
	}

	#region Stats

	// Gets the shared stats from the server
	public void GetSharedStats(WWWForm statsForm) {
		// The statsForm parameter is sent, not the statsForm field.
		StartCoroutine(SharedStatsSuccess(new WWW(baseURL + totalDownloadsURL, statsForm)));
	}

	// Success method of getting shared stats
	private IEnumerator SharedStatsSuccess(WWW _www) {
		yield return _www;

		if (_www.error == null) {
			Debug.Log (_www.text);

			// Split and get the data
			string[] parts = _www.text.Split ("\n" [0]);
			// int.Parse throws a FormatException on non-integer text such as "12.0". The reply
			// needs at least two lines: the download count, then the shared count.
			totalDownloads = int.Parse (parts [0]) + HandleData.DeletedDownloads;
			
			// Check if shared levels have been downloaded
			if (totalDownloads - HandleData.TotalDownloads > 0) {
				// Show a message describing the shared downloads
				MenuManager.Instance.CurrentPopup = (MenuManager.Instance).GetComponent<MessagePopup>();
				MenuManager.Instance.CurrentPopup.Enable();
				(MenuManager.Instance).GetComponent<MessagePopup>().InitScoreMessage(totalDownloads);
			}

			// Update the amount of shared levels
			(MenuManager.Instance).GetComponent<MainMenu>().UpdateNumShared(parts [1]);

		} else {
			Debug.LogError(_www.error);
		}
	}

	#endregion

	// Gets if the current user has already rated this level
	public void GetRatedLevel(WWWForm statsForm) {
		StartCoroutine(RatedLevelSuccess(new WWW(baseURL + ratedLevelURL, statsForm)));
	}

	// Success method of rated check
	private IEnumerator RatedLevelSuccess(WWW _www) {
		yield return _www;
		
		if (_www.error == null) {
			// bool.Parse accepts only "true" or "false", ignoring case, and throws on other text
			// such as "1". CurrentServerLevel must be set when the reply arrives.
			LevelData.CurrentServerLevel.LevelRated = bool.Parse(_www.text);
		} else {
			Debug.LogError(_www.error);
		}
	}

	// Gets the stats of a currently selecter level
	public void GetLevelStats(UserLevelData data, WWWForm statsForm) {
		// The UserLevelData is passed to the coroutine, so each request updates its own object.
		StartCoroutine(LevelStatsSuccess(new WWW(baseURL + loadLevelInfoURL, statsForm), data));
	}

	// Success method of getting the level stats
	private IEnumerator LevelStatsSuccess(WWW _www, UserLevelData data) {
		yield return _www;
		
		if (_www.error == null) {
			data.UpdateData(_www.text);
		} else {
			Debug.LogError(_www.error);
		}
	}

	#endregion
}
