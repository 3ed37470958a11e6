/*
 * Draws the in-play overlay: retry and pause buttons at the top right and, only when play was
 * entered from LevelSelectMenu, a trophy cup with a count of taps left. Update ignores releases
 * while the popup timer runs or a popup is open. Retry resets the level and the tap count; pause
 * opens PausePopup and sets the PAUSE state. Enable and Disable build and destroy the overlay, and
 * show or hide the advert banner in the lite build with ads.
 */
using UnityEngine;

public class InGameMenu : Menu {
	GUIQuad retry;
	GUIQuad pause;
	
	GameObject inGameMenu;
	
	GUIQuad trophy;
	
	GUITextQuad tapCount;
	
	/// <summary>
	/// Index 0 is bronze, 1 silver, 2 gold.
	/// </summary>
	Texture2D[] trophies = new Texture2D[3];
	
	/// <summary>
	/// Holds the last tap count passed to UpdateClickCount.
	/// </summary>
	int count;
	
	public override void Init(MenuManager _manager) {
		manager = _manager;
		InitPrefabs();
	}
	
	public void InitAssets() {
		inGameMenu = new GameObject();
		inGameMenu.name = "inGameMenu";
		inGameMenu.transform.parent = manager.MenuHolder.transform;
		
		UpdateScreen();
		GUIQuads.Add(retry = ((GameObject)Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		GUIQuads.Add(pause = ((GameObject)Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		
		trophies[0] = (Texture2D)Resources.Load("Textures/Menu/score_cup_bronze");
		trophies[1] = (Texture2D)Resources.Load("Textures/Menu/score_cup_silver");
		trophies[2] = (Texture2D)Resources.Load("Textures/Menu/score_cup_gold");
		
		retry.Init(inGameMenu.transform, "retry", 
		(Texture2D)Resources.Load("Textures/InGame/retry"),
		SetPositionTopRight(0.965f, 0.21f, 2, 2, retry));
		pause.Init(inGameMenu.transform, "pause",
		(Texture2D)Resources.Load("Textures/InGame/pause"),
		SetPositionTopRight(0.965f, 0.05f, 2, 2, pause));
		
		retry.AddChild(childQuadPrefab, 
		(Texture2D)Resources.Load("Textures/LevelEditor/round_button"), 4);
		
		pause.AddChild(childQuadPrefab, 
		(Texture2D)Resources.Load("Textures/LevelEditor/round_button"), 4);
		
		retry.SetBoundsScale(new Vector3(4, 4, 1));
		pause.SetBoundsScale(new Vector3(4, 4, 1));
		
		// trophy and tapCount exist only on this path, and UpdateClickCount uses both, so it may
		// only be called when the previous menu was LevelSelectMenu.
		if(manager.PreviousMenuName == "LevelSelectMenu") {
			GUIQuads.Add(trophy = ((GameObject)Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
			trophy.Init(inGameMenu.transform, "trophy", trophies[2], SetPositionTopLeft(0.01f, 0.01f, 4, 4, trophy));
			
			AddText(trophy.transform.position + new Vector3(0.03f, -0.65f, 0),
			"TAPS_LEFT", string.Empty, GlobalData.Scale(56), GUIItem.NormalTextColor, inGameMenu.transform);
			
			// Relies on AddText having just appended the TAPS_LEFT quad as the last entry of
			// textQuads.
			tapCount = textQuads[textQuads.Count-1];
			
			// The cup starts as gold from the Init above; this call then sets the cup and text for
			// zero taps.
			UpdateClickCount(0);
		}
	}
	
	/// <summary>
	/// True when the cursor is over pause or retry at menuItemDepth.
	/// </summary>
	public bool OptionTouched() {
			if(pause.MouseTouch(GetPositionFromMouse(Input.mousePosition, menuItemDepth))
			|| retry.MouseTouch(GetPositionFromMouse(Input.mousePosition, menuItemDepth))) {
			return true;
		}
		return false;
	}
	
	public override void Update() {
		// Taps are ignored while the popup timer runs or any popup is shown.
		if(Input.GetMouseButtonUp(0) && !GameManager.Instance.PopupTimer.GetStart()
		&& MenuManager.Instance.CurrentPopup == null) {
			if(retry.MouseTouch(GetPositionFromMouse(Input.mousePosition, menuItemDepth))) {
				AudioManager.Instance.PlaySound("ButtonPress");
				GameManager.Instance.LevelSystem.ResetLevel();
				if(manager.PreviousMenuName == "LevelSelectMenu") {
					UpdateClickCount(0);
				}
			}
			if(pause.MouseTouch(GetPositionFromMouse(Input.mousePosition, menuItemDepth))) {
				AudioManager.Instance.PlaySound("ButtonPress");
				manager.CurrentPopup = manager.gameObject.GetComponent<PausePopup>();
				manager.CurrentPopup.Enable();
				GameManager.Instance.CurrentGameState = GameManager.GameState.PAUSE;
			}
		}
	}
	
	public void UpdateClickCount(int _count) {
		count = _count;
		// Tier 1 shows bronze and hides the count. Tier 2 shows silver with taps left before limit
		// index 1. Tier 3 shows gold with taps left before limit index 0; e.g. a limit of 5 with
		// count 2 shows "3". Any other value changes nothing.
		switch(TrophyData.GetTrophy(LevelData.CurrentLevel, count)) {
			case 1:
				trophy.SetTexture(trophies[0]);
				tapCount.Disable();
				break;
			case 2:
				trophy.SetTexture(trophies[1]);
				UpdateText("TAPS_LEFT", 
				(TrophyData.GetTrophyLimit(LevelData.CurrentLevel, 1) - count).ToString());
				UpdateText("TAPS_LEFT", GUIItem.LETTER_B);
				tapCount.Enable();
				break;
			case 3:
				trophy.SetTexture(trophies[2]);
				UpdateText("TAPS_LEFT",
				(TrophyData.GetTrophyLimit(LevelData.CurrentLevel, 0) - count).ToString());
				UpdateText("TAPS_LEFT", GUIItem.LETTER_A);
				tapCount.Enable();
				break;
		}
	}
	
	/// <summary>
	/// Calls Menu's own Disable, not this override, so the level, banner, game state and assets are
	/// left untouched.
	/// </summary>
	public void DisableOptions() {
		base.Disable();
	}
	
	public void EnableOptions() {
		base.Enable();
	}
	
	public void ResetPosition() {
		// With ads in the lite build the overlay is shifted down by CAMERA_LITE_OFFSET; otherwise
		// it returns to the origin.
		if(GlobalData.isLiteVersion && GlobalData.AdsEnabled) {
			inGameMenu.transform.position = new Vector3(0, -GlobalData.CAMERA_LITE_OFFSET, 0);
		}
		else {
			inGameMenu.transform.position = new Vector3(0, 0, 0);
		}
	}
	
	public override void Enable() {
		if(GlobalData.isLiteVersion && GlobalData.AdsEnabled) {
			GameManager.Instance.AdvertSystem.ShowBanner();
		}
		InitAssets();
		enabled = true;
	}
	
	public override void Disable() {
		// The level is cleared and the state set to MENU before the overlay objects are destroyed.
		GameManager.Instance.LevelSystem.ClearLevel();
		if(GlobalData.isLiteVersion && GlobalData.AdsEnabled) {
			GameManager.Instance.AdvertSystem.HideBanner();
		}
		GameManager.Instance.CurrentGameState = GameManager.GameState.MENU;
		DestroyAssets(inGameMenu);
		enabled = false;
	}
}
