/*
 * Runs the pause popup with four stacked buttons: continue, music toggle, sound toggle and back to
 * menu. Init lays the buttons out at fixed fractions of the screen height, and Update acts on a
 * left-button release over each one. Enable and Disable rebuild the toggle captions and hide or
 * show the advert banner.
 */
using UnityEngine;

public class PausePopup : Menu 
{
	private GUIQuad close, music, sound, quit, background;
	
	private GameObject pausePopup;
	private int horizontal = 11, vertical = 2; 
	
	public override void Init (MenuManager _manager) 
	{
		manager = _manager;
		pausePopup = new GameObject();
		pausePopup.name = "pausePopup";
		pausePopup.transform.parent = manager.PopupHolder.transform;
		
		InitPrefabs();
		UpdateScreen();
	
		// The buttons sit 0.3 and 0.1 screen heights from the centre. On a screen 10 units high,
		// close is at -3, music -1, sound +1 and quit +3.
		close = InitButton(pausePopup.transform, close, quadPrefab,
			new Vector3(0,-screenSize.y * 0.3f, 0), popupItemDepth, horizontal, vertical, 1, 1, true,
			"CLOSE");
			
		music = InitButton(pausePopup.transform, music, quadPrefab,
			new Vector3(0,-screenSize.y * 0.1f, 0), popupItemDepth, horizontal, vertical, 1, 1, true,
			"MUSIC");
			
		sound = InitButton(pausePopup.transform, sound, quadPrefab,
			new Vector3(0,screenSize.y * 0.1f, 0), popupItemDepth, horizontal, vertical, 1, 1, true,
			"SOUND");
			
		quit = InitButton(pausePopup.transform, quit, quadPrefab,
			new Vector3(0,screenSize.y * 0.3f, 0), popupItemDepth, horizontal, vertical, 1, 1, true,
			"QUIT");
			
		AddText(close.transform.position, "CONTINUE", "Continue", GlobalData.Scale(34),GUIItem.NormalTextColor, close.transform);
		AddText(music.transform.position, "MUSIC", "Music", GlobalData.Scale(34), GUIItem.NormalTextColor, music.transform);
		AddText(sound.transform.position, "SOUND", "Sound", GlobalData.Scale(34), GUIItem.NormalTextColor, sound.transform);
		AddText(quit.transform.position, "QUIT", "Back to menu", GlobalData.Scale(34), GUIItem.NormalTextColor, quit.transform);
			
		GUIQuads.Add(background = GUIItem.AddBackgroundSquare(pausePopup, 0));
		SetPositionMiddle(0.5f, 0.5f, 100, 100, background);
		background.Depth = backgroundDepth;
	}

	public override void Update () 
	{
		if(Input.GetMouseButtonUp(0))
		{
			// close
			if(close.MouseTouch(GetPositionFromMouse(
			   Input.mousePosition, popupItemDepth)))
			{
				// Closing goes back to the state from before the pause: GAMEOVER if that was the
				// previous state, otherwise INGAME.
				manager.CurrentPopup = null;
				if(GameManager.Instance.PreviousGameState == GameManager.GameState.GAMEOVER)
				{
					GameManager.Instance.CurrentGameState = GameManager.GameState.GAMEOVER;
				}
				else {
					GameManager.Instance.CurrentGameState = GameManager.GameState.INGAME;
				}
			}
			
			// music
			if(music.MouseTouch(GetPositionFromMouse(
			   Input.mousePosition, popupItemDepth)))
			{
				// The flag is flipped first, because the caption below is built from its new
				// value. The sound branch follows the same order.
				GlobalData.MusicEnabled = !GlobalData.MusicEnabled;
                AudioManager.Instance.MuteUnmute();
				HandleData.ToggleMusic();
                UpdateText("MUSIC",  "Music " +
                                (GlobalData.MusicEnabled ? "On" : "Off"));
			}
			
			// sound
			if(sound.MouseTouch(GetPositionFromMouse(
			   Input.mousePosition, popupItemDepth)))
			{
				GlobalData.SoundEnabled = !GlobalData.SoundEnabled;
                AudioManager.Instance.MuteUnmute();
				HandleData.ToggleSound();
                UpdateText("SOUND",  "Sound " +
                                (GlobalData.SoundEnabled ? "On" : "Off"));
			}
			
			// quit
			if(quit.MouseTouch(GetPositionFromMouse(
			   Input.mousePosition, popupItemDepth)))
			{
				// The state is set to MENU before the switch. A PreviousMenuName other than the
				// three listed leaves the state at MENU with no menu change.
				GameManager.Instance.CurrentGameState = GameManager.GameState.MENU;
				
				switch(manager.PreviousMenuName) {
				case "SharedLevelsMenu":
					ToMenu(manager.gameObject.GetComponent<SharedLevelsMenu>());
					break;
				case "LevelSelectMenu":
					ToMenu(manager.gameObject.GetComponent<LevelSelectMenu>());
					break;
				case "UserLevelsMenu":
					ToMenu(manager.gameObject.GetComponent<UserLevelsMenu>());
					break;
				}
			}
		}
	}
	
	public override void Enable() 
	{
		// The captions are rebuilt from the flags on every show, so changes made elsewhere appear
		// here.
		UpdateText("MUSIC", "Music " + (GlobalData.MusicEnabled ? "On" : "Off"));
		UpdateText("SOUND", "Sound " + (GlobalData.SoundEnabled ? "On" : "Off"));
		
		// Only in the lite build with ads is the banner hidden while paused; Disable shows it
		// again under the same condition.
		if(GlobalData.isLiteVersion && GlobalData.AdsEnabled) {
			GameManager.Instance.AdvertSystem.HideBanner();	
		}
		
		base.Enable();
	}
	
	public override void Disable() 
	{
		if(GlobalData.isLiteVersion && GlobalData.AdsEnabled) {
			GameManager.Instance.AdvertSystem.ShowBanner();	
		}
		
		base.Disable();
	}
}
