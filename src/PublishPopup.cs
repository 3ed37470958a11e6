/*
 * Shows the result of publishing a level: its thumbnail, the publish code and a continue button
 * that goes back to UserLevelsMenu. Init builds the quads, text field, code box and dash line
 * once. Enable fills them from Code and the current LevelEditorMenu, saves the published level
 * info and adds one to the published count, so Code should be set before Enable. Disable sends the
 * editor back through BackToLevelEditor when it is in publish mode.
 */
using UnityEngine;

public class PublishPopup : Menu 
{
	private GUIQuad publish, image, codeBG, background;
	private GameObject dash;

	private int horizontal = 10, vertical = 2, horizontalBG = 24, verticalBG = 14; 
	/// <summary>
	/// Shown as the publish code; it stays '0000' until Code is set.
	/// </summary>
	private string code = "0000";
	private string message = string.Empty;
	private string postMessage = string.Empty;
	
	private GameObject publishPopup;
	
	public string Code 
	{
		get { return this.code; }
		set { code = value; }
	}
	
	public override void Init (MenuManager _manager) 
	{
		manager = _manager;
		publishPopup = new GameObject();
		publishPopup.name = "publishPopup";
		publishPopup.transform.parent = manager.PopupHolder.transform;
		
		InitPrefabs();
		UpdateScreen();
	
		publish = InitButton(publishPopup.transform, publish, quadPrefab,
			new Vector3(0,-1, 0), popupItemDepth, horizontal, vertical, 1, 1, true,
			"PUBLISH");
		AddText(publish.transform.position, "PUBLISH","Continue", GlobalData.Scale(34), GUIItem.NormalTextColor, publish.transform);
			
		InitPopupBackground(publishPopup.transform,
			horizontalBG, verticalBG, popupBackgroundDepth);
		
		GUIQuads.Add(image = ((GameObject)Instantiate(quadPrefab)).transform.
			GetComponent<GUIQuad>());
		GUIQuads.Add(codeBG = ((GameObject)Instantiate(quadPrefab)).transform.
			GetComponent<GUIQuad>());
		
		image.Init(publishPopup.transform, "image", 
			SetPositionMiddle(0.5f, 0.5f, 6, 4.6f, image));
		codeBG.Init(publishPopup.transform, "codeBG", 
			SetPositionMiddle(0.5f, 0.5f, 1, 1, codeBG));
		// codeBG only serves as an anchor. Its own renderer is hidden, and the image rectangle
		// built from its position below is what shows.
		codeBG.renderer.enabled = false;
		
		GUIQuads.Add(background = GUIItem.AddBackgroundSquare(publishPopup, 0));
		SetPositionMiddle(0.5f, 0.5f, 100, 100, background);
		background.Depth = backgroundDepth;
		
		InitTextField(publishPopup, 2);
		textField.SetPosition(textField.transform.position +
			new Vector3(0.93f, 1.008f, 0));
		AddTextFieldText(new Vector3(1.45f,-0.15f, 0), new Vector3(1.45f, 0.1f, 0),
			new Vector3(1, 0.1f, 0));
		
		// Init image
		horiImageSides = vertImageSides = 7;
		InitImageRectangle(image, popup.transform.position -
			new Vector3(1.525f, -0.525f, 0), horiImageSides, vertImageSides,
			image.transform.localScale.x, image.transform.localScale.y);
		image.Depth = popupItemDepth;
		
		dash = (GameObject)Instantiate(Resources.Load
			("Prefabs/GUI/DashLine"));
		dash.transform.position = popup.transform.position -
			new Vector3(0, 0.5f, 0.5f);
		dash.transform.parent = publishPopup.transform;
		
		// Publish code
		codeBG.transform.position = textField.transform.position +
			new Vector3(0.62f, -0.85f, 0);
		InitImageRectangle(codeBG, codeBG.transform.position,
			5, 1, 1,1);
		
		// InitImageRectangle appends to imageQuads, so the last entry belongs to the code box just
		// built. It is scaled by 1.25 and brought to item depth.
		imageQuads[imageQuads.Count - 1].SetScale(new Vector3(1.25f,1.25f,1));
		imageQuads[imageQuads.Count - 1].Depth = popupItemDepth;
		AddText(codeBG.transform.position, "PUBLISH_CODE", code,
			GlobalData.Scale(52), GUIItem.NormalTextColor, popup.transform);
		// ICHI CODE text
		AddText(popup.transform.position, "ICHI_CODE", "Code:",
			GlobalData.Scale(52), GUIItem.NormalTextColor, popup.transform);
		// The code text sits on its box, 3 units lower in z.
		UpdateText("PUBLISH_CODE", codeBG.transform.position - new Vector3(0,0,3));
		UpdateText("ICHI_CODE", popup.transform.position - new Vector3(0.55f, -0.22f, 0));
		UpdateText("ICHI_CODE", TextAnchor.MiddleLeft);
		UpdateText("ICHI_CODE", TextAlignment.Left);
	}

