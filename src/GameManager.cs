using UnityEngine;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
	
	private static GameManager instance = null;
	private GameObject lineObject;
	private int lineIterator;
	private GameObject lineObject2;
	private int lineIterator2;
	private GameObject lineHolder;
	
	
	private InputSystem inputSystem;
	private LevelSystem levelSystem;
	private ParticlePoolSystem particlePoolSystem;
	private TimerSystem timerSystem;
	private ThumbnailSystem thumbnailSystem;
	private ObjectPoolSystem objectPoolSystem;
	private InAppPurchaseSystem inAppPurchaseSystem;
	private AdvertSystem advertSystem;
	
	public static GameManager Instance {
		get {
			return instance;
		}
	}
	
	public static void DestroyInstance() {
		// Set static Instance to null so that Awake() method is called again
		instance = null;
	}
	
	public InputSystem InputSystem {
		get {
			if(inputSystem == null)
				inputSystem = gameObject.GetComponent<InputSystem>();
			
			return inputSystem;
		}
	}
	
	public LevelSystem LevelSystem {
		get {
			if(levelSystem == null)
				levelSystem = gameObject.GetComponent<LevelSystem>();
			
			return levelSystem;
		}
	}
	
	public ParticlePoolSystem ParticlePoolSystem {
		get {
			if(particlePoolSystem == null)
				particlePoolSystem = gameObject.GetComponent<ParticlePoolSystem>();
			
			return particlePoolSystem;
		}
	}
	
	public TimerSystem TimerSystem {
		get {
			if(timerSystem == null)
				timerSystem = gameObject.GetComponent<TimerSystem>();
			
			return timerSystem;
		}
	}
	
	public ThumbnailSystem ThumbnailSystem {
		get {
			if(thumbnailSystem == null)
				thumbnailSystem = gameObject.GetComponent<ThumbnailSystem>();
			
			return thumbnailSystem;
		}
	}
	
	public ObjectPoolSystem ObjectPoolSystem {
		get {
			if(objectPoolSystem == null)
				objectPoolSystem = gameObject.GetComponent<ObjectPoolSystem>();
			
			return objectPoolSystem;
		}
	}

	public InAppPurchaseSystem InAppPurchaseSystem
	{
		get
		{
			if (inAppPurchaseSystem == null)
				inAppPurchaseSystem = gameObject.GetComponent<InAppPurchaseSystem>();

			return inAppPurchaseSystem;
		}
	}

	public AdvertSystem AdvertSystem
	{
		get
		{
			if (advertSystem == null)
				advertSystem = gameObject.GetComponent<AdvertSystem>();

			return advertSystem;
		}
	}

	public enum GameState {MENU, LOADING, PAUSE, INGAME, EDITOR, GAMEOVER}
	
	
	private GameState currentGameState;
	private FacebookSystem facebookSystem;
	private GameState previousGameState;
	private int ringsLeft;
	private int deaths;
	private bool isVictory;
	private bool levelStarted;
	private Timer popupTimer = new Timer(1.6f);
	private Timer resetTimer = new Timer(1.5f);
	private List<GameObject> ballObjects;
	private int count;
	private GameObject ball;
	private int ballIter;
	private float cameraY;
	private int lastPlayedMusic;

	private List<GameObject> lineObjects;

	public GameState CurrentGameState {
		get {
			return currentGameState;
		}
		set {
			if(value != currentGameState) {
				previousGameState = currentGameState;
				currentGameState = value;
				// Exit runs before init, so leaving PAUSE restores timeScale before the new state
				// sets itself up; setting the same state again runs neither.
				ExitGameState();
				InitGameState();
			}
		}
	}
	
	public FacebookSystem FacebookSystem {
		get {
			if(facebookSystem == null)
				facebookSystem = gameObject.GetComponent<FacebookSystem>();
			
			return facebookSystem;
		}
	}
	
	public GameState PreviousGameState {
		get {
			return previousGameState;
		}
	}
	
	public int RingsLeft {
		get {
			return ringsLeft;
		}
		set {
			ringsLeft = value;
		}
	}
	
	public int Deaths {
		get {
			return deaths;
		}
		set {
			deaths = value;
		}
	}

	public bool IsVictory {
		get {
			return isVictory;
		}
		set {
			isVictory = value;
		}
	}

	public bool LevelStarted {
		get {
			return levelStarted;
		}
		set {
			levelStarted = value;
		}
	}
	
	public List<GameObject> BallObjects {
		get {
			if(ballObjects == null) {
				ballObjects = new List<GameObject>();
			}
			
			return ballObjects;
		}
	}

	public List<GameObject> LineObjects
	{
		get {
			return lineObjects;
		}
	}
	
	public int ActiveBallObjects {
		get {
			// Throws if ballObjects has not been created yet, because this reads the field and not
			// the BallObjects property.
			count = 0;
			
			for(ballIter = 0; ballIter < ballObjects.Count; ballIter++) {
				ball = ballObjects[ballIter];
				
				// Count all active balls
				if(ball.active){
					count++;
				}
			}
			
			// Return count
			return count;
		}
	}
	
	public Timer PopupTimer {
		get {
			return popupTimer;
		}
	}
	
	public Timer ResetTimer {
		get {
			return resetTimer;
		}
	}

	// Initialize
	public void Awake() {
		// Resture Time Scale to full
		Time.timeScale = 1.0f;
		
		// Set Instance
		instance = this;
		
		// Disable Multi Touch
		Input.multiTouchEnabled = false;

		// Target framerate is 60 FPS
		Application.targetFrameRate = 60;

		// Log in for achievements
		Achievements.Login();

		// Init timers
		popupTimer.Initialize();
		// Both timers start stopped; only game-over logic starts them.
		popupTimer.SetStart(false);
		resetTimer.Initialize();
		resetTimer.SetStart(false);
		
		// Start state
		if(GameObject.Find("MenuManager") != null) {
			// The scene decides the start state: a menu scene, the editor scene, or else a level
			// scene that loads its own resources and camera.
			currentGameState = GameState.MENU;
		}else if(GameObject.Find("LevelEditorManager") != null) {
			LevelData.LoadResources();
			currentGameState = GameState.EDITOR;
		}else {
			// Load essentials that don't need to be loaded immediately in menu
			LevelData.LoadResources();
			FontHandler.LoadFonts();
			SetCamera();
			currentGameState = GameState.INGAME;
		}
	}

	public void Start() {
		// Init game state
		InitGameState();
	}
	
	public void Init(bool changingGameState) {
		SetCamera();

		if(changingGameState) {
			CurrentGameState = GameState.INGAME;
		}
		
		// Disable edit mode
		GameManager.Instance.LevelSystem.EditorMode = false;
		
		// Load test puzzle data
		LevelSystem.SetLevelData(LevelData.FloorObjectsLayer, LevelData.LevelObjectsLayer, LevelData.LevelObjectsRotation);
	}

	public void SetCamera()
	{
		// Centres the camera on the middle cell row, e.g. HEIGHT 5 and ROWS 10 give -(2.5 - 0.25)
		// = -2.25; the lite offset is added only when ads are enabled.
		cameraY = -(GlobalData.HEIGHT * 0.5f - (GlobalData.HEIGHT / (GlobalData.ROWS * 2)));
		if (GlobalData.isLiteVersion && GlobalData.AdsEnabled)
		{
			cameraY += GlobalData.CAMERA_LITE_OFFSET;
		}
		
		Camera.main.transform.position = new Vector3(GlobalData.WIDTH * 0.5f - (GlobalData.WIDTH / (GlobalData.COLUMNS * 2)), 
										cameraY,
										-10.0f);
		Camera.main.orthographicSize = 2.5f;
	}

	// Update is called once per frame
	public void Update () {
		// Update game state
		UpdateGameState();
	}

	private void FixedUpdate() {
		// Handle popup timer, for popups 
		if(popupTimer.GetStart() && popupTimer.ExceedsLimit(true)) {
			// Init popup
			InitPopup();
			
			// Stop timer
			popupTimer.SetStart(false);
			popupTimer.Reset();
		}
	}
	
	public void InitGameState() {
		// Switch statement for each state init
		switch(currentGameState) {
		case GameState.INGAME:
			isVictory = false;
			
			// Coming back from PAUSE keeps levelStarted, so resuming does not count as a fresh
			// level start.
			if(previousGameState != GameState.PAUSE) {
				levelStarted = false;
			}
			
			break;
		case GameState.EDITOR:
			// Enable edit mode
			LevelSystem.EditorMode = true;
			break;
		case GameState.GAMEOVER:
			// A GAMEOVER reached from PAUSE skips the line fade, the sound and the auto-reset
			// timer; leaving PAUSE has already reset the lines in ExitGameState.
			if(previousGameState != GameState.PAUSE) {
				// Kill all line points and start fade
				ResetAllLines(true);
				
				// Play sound
				if(isVictory) {
					// Play random victory sound
					AudioManager.Instance.PlayRandomSound(new string[]{"Victory1", "Victory2", "Victory3"});
				}else {
					// Play random defeat sound
					AudioManager.Instance.PlayRandomSound(new string[]{"Defeat1", "Defeat2", "Defeat3"});
					
					// Start and reset timer for automatic reset during defeat
					resetTimer.Reset();
					// Only a defeat arms the reset timer, so only a defeat restarts the level by
					// itself; a victory waits on the popup instead.
					resetTimer.SetStart(true);
				}
			}
			break;
		}
	}
	
	public void TriggerMusic() {
		switch(currentGameState) {
		case GameState.MENU:
			if(!AudioManager.Instance.SoundIsPlaying("MusicMenu") &&
				!AudioManager.Instance.SoundIsPlaying("MusicIngame1") &&
				!AudioManager.Instance.SoundIsPlaying("MusicIngame2")) {
				AudioManager.Instance.PlaySound("MusicMenu");
			}
			break;
		case GameState.INGAME:
			if(!AudioManager.Instance.SoundIsPlaying("MusicIngame1") &&
				!AudioManager.Instance.SoundIsPlaying("MusicIngame2") &&
				MenuManager.Instance.CurrentMenuName != "LevelEditorMenu") {
				// Randomize music for first start
				if(Random.Range(0, 2) == 0) {
					AudioManager.Instance.PlaySound("MusicIngame1");
					lastPlayedMusic = 0;
				}else {
					AudioManager.Instance.PlaySound("MusicIngame2");
					lastPlayedMusic = 1;
				}
			}
			break;
		case GameState.EDITOR:
			if(!AudioManager.Instance.SoundIsPlaying("MusicEditor")) {
				AudioManager.Instance.PlaySound("MusicEditor");
			}
			break;
		}
	}

	public void UpdateGameState() {
		// Switch statement for each state update
		
		switch(currentGameState) {
		case GameState.MENU:
			// Leaving a level for the menu always clears the death count; a victory also clears
			// it.
			if(deaths > 0) {
				deaths = 0;
			}
			break;
		case GameState.PAUSE:
			// Pause game
			Time.timeScale = 0.0f;
			break;
		case GameState.INGAME:
			// Check if victory is reached
			if(ringsLeft == 0) {
				isVictory = true;
				deaths = 0;
				// Sets the fields directly rather than through CurrentGameState, so ExitGameState is
				// skipped; previousGameState becomes INGAME even after a pause, and InitGameState is
				// called by hand to make up for it.
				previousGameState = currentGameState;
				currentGameState = GameState.GAMEOVER;
				InitGameState();
				
				// Init popup timer
				popupTimer.Reset();
				// The popup opens from FixedUpdate once this timer passes its limit, so the
				// victory sound plays before the popup shows.
				popupTimer.SetStart(true);
			}
			break;
		case GameState.GAMEOVER:
			// Automatic restart if gameover is achieved and count down runs out
			if(resetTimer.GetStart() && resetTimer.ExceedsLimit(true)) {
				LevelSystem.ResetLevel();
				
				// Stop and reset timer
				resetTimer.Reset();
				resetTimer.SetStart(false);
			}
			
			break;
		}
		
		
		
		// If game is still 'active' and music isn't playing, play
		if(currentGameState == GameState.PAUSE ||
			currentGameState == GameState.INGAME ||
			currentGameState == GameState.GAMEOVER) {
			if(!AudioManager.Instance.SoundIsPlaying("MusicIngame1") &&
				!AudioManager.Instance.SoundIsPlaying("MusicIngame2") &&
				MenuManager.Instance.CurrentMenuName != "LevelEditorMenu") {
				// Alternate between sounds
				if(lastPlayedMusic == 0) {
					AudioManager.Instance.PlaySound("MusicIngame2");
					lastPlayedMusic = 1;
				}else {
					AudioManager.Instance.PlaySound("MusicIngame1");
					lastPlayedMusic = 0;
				}
			}
		}else if(!AudioManager.Instance.SoundIsPlaying("MusicMenu") &&
				!AudioManager.Instance.SoundIsPlaying("MusicIngame1") &&
				!AudioManager.Instance.SoundIsPlaying("MusicIngame2") &&
				MenuManager.Instance.CurrentMenuName == "LevelSelectMenu" &&
				!MenuManager.Instance.IsTransitioning) {
			Debug.Log(MenuManager.Instance.CurrentMenuName);
			// In level select, alternate between ingame songs
			if(lastPlayedMusic == 0) {
				AudioManager.Instance.PlaySound("MusicIngame2");
				lastPlayedMusic = 1;
			}else {
				AudioManager.Instance.PlaySound("MusicIngame1");
				lastPlayedMusic = 0;
			}
		}
	}
	
	private void InitPopup() {
		// Does nothing if a popup is already open; which popup shows depends on the menu the level
		// was started from.
		if(MenuManager.Instance.CurrentPopup == null) {
			// Use the Menu Manager to start and handle the popups
			switch(MenuManager.Instance.PreviousMenuName) {
			case "LevelSelectMenu":
				MenuManager.Instance.CurrentPopup = MenuManager.Instance.gameObject.GetComponent<LevelCompletePopup>();
				MenuManager.Instance.CurrentPopup.Enable();
				break;
			case "UserLevelsMenu":
				if(MenuManager.Instance.CurrentMenuName == "LevelEditorMenu") {
					MenuManager.Instance.CurrentPopup = MenuManager.Instance.gameObject.GetComponent<TestCompletePopup>();
					MenuManager.Instance.CurrentPopup.Enable();
				}else {
					MenuManager.Instance.StartTransition(MenuManager.Instance.gameObject.GetComponent<UserLevelsMenu>());
				}
				break;
			case "SharedLevelsMenu":
				// Without a user name the name popup comes first; a level is offered for rating
				// only if it is unrated and is not the player's own.
				if(HandleData.UserName != string.Empty) {
					if(!LevelData.CurrentServerLevel.LevelRated && LevelData.CurrentServerLevel.UserID != HandleData.UserName) {
						MenuManager.Instance.CurrentPopup = MenuManager.Instance.gameObject.GetComponent<RateTagPopup>();
						MenuManager.Instance.CurrentPopup.Enable();
					}else {
						MenuManager.Instance.StartTransition(MenuManager.Instance.gameObject.GetComponent<SharedLevelsMenu>());
					}
				}else {
					MenuManager.Instance.CurrentPopup = MenuManager.Instance.GetComponent<UserNamePopup>();
					MenuManager.Instance.CurrentPopup.Enable();
				}
				break;
			case "MainMenu":
				MenuManager.Instance.CurrentPopup = MenuManager.Instance.gameObject.GetComponent<TestCompletePopup>();
				MenuManager.Instance.CurrentPopup.Enable();
				break;
			}
		}
	}
	
	public void ExitGameState() {
		// Switch statement for each state exit
		switch(previousGameState) {
		case GameState.PAUSE:
			// Restore time
			Time.timeScale = 1.0f;
			
			// Resuming into INGAME keeps the drawn lines; any other exit from PAUSE fades them
			// out.
			if(currentGameState != GameState.INGAME) {
				// Reset all active lines
				ResetAllLines(true);
			}
			break;
		}
	}

	// Make pool for line renderer objects
	// Will only create a given number of lines each of which will be assigned to a ball controller
	public void CreateLineObjects() {
		// Init array
		lineObjects = new List<GameObject>();
		lineObject = null;
		// Pool size is fixed at three lines for each allowed active ball; lines start far off
		// screen at (-100, -100, -100) under one holder object.
		lineHolder = new GameObject("line holder");

		// Init lines
		for(lineIterator = 0; lineIterator < GlobalData.MAX_ACTIVE_BALLS * 3; lineIterator++) {
			// Create object
			lineObject = new GameObject();
			lineObject.name = "line" + lineIterator;
			lineObject.transform.position = new Vector3(-100.0f, -100.0f, -100.0f);

			// Add script
			lineObject.AddComponent<Line>();
			
			// Set line to child of holder
			lineObject.transform.parent = lineHolder.transform;
			
			// Store in array
			lineObjects.Add(lineObject);
		}
	}
	
	// Find and reserve
	public GameObject FindFreeLineAndAttach(GameObject ballObject) {
		// Returns null when every line is attached, fading or still holds vertices; callers must
		// handle that case.
		for(lineIterator = 0; lineIterator < lineObjects.Count; lineIterator++) {
			lineObject = lineObjects[lineIterator];
			
			// Find a line without a ball attached and with an empty vertices array
			if(!lineObject.GetComponent<Line>().HasBall() &&
				!lineObject.GetComponent<Line>().IsFading &&
				lineObject.GetComponent<Line>().VertexCount == 0) {
				
				// Attach
				lineObject.GetComponent<Line>().AttachBall(ballObject);
				
				// Return the line
				return lineObject;
			}
		}
		
		// No free line found
		return null;
	}

	// Reset all lines for new level
	public void ResetAllLines(bool fade) {
		// Uses a separate iterator from FindFreeLineAndAttach, so the two loops do not overwrite
		// each other's shared index field.
		for(lineIterator2 = 0; lineIterator2 < lineObjects.Count; lineIterator2++) {
			lineObject2 = lineObjects[lineIterator2];
			
			// Reset if line is not empty
			if(lineObject2.GetComponent<Line>().VertexCount > 0) {
				if(fade) {
					lineObject2.GetComponent<Line>().KillDrawingAndFade();
				}else {
					lineObject2.GetComponent<Line>().KillDrawing();
				}
			}
		}
	}

	//Check all line objects for collisions
	public void CheckLineCollisions(){
		for(lineIterator2 = 0; lineIterator2 < lineObjects.Count; lineIterator2++) {
			lineObject2 = lineObjects[lineIterator2];
			
			// Check if line is not empty
			if(lineObject2.GetComponent<Line>().VertexCount > 0) {
				lineObject2.GetComponent<Line>().CheckCollisionWithLevelObjects();
		   }
		}
	}
}
