/*
 * Shows a gift screen, or a buy screen when GlobalData.isLiteVersion is set, with one button whose
 * label switches the same way. Objects are built under one parent on Enable and destroyed together
 * on Disable. Update hit-tests the button and the back quad on each mouse release.
 */
using UnityEngine;

public class GiftMenu : Menu {
	private GUIQuad giftScreen;
	private GUIQuad giftButton;
	
	private GameObject giftMenu;
	
	public override void Init(MenuManager _manager) {
		manager = _manager;
		InitPrefabs();
	}
	
	public void InitAssets() {
		giftMenu = new GameObject();
		giftMenu.name = "giftMenu";
		giftMenu.transform.parent = manager.MenuHolder.transform;
		
		UpdateScreen();
		InitBackButton(giftMenu.transform);
		InitBackground(giftMenu.transform, backgroundTex);
		
		GUIQuads.Add(giftScreen = ((GameObject)Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		giftScreen.Init(giftMenu.transform, "GIFT_SCREEN", 
		GlobalData.isLiteVersion?(Texture2D)Resources.Load("Textures/Menu/buyScreen"):(Texture2D)Resources.Load("Textures/Menu/giftScreen"),
		SetPositionMiddle(0.5f, 0.5f, 33.333336f, 25f, giftScreen));
		
		// The button is parented to giftScreen and sits 1.65 units below its centre, at
		// popupItemDepth rather than the usual menu depth.
		giftButton = InitButton(giftScreen.transform, giftButton, quadPrefab,
		new Vector3(0 , -1.65f, 0), popupItemDepth, 9, 2,
		0.9f, 0.9f, true, "GIFT_BUTTON");
		
		AddText(giftButton.transform.position, 
		"GIFT", GlobalData.isLiteVersion?"Buy Ichi! ":"Gift Ichi!", GlobalData.Scale(34), 
		GUIItem.NormalTextColor, giftButton.transform);
	}
	
	public override void Update() {
		if(Input.GetMouseButtonUp(0)) {
			// The hit test uses popupItemDepth to match the depth the button was created at, while
			// back below uses menuItemDepth.
			if(giftButton.MouseTouch(GetPositionFromMouse(Input.mousePosition, popupItemDepth))) {
				if(GlobalData.isLiteVersion) {
					Debug.Log("BUY ICHI!");
				}
				else {
					Debug.Log("GIFT ICHI!");
				}
			}
			if(back.MouseTouch(GetPositionFromMouse(Input.mousePosition, menuItemDepth))) {
				// Back leads to SharedLevelsMenu, not the main menu.
				ToMenu(manager.GetComponent<SharedLevelsMenu>());
			}
		}
	}
	public override void Enable() {
		InitAssets();
		enabled = true;
	}
	
	public override void Disable() {
		DestroyAssets(giftMenu);
		enabled = false;
	}
}
