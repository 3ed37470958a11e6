/*
 * Runs one reusable modal popup that is set up differently for each use: a download score report,
 * an offer to buy shared levels, a level removal prompt, success notices and Facebook post
 * prompts. Init creates every quad and text entry once. Enable puts back the positions, depths,
 * click bounds and neutral captions. One of the Init...Message methods then disables the parts it
 * does not need and rewrites the texts, as PublishPopup.PostMessage does right after Enable.
 * Update reads back the button captions and fbMessage to decide what a click does.
 */
using UnityEngine;

public class MessagePopup : Menu 
{
	private GUIQuad close, apply, background;
	private GameObject dash;
	
	// Scoring
	private GUIQuad points;
	private GUITextQuad scoreTotal, scoreDiff;
	
	// Unlock shared levels
	private GUIQuad unlockShared, restoreUnlocks;
	
	// Facebook message
	private GUIQuad facebookIcon;
	private string postMessage;
	
	private GameObject messagePopup;
	/// <summary>
	/// Picks which Facebook call apply makes and which menu a click on close returns to; it is set
	/// only by InitFacebookMessage.
	/// </summary>
	private FacebookMessage fbMessage;
	
	/// <summary>
	/// Buttons are 10 by 2 grid units and the background is 24 by 12. Enable adds 2 to each button
	/// size to get the click bounds of close and apply.
	/// </summary>
	private int horizontal = 10, vertical = 2, horizontalBG = 24, verticalBG = 12; 
	
