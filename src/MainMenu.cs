/*
 * Builds the title screen each time it is enabled and destroys it when disabled. InitAssets
 * creates a root object, instantiates the logo, crayons, start, create, shared and credits
 * prefabs, plus two plain quads for the social links, then scales and places them and adds the
 * background, back button and a rotated shared-count label. Update reacts to a mouse release only
 * while no popup is open: each button switches to its menu, opens an external page or quits.
 * Enable and Disable also show and hide the ad banner in the lite version when ads are on.
 */
using UnityEngine;

public class MainMenu : Menu {
	
	GUIQuad logo;
	GUIQuad startGame;
	GUIQuad createLevels;
	GUIQuad sharedLevels;

	GUIQuad crayon;
	GUIQuad credits;
	GUIQuad facebook;
	GUIQuad twitter;

	GameObject startMenu;
	
	public MainMenu () {}

	public override void Init (MenuManager _manager) {
		manager = _manager;
		
		// Only prefabs are prepared here; every quad is built in InitAssets on each Enable and
		// destroyed in Disable.
		InitPrefabs();

	}
	
	public void InitAssets() {
		startMenu = new GameObject();
		startMenu.name = "startMenu";
		startMenu.transform.parent = manager.MenuHolder.transform;
		
		UpdateScreen();
		
		InitScoreButton(startMenu.transform);			
		
		GUIQuads.Add(logo = ((GameObject) GameObject.Instantiate((GameObject) Resources.Load("Prefabs/StartMenu/Logo"))).transform.GetComponent<GUIQuad>());
		GUIQuads.Add(crayon = ((GameObject) GameObject.Instantiate((GameObject) Resources.Load("Prefabs/StartMenu/Crayons"))).transform.GetComponent<GUIQuad>());
		GUIQuads.Add(startGame = ((GameObject) GameObject.Instantiate((GameObject) Resources.Load("Prefabs/StartMenu/StartGame"))).transform.GetComponent<GUIQuad>());
		GUIQuads.Add(createLevels = ((GameObject) GameObject.Instantiate((GameObject) Resources.Load("Prefabs/StartMenu/Create"))).transform.GetComponent<GUIQuad>());
		GUIQuads.Add(sharedLevels = ((GameObject) GameObject.Instantiate((GameObject) Resources.Load("Prefabs/StartMenu/PlayMoreLevels"))).transform.GetComponent<GUIQuad>());		
		GUIQuads.Add(credits = ((GameObject) GameObject.Instantiate((GameObject) Resources.Load("Prefabs/StartMenu/Credits"))).transform.GetComponent<GUIQuad>()); 	
		GUIQuads.Add(facebook = ((GameObject) GameObject.Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		GUIQuads.Add(twitter = ((GameObject) GameObject.Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());

		startGame.SoundEffect = "ButtonPress";
		createLevels.SoundEffect = "ButtonPress";
		sharedLevels.SoundEffect = "ButtonPress";
		credits.SoundEffect = "ButtonPress";
		facebook.SoundEffect = "ButtonPress";
		twitter.SoundEffect = "ButtonPress";

		// With ads shown in the lite version, the logo is scaled 8 instead of 10.5 and placed
		// lower, at 0.34 instead of 0.25.
		logo.transform.localScale *= GlobalData.AdsEnabled && GlobalData.isLiteVersion ? 8f : 10.5f;
		crayon.transform.localScale *= 7.5f;
		credits.transform.localScale *= 7f;
		startGame.transform.localScale *= 11f;
		sharedLevels.transform.localScale *= 9f;
		createLevels.transform.localScale *= 9f;
		logo.Init(startMenu.transform, "Logo", SetPositionMiddle(0.5f, GlobalData.AdsEnabled && GlobalData.isLiteVersion ? 0.34f : 0.25f, 
			       logo.transform.localScale.x, logo.transform.localScale.y, 
			       logo));
		
		crayon.Init(startMenu.transform, "Crayon", SetPositionMiddleLeft(0f, 0.34f, 
		               crayon.transform.localScale.x, crayon.transform.localScale.y, 
		               crayon));
		
		facebook.Init(startMenu.transform, "Facebook", (Texture2D) Resources.Load("Textures/Menu/facebook"), 
			SetPositionBottomLeft(0.025f, 0.97f, 
		               3.5f, 3.5f, 
		               facebook));
		
		twitter.Init(startMenu.transform, "Twitter", (Texture2D) Resources.Load("Textures/Menu/twitter"),
		             SetPositionBottomLeft(0.15f, 0.97f, 
		               3.5f, 3.5f, 
		               twitter));
		
		// Overrides the position computed just above, putting twitter 0.75 units to the right of
		// facebook.
		twitter.transform.position = facebook.transform.position + new Vector3(0.75f, 0, 0);
		
		credits.Init(startMenu.transform, "Credits", 
			SetPositionBottomRight(1f, 1f, 
		               credits.transform.localScale.x, credits.transform.localScale.y, 
		               credits));
			
		startGame.Init(startMenu.transform, "StartGame", 
			SetPositionMiddle(0.5f, 0.7f, 
		               startGame.transform.localScale.x, startGame.transform.localScale.y, 
		               startGame));
		
		sharedLevels.Init(startMenu.transform, "Shared",
			SetPositionMiddle(0.22f, 0.65f, 
		               sharedLevels.transform.localScale.x, sharedLevels.transform.localScale.y, 
		               sharedLevels));
		
		createLevels.Init(startMenu.transform, "Create",
			SetPositionMiddle(0.77f, 0.58f, 
		               createLevels.transform.localScale.x, createLevels.transform.localScale.y, 
		               createLevels));

		// These override the SetPositionMiddle results, placing both buttons relative to
		// startGame: shared 1.9 to the left and 0.3 up, create 1.9 to the right and 0.5 up.
		sharedLevels.SetPosition(startGame.transform.position - new Vector3(1.9f, -0.3f, 0.0f));
		createLevels.SetPosition(startGame.transform.position + new Vector3(1.9f, 0.5f, 0.0f));

		InitBackground(startMenu.transform, backgroundTex);			
		InitBackButton(startMenu.transform);
		
		// Shows 999 until UpdateNumShared replaces it.
		AddText(new Vector3(-1.78f, -0.475f, -3), "NUM_SHARED", "999", 
		        GlobalData.Scale(32), GUIItem.NUM_SHARED_COLOR, startMenu.transform);
		// Takes the last entry of textQuads as the label just added. A z rotation of 352 degrees
		// tilts it 8 degrees clockwise.
		textQuads[textQuads.Count - 1].SetRotation(new Vector3(0.0f, 0.0f, 352f));
	}

	public override void Update () {
		if(Input.GetMouseButtonUp(0)){
			// Input is ignored while a popup is open, including base.Update.
			if(manager.CurrentPopup == null) {
				// The checks are separate ifs, not else-ifs, so any button hit by the tap runs its
				// action.
				if( startGame.MouseTouch( GetPositionFromMouse( Input.mousePosition, menuItemDepth ) ) )
				{
					manager.StartTransition(manager.gameObject.GetComponent<LevelSelectMenu>());
				}
			
				if( sharedLevels.MouseTouch( GetPositionFromMouse( Input.mousePosition, menuItemDepth ) ) )
				{
					manager.StartTransition(manager.gameObject.GetComponent<SharedLevelsMenu>());
				}
			
				if( createLevels.MouseTouch( GetPositionFromMouse( Input.mousePosition, menuItemDepth ) ) )
				{
					manager.StartTransition(manager.gameObject.GetComponent<UserLevelsMenu>());
				}
			
				if( credits.MouseTouch( GetPositionFromMouse( Input.mousePosition, menuItemDepth ) ) )
				{
					manager.StartTransition(manager.gameObject.GetComponent<CreditsMenu>());
				}
				
				if( facebook.MouseTouch( GetPositionFromMouse( Input.mousePosition, menuItemDepth ) ) )
				{
					Application.OpenURL("http://www.social-page.example/pages/game/000000000000000");
				}
				
				if( twitter.MouseTouch( GetPositionFromMouse( Input.mousePosition, menuItemDepth ) ) )
				{
					Application.OpenURL("https://microblog.example/gamepage");
				}
				
				// On this screen, back quits the application rather than going to a previous menu.
				if( back.MouseTouch( GetPositionFromMouse( Input.mousePosition, menuItemDepth ) ) )
				{
					Application.Quit();
				}
				
				base.Update();
			}
		}
	}
	
	/// <summary>
	/// Updates the label created in InitAssets, so it only works while this menu is enabled.
	/// </summary>
	public void UpdateNumShared(string numShared) {
		UpdateText("NUM_SHARED", numShared);
	}

	public override void Enable(){
		// Assets must exist before UpdateScore touches the score button.
		InitAssets();
		
		UpdateScore();
		
		if(GlobalData.isLiteVersion && GlobalData.AdsEnabled) {
			GameManager.Instance.AdvertSystem.ShowBanner();
		}
		HandleData.UpdateSharedStats();
		
		enabled = true;
	}

	public override void Disable(){
		if(GlobalData.isLiteVersion && GlobalData.AdsEnabled) {
			GameManager.Instance.AdvertSystem.HideBanner();
		}
		
		// Destroying the root object removes every quad made in InitAssets; the next Enable
		// rebuilds them.
		DestroyAssets(startMenu);
		
		enabled = false;
	}
}
