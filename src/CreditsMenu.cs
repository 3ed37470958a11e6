/*
 * Shows a full-screen credits image over a tiled background. Its objects are built under one
 * parent object when the menu is enabled and destroyed with it when disabled. A mouse or tap
 * release anywhere returns to the main menu.
 */
using UnityEngine;

public class CreditsMenu : Menu {
	private GUIQuad credits;
	
	private GameObject creditsMenu;
	
	/// <summary>
	/// Only stores the manager and prefabs; the visible objects are created later by Enable.
	/// </summary>
	public override void Init(MenuManager _manager) {
		manager = _manager;
		InitPrefabs();
	}
	
	public void InitAssets() {
		creditsMenu = new GameObject();
		creditsMenu.name = "creditsMenu";
		creditsMenu.transform.parent = manager.MenuHolder.transform;
		
		UpdateScreen();
		InitCreditsBackButton(creditsMenu.transform);
		GUIQuads.Add(credits = ((GameObject)Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		credits.transform.localScale = new Vector3(33.333336f, 25f, 1);
		credits.Init(creditsMenu.transform, "Credits",
		(Texture2D)Resources.Load("Textures/Menu/menuCredits"),
		SetPositionMiddle(0.5f, 0.5f, credits.transform.localScale.x, credits.transform.localScale.y, credits));
		InitBackground(creditsMenu.transform, 
		(Texture2D)Resources.Load("Textures/Menu/background_tile"));
		// Dividing the quad scale by 4 repeats the tile once per 4 units, so a quad 40 units wide
		// shows the tile 10 times.
		bg.Material.mainTextureScale = new Vector2(bg.transform.localScale.x /4, bg.transform.localScale.y /4);
	}
	
	public override void Update() {
		// Any release counts, not only one on the back button.
		if(Input.GetMouseButtonUp(0)) {
			BackToMainMenu();
		}
		BackToAndroid();
	}
	
	public override void Enable() {
		InitAssets();
		enabled = true;
	}
	
	public override void Disable() {
		DestroyAssets(creditsMenu);
		enabled = false;
	}
}
