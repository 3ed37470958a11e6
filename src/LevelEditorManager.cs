/*
 * Sets up the level editor: Awake registers the static instance and, when no object named
 * "MenuManager" exists, loads GUI resources and fonts, places the camera and adds the editor menu
 * itself. Init switches the game state to EDITOR on request, turns on edit mode in the shared
 * LevelSystem, and reuses an existing editor menu instead of adding a second one.
 */
using UnityEngine;

public class LevelEditorManager : MonoBehaviour {
	private LevelSystem levelSystem;
	public LevelSystem LevelSystem {
		get {
			if(levelSystem == null) {
				// Taken from GameManager on first use, so GameManager.Instance must already be set
				// by then.
				levelSystem = GameManager.Instance.LevelSystem;
			}
			
			return levelSystem;
		}
	}

	private static LevelEditorManager instance = null;
	public static LevelEditorManager Instance {
		get {
			return instance;
		}
	}
	
	// Initialize
	public void Awake() {
		instance = this;
		
		// If not opened from main menu
		if(GameObject.Find("MenuManager") == null) {
			// Load loading image, font and editor menu
			GUIItem.LoadResources();
			FontHandler.LoadFonts();
			SetCamera();
			
			// Add editor/load menu 
			gameObject.AddComponent<LevelEditorMenu>().Init(LevelSystem, this);
		}
	}
	
	public void Init(bool changingGameState) {
		SetCamera();
		
		if(changingGameState) {
			GameManager.Instance.CurrentGameState = GameManager.GameState.EDITOR;
		}
		
		// Enable edit mode
		GameManager.Instance.LevelSystem.EditorMode = true;
		
		if(gameObject.GetComponent<LevelEditorMenu>() == null) {
			gameObject.AddComponent<LevelEditorMenu>().Init(LevelSystem, this);
		}else {
			gameObject.GetComponent<LevelEditorMenu>().Enable();
		}
	}

	public void SetCamera() {
		// Same centring as the game camera but 0.4 units further left on X, and without the
		// lite-version Y offset.
		Camera.main.transform.position = new Vector3(GlobalData.WIDTH * 0.5f - (GlobalData.WIDTH / (GlobalData.COLUMNS * 2) + 0.4f), 
										-(GlobalData.HEIGHT * 0.5f - (GlobalData.HEIGHT / (GlobalData.ROWS * 2))),
										-10.0f);
		Camera.main.orthographicSize = 2.5f;
	}
	
	public void PanCamera(Vector3 position) {
		Camera.main.transform.position = position;
	}
}