	public override void Update () 
	{
		if(Input.GetMouseButtonUp(0))
		{
			// continue
			if(publish.MouseTouch(GetPositionFromMouse(
			   Input.mousePosition, popupItemDepth))) 
            {
				BackToMenu();
            }
		}
	}
	
	/// <summary>
	/// Swaps in MessagePopup and enables it first, so its captions are reset before
	/// InitLevelMessage sets up a LEVEL prompt. The on-screen text breaks lines where the posted
	/// text uses spaces.
	/// </summary>
	private void PostMessage(string levelID) 
	{
		manager.CurrentPopup = manager.GetComponent<MessagePopup>();
        manager.CurrentPopup.Enable();
        message = "I just made an awesome level in Ichi!\nCheck out '" +
            ((LevelEditorMenu)manager.CurrentMenu).LevelName + "' (" + levelID + ")\nby " +
            HandleData.UserName;
        postMessage = "I just made an awesome level in Ichi! Check out '" +
            ((LevelEditorMenu)manager.CurrentMenu).LevelName + "' (" + levelID + ") by " +
            HandleData.UserName;
        manager.GetComponent<MessagePopup>().InitLevelMessage(message, postMessage);
	}
	
	private void BackToMenu()
	{
		ToMenu(manager.gameObject.GetComponent<UserLevelsMenu>());
	}
	
	public override void Enable() 
	{
		UpdateText("PUBLISH_CODE", code);
		UpdateText("LevelName", ((LevelEditorMenu)manager.CurrentMenu).LevelName);
		UpdateText("UserName", HandleData.UserName);
		image.SetTexture(LevelData.TempThumb);
		
		// Each Enable saves the publish info under the editor's save index and adds one to
		// LevelsPublished, so every showing counts as another published level.
		SaveLevel.SavePublishedLevelInfoToFolder(((LevelEditorMenu)manager.CurrentMenu).SaveIndex,
			((LevelEditorMenu)manager.CurrentMenu).LevelName, code);
		
		HandleData.LevelsPublished++;
		
		
		dash.active = true;
		
		// In the lite build with ads the popup is moved up to CAMERA_LITE_OFFSET on y; otherwise
		// it sits at the origin.
		if(GlobalData.isLiteVersion && GlobalData.AdsEnabled) {
			publishPopup.transform.position = new Vector3(0, GlobalData.CAMERA_LITE_OFFSET, 0);
		}
		else {
			publishPopup.transform.position = Vector3.zero;	
		}
		
		publish.SetBoundsScale(new Vector3(horizontal + 2, vertical + 2, 1));
		
		base.Enable();
	}
	
	public override void Disable() 
	{
		// Leaving the popup returns the level editor from publish mode before the dash line and
		// the rest are hidden.
		if(LevelEditorManager.Instance.GetComponent<LevelEditorMenu>().PublishMode) {
            LevelEditorManager.Instance.GetComponent<LevelEditorMenu>().BackToLevelEditor();
		}
		dash.active = false;
		base.Disable();
	}
}