	public override void Init (MenuManager _manager) 
	{
		manager = _manager;
		// A fresh parent under the manager's popup holder, so every element created below is
		// grouped and moves with it.
		messagePopup = new GameObject();
		messagePopup.name = "messagePopup";
		messagePopup.transform.parent = manager.PopupHolder.transform;
		
		InitPrefabs();
		UpdateScreen();
	
		close = InitButton(messagePopup.transform, close, quadPrefab,
			new Vector3(0,-0.88f, 0), errorPopupItemDepth, horizontal, vertical, 1, 1, true,
			"CLOSE");
		AddText(close.transform.position, "CLOSE", "Close", GlobalData.Scale(34), GUIItem.NormalTextColor, close.transform);
			
		// Apply starts at the same spot as close. The two-button messages later shift them 1.22
		// apart each way, and the single-button messages disable apply.
		apply = InitButton(messagePopup.transform, apply, quadPrefab,
			new Vector3(0,-0.88f, 0), errorPopupItemDepth, horizontal, vertical, 1, 1, true,
			"APPLY");
		AddText(apply.transform.position, "APPLY", "Apply", GlobalData.Scale(34), GUIItem.NormalTextColor, apply.transform);
			
		InitPopupBackground(messagePopup.transform,
			horizontalBG, verticalBG, errorPopupBackgroundDepth);
	
		// Points
		GUIQuads.Add(points = ((GameObject)Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
        points.Init(messagePopup.transform, "points", (Texture2D)Resources.Load("Textures/Menu/Points"),
			SetPositionMiddle(0.5f, 0.5f, 4, 4, points));
		// This comes after InitPopupBackground because it and the items below are placed at
		// offsets from popup's position.
		points.SetPosition(popup.transform.position + new Vector3(-0.4f, 0.8f, 0));
		points.Depth = errorPopupItemDepth;
		
		// Facebook message
		GUIQuads.Add(facebookIcon = ((GameObject)Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		facebookIcon.Init(messagePopup.transform, "facebook", (Texture2D)Resources.Load("Textures/Menu/facebook"), 
			SetPositionMiddle(0.5f, 0.5f, 4, 4, facebookIcon));
		facebookIcon.SetPosition(popup.transform.position + new Vector3(0, 0.85f, 0));
		facebookIcon.Depth = errorPopupItemDepth;
		
		// Unlock shared
		unlockShared = InitButton(messagePopup.transform, unlockShared, quadPrefab,
			popup.transform.position + new Vector3(0,0.9f,0), errorPopupItemDepth, 22, 1, 1, 1, true,
			"UNLOCK_SHARED");
		AddText(unlockShared.transform.position, "UNLOCK_SHARED", "Unlock all levels -", GlobalData.Scale(34), GUIItem.NormalTextColor, unlockShared.transform);
		// The label is anchored to its right edge. Enable moves it 2.1 left of the button centre
		// and moves the points label 0.67 right, so the two texts read as one line.
		UpdateText("UNLOCK_SHARED", TextAnchor.MiddleRight);
		UpdateText("UNLOCK_SHARED", TextAlignment.Left);
		
		AddText(unlockShared.transform.position, "UNLOCK_SHARED_POINTS", "Get 250", GlobalData.Scale(34), GUIItem.SCORE_COLOR_DARK, unlockShared.transform);
		UpdateText("UNLOCK_SHARED_POINTS", TextAnchor.MiddleRight);
		UpdateText("UNLOCK_SHARED_POINTS", TextAlignment.Left);
		
		// A points icon, scaled 1.2, sits 1.95 left of the unlock button's centre.
		unlockShared.AddChild(childQuadPrefab, (Texture2D)Resources.Load("Textures/Menu/Points"), 1.2f, new Vector3(-1.95f, 0,0));
		
		// Restore unlocks
		restoreUnlocks = InitButton(messagePopup.transform, restoreUnlocks, quadPrefab,
			popup.transform.position + new Vector3(0,0f,0), errorPopupItemDepth, 22, 1, 1, 1, true,
			"RESTORE_UNLOCKS");
		AddText(restoreUnlocks.transform.position, "RESTORE_UNLOCKS", "Restore purchase", GlobalData.Scale(34), GUIItem.NormalTextColor, restoreUnlocks.transform);
		
		GUIQuads.Add(background = GUIItem.AddBackgroundSquare(messagePopup, 0));
		// A 100 by 100 square at backgroundDepth sits behind the popup.
		SetPositionMiddle(0.5f, 0.5f, 100, 100, background);
		background.Depth = backgroundDepth;
		
		// Text
		AddText(popup.transform.position, "MESSAGE", "Message", GlobalData.Scale(28), GUIItem.NormalTextColor, popup.transform);
		AddText(popup.transform.position, "RATETAG", "RateTag", GlobalData.Scale(23), GUIItem.NormalTextColor, popup.transform);
		
		AddText(points.transform.position + new Vector3(0.5f, 0,0), "SCORE", "0", 
		GlobalData.Scale(38), GUIItem.SCORE_COLOR_DARK, points.transform);
		// AddText appends to textQuads, so the last entry is the quad just made. The same lookup
		// fetches the animation quad further down.
		scoreTotal = textQuads[textQuads.Count - 1];
		UpdateText("SCORE", TextAnchor.MiddleLeft);
		// The ScoreAnimation on the score text gets SCORE_ANIM as its second quad.
		// InitScoreMessage later sets the score text and calls UpdateScore on this component.
		ScoreAnimation tempScoreAnimation = scoreTotal.TextQuad.AddComponent<ScoreAnimation>();
        tempScoreAnimation.TextQuad = scoreTotal;

		AddText(points.transform.position + new Vector3(0.5f, 0,0), "SCORE_ANIM", string.Empty,
		GlobalData.Scale(38), GUIItem.SCORE_ANIM_COLOR_DARK, points.transform);
		UpdateText("SCORE_ANIM", TextAnchor.MiddleLeft);
		tempScoreAnimation.AnimationQuad = textQuads[textQuads.Count - 1];
		
		// The dash line is a plain GameObject outside GUIQuads, placed 0.4 below popup and 0.5
		// lower in z. Enable and Disable show and hide it by hand.
		dash = (GameObject)Instantiate(Resources.Load("Prefabs/GUI/DashLine"));
		dash.transform.position = popup.transform.position -
			new Vector3(0, 0.4f, 0.5f);
		dash.transform.parent = messagePopup.transform;
	}

	public override void Update () 
	{
		// Only a left-button release is handled. Each button is hit-tested separately against the
		// mouse point at errorPopupItemDepth, and the checks do not exclude each other.
		if(Input.GetMouseButtonUp(0))
		{
			// close
			if(close.MouseTouch(GetPositionFromMouse(
			Input.mousePosition, errorPopupItemDepth)))
			{
				// An apply caption of 'Post message' marks a Facebook prompt. A close caption of
				// 'Continue' is set only by InitPurchaseSuccessful.
				if(GetText("APPLY") == "Post message")
				{
					// A cancelled level share leaves the editor as the posted one does.
					if(fbMessage == FacebookMessage.LEVEL)
					{
						((LevelEditorMenu)MenuManager.Instance.CurrentMenu).BackToLevelEditor();
						ToMenu(manager.gameObject.GetComponent<UserLevelsMenu>());
					}
					else
					{
						ToMenu(manager.gameObject.GetComponent<SharedLevelsMenu>());
					}
				}
				else if(GetText("CLOSE") == "Continue") {
					ToMenu(manager.gameObject.GetComponent<MainMenu>());
				}
				else {
					// Every other message just closes the popup by clearing the manager's current
					// popup.
					manager.CurrentPopup = null;
				}
			}
			
			// apply
			if(apply.MouseTouch(GetPositionFromMouse(
			Input.mousePosition, errorPopupItemDepth)))
			{
				if(GetText("APPLY") == "Post message")
				{
					switch(fbMessage)
					{
					// A rating post goes back to SharedLevelsMenu. A level post sends a screenshot
					// post, leaves the editor and goes to UserLevelsMenu.
					case FacebookMessage.RATING:
						GameManager.Instance.FacebookSystem.PostRating(postMessage);
						ToMenu(manager.gameObject.GetComponent<SharedLevelsMenu>());
						break;
					case FacebookMessage.LEVEL:
						GameManager.Instance.FacebookSystem.PostScreenshot(postMessage);
						((LevelEditorMenu)MenuManager.Instance.CurrentMenu).BackToLevelEditor();
						ToMenu(manager.gameObject.GetComponent<UserLevelsMenu>());
						
						break;
					}
				}
				else if(GetText("APPLY") == "Remove")
				{
					// 'Remove' is the published case. The level is deleted from the database by
					// the code from UserLevelsMenu.LevelCode, then WaitingPopup replaces this
					// popup and runs its DeleteLevel. Any other caption, such as 'Delete', removes
					// the level through UserLevelsMenu.RemoveLevel and closes the popup.
					Database.Instance.DeleteLevel(
			        	((UserLevelsMenu)manager.CurrentMenu).LevelCode());
					
					manager.CurrentPopup =
			        manager.gameObject.GetComponent<WaitingPopup>();
			            manager.CurrentPopup.Enable();
					manager.gameObject.GetComponent<WaitingPopup>().DeleteLevel();
				}
				else
				{
					((UserLevelsMenu)manager.CurrentMenu).RemoveLevel();
					manager.CurrentPopup = null;
				}
			}
			
			// Unlock shared
			if (unlockShared.MouseTouch(GetPositionFromMouse
				(Input.mousePosition, errorPopupItemDepth))) 
			{
				// The waiting popup replaces this one only if the purchase request for
				// 'inapp_shared' returns true; otherwise the click changes nothing.
				if (GameManager.Instance.InAppPurchaseSystem.RequestProductPurchase("inapp_shared")){
					MenuManager.Instance.CurrentPopup = MenuManager.Instance.gameObject.GetComponent<WaitingPopup>();
					MenuManager.Instance.CurrentPopup.Enable();
				}
			}
			
			// Restore unlocks
			if (restoreUnlocks.MouseTouch(GetPositionFromMouse
				(Input.mousePosition, errorPopupItemDepth))) 
			{
				// The same as the purchase branch, but it starts a restore of earlier
				// transactions.
				if (GameManager.Instance.InAppPurchaseSystem.RequestRestoreTransactions()){
					MenuManager.Instance.CurrentPopup = MenuManager.Instance.gameObject.GetComponent<WaitingPopup>();
					MenuManager.Instance.CurrentPopup.Enable();
				}
			}
		}
	}
	
	/// <summary>
	/// downloadCount is the new total of downloads, and points earned are its difference from the
	/// stored HandleData.TotalDownloads. For example, stored 10 and new 13 gives 'played 3 times'
	/// and '3 points'. A difference of 1 or less, including 0 or a negative value, shows the
	/// single-play text.
	/// </summary>
	public void InitScoreMessage(int downloadCount)
	{
		unlockShared.Disable();
		restoreUnlocks.Disable();
		apply.Disable();
		facebookIcon.Disable();
		
		// MESSAGE
		if((downloadCount - HandleData.TotalDownloads) > 1) {
			UpdateText("MESSAGE", "Your levels have been played " +
				(downloadCount - HandleData.TotalDownloads) + " times.\nYou earned " +
				(downloadCount - HandleData.TotalDownloads) + " points.");
		}
		else {
			UpdateText("MESSAGE", "One of your levels has been played.\nYou earned a point.");
		}
		
		// Score
		HandleData.TotalDownloads = downloadCount;
		HandleData.CurrentDownloads = downloadCount - HandleData.DeletedDownloads;
		HandleData.SaveGame();
		// The text starts at the previous score before ScoreAnimation.UpdateScore is called on the
		// attached component.
		scoreTotal.TextComponent.text = HandleData.PreviousScore.ToString();
		scoreTotal.TextQuad.GetComponent<ScoreAnimation>().UpdateScore();
		
		// The main menu's score label is refreshed only while MainMenu is the current menu.
		if (MenuManager.Instance.CurrentMenuName == "MainMenu") {
            ((MainMenu)MenuManager.Instance.CurrentMenu).ScoreText.UpdateText(HandleData.Score.ToString());
        }
		
	}
	
	/// <summary>
	/// Keeps unlockShared and restoreUnlocks. MESSAGE moves to y 0.45, between restoreUnlocks at
	/// popup height and unlockShared 0.9 above it.
	/// </summary>
	public void InitBuySharedMessage()
	{
		scoreTotal.Disable();
		points.Disable();
		apply.Disable();
		facebookIcon.Disable();
		UpdateText("MESSAGE", "Or, if already bought:");
		UpdateText("MESSAGE", new Vector3(0, 0.45f, errorPopupItemDepth));
		
	}
	
	/// <summary>
	/// published sets the wording and the apply caption. With published true and level 'A', the
	/// text asks to remove 'A' from the server and apply reads 'Remove', which Update sends to a
	/// server delete. With false it reads 'delete' and 'Delete'.
	/// </summary>
	public void InitRemoveLevelMessage(bool published, string levelName)
	{
		unlockShared.Disable();
		restoreUnlocks.Disable();
		scoreTotal.Disable();
		points.Disable();
		facebookIcon.Disable();
		UpdateText("MESSAGE", "Are you sure you want to " +
			(published ? "remove" : "delete") + "\n'" + levelName + "'" +
			(published ? "\nfrom the server?" : "?"));
		UpdateText("MESSAGE", new Vector3(0, 0.45f, errorPopupItemDepth));
		
		UpdateText("CLOSE", "Cancel");
		UpdateText("APPLY", (published ? "Remove" : "Delete"));
		// The shift is relative, so it relies on Enable having just put both buttons back at the
		// shared centre.
		close.SetPosition(close.transform.position - new Vector3(1.22f, 0, 0));
		apply.SetPosition(apply.transform.position + new Vector3(1.22f, 0, 0));
	}
	
	public void InitRemoveSuccessful()
	{
		unlockShared.Disable();
		restoreUnlocks.Disable();
		scoreTotal.Disable();
		points.Disable();
		facebookIcon.Disable();
		apply.Disable();
		UpdateText("MESSAGE", "Your level was successfully removed\nfrom the server!");
		UpdateText("MESSAGE", new Vector3(0, 0.45f, errorPopupItemDepth));
		// Only close stays active. Its caption is reset to 'Close' so that Update just dismisses
		// the popup.
		UpdateText("CLOSE", "Close");
	}
	
	public void InitPurchaseSuccessful(string message) 
	{
		unlockShared.Disable();
		restoreUnlocks.Disable();
		scoreTotal.Disable();
		points.Disable();
		facebookIcon.Disable();
		apply.Disable();
		UpdateText("MESSAGE", message);
		UpdateText("MESSAGE", new Vector3(0, 0.45f, errorPopupItemDepth));
		// The 'Continue' caption makes Update's close branch go to MainMenu instead of only
		// closing.
		UpdateText("CLOSE", "Continue");
	}
	
	public void InitRateMessage(string text, string _postMessage, bool twoTags) 
	{
		InitFacebookMessage(text, _postMessage, FacebookMessage.RATING);
		
		// RATETAG
		if(twoTags) {
			UpdateText("MESSAGE", string.Empty);
        	UpdateText("RATETAG", text);
        	UpdateText("RATETAG", popup.transform.position + new Vector3(0, 0.1325f, 0.25f));
		}
	}
	
	public void InitLevelMessage(string text, string _postMessage) 
	{
		InitFacebookMessage(text, _postMessage, FacebookMessage.LEVEL);
	}
	
	/// <summary>
	/// Stores the post text and kind for Update. facebookIcon and apply stay enabled, and the 'Post
	/// message' caption is what Update checks for.
	/// </summary>
	private void InitFacebookMessage(string text, string _postMessage, FacebookMessage _fbMessage) 
	{
		postMessage = _postMessage;
		fbMessage = _fbMessage;
		unlockShared.Disable();
		restoreUnlocks.Disable();
		scoreTotal.Disable();
		points.Disable();
		
		UpdateText("MESSAGE", text);
        UpdateText("MESSAGE", popup.transform.position + new Vector3(0, 0.1425f, 0.25f));
		
		UpdateText("CLOSE", "Cancel");
		UpdateText("APPLY", "Post message");
		close.SetPosition(close.transform.position - new Vector3(1.22f,0,0));
		apply.SetPosition(apply.transform.position + new Vector3(1.22f,0,0));
	}
	
	public override void Disable() 
	{
		// Hides the dash line by hand before the base class disables the rest.
		dash.active = false;
		base.Disable();
	}
	
	/// <summary>
	/// Rebuilds the layout each time the popup is shown. Each quad is centred, then given the same
	/// offsets as in Init, so shifts made for an earlier message, such as the 1.22 button split,
	/// are undone.
	/// </summary>
	public override void Enable() 
	{
		UpdateScreen();
		dash.active = true;
		close.SetPosition(SetPositionMiddle(0.5f, 0.5f, 1, 1, close));
		apply.SetPosition(SetPositionMiddle(0.5f, 0.5f, 1, 1, apply));
		unlockShared.SetPosition(SetPositionMiddle(0.5f, 0.5f, 1, 1, unlockShared));
		restoreUnlocks.SetPosition(SetPositionMiddle(0.5f, 0.5f, 1, 1, restoreUnlocks));
		popup.SetPosition(SetPositionMiddle(0.5f, 0.5f, 1, 1, popup));
		dash.transform.position = popup.transform.position -
			new Vector3(0, 0.4f, 0.5f);
		points.SetPosition(popup.transform.position + new Vector3(-0.4f, 0.8f, 0));
		facebookIcon.SetPosition(popup.transform.position + new Vector3(0, 0.9f, 0));
		
		close.SetPosition(close.transform.position + new Vector3(0, -0.88f, 0));
		apply.SetPosition(apply.transform.position + new Vector3(0,-0.88f,0));
		unlockShared.SetPosition(unlockShared.transform.position + new Vector3(0,0.9f,0));
		restoreUnlocks.SetPosition(restoreUnlocks.transform.position + new Vector3(0,0f,0));
		
		close.Depth = errorPopupItemDepth;
		apply.Depth = errorPopupItemDepth;
		points.Depth = errorPopupItemDepth;
		facebookIcon.Depth = errorPopupItemDepth;
		popup.Depth = errorPopupBackgroundDepth;
		
		// Click bounds are 12 by 4 for close and apply, and 24 by 3 for the two wide buttons.
		close.SetBoundsScale(new Vector3(horizontal + 2, vertical + 2, 1));
		apply.SetBoundsScale(new Vector3(horizontal + 2, vertical + 2, 1));
		unlockShared.SetBoundsScale(new Vector3(24, 3, 1));
		restoreUnlocks.SetBoundsScale(new Vector3(24, 3, 1));
		
		UpdateText("MESSAGE", popup.transform.position);
		UpdateText("CLOSE", close.transform.position);
		UpdateText("APPLY", apply.transform.position);
		UpdateText("UNLOCK_SHARED", unlockShared.transform.position - new Vector3(2.1f, 0, 0));
		UpdateText("UNLOCK_SHARED_POINTS", unlockShared.transform.position + new Vector3(0.67f, 0, 0));
		UpdateText("RESTORE_UNLOCKS", restoreUnlocks.transform.position);
		// Captions go back to 'Close', an empty apply and an empty rate tag. The message setup
		// that follows rewrites them, and Update branches on them.
		UpdateText("CLOSE", "Close");
		UpdateText("APPLY", string.Empty);
		UpdateText("RATETAG", string.Empty);
		
		base.Enable();	
	}
	
	/// <summary>
	/// RATING posts through PostRating, and LEVEL posts a screenshot through PostScreenshot.
	/// </summary>
	private enum FacebookMessage
	{
		RATING,
		LEVEL
	}
}
