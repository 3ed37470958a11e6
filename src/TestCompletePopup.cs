/*
 * Offers to go back to editing the level or to publish it, showing its thumbnail, an editable name
 * and the user name. Init builds the tree once, Enable refreshes texts, thumbnail, button state
 * and vertical offset, and Update handles taps on the name field and the two buttons. Publish is
 * active only while LevelEditorMenu.LevelName is neither empty nor the "Tap here to change"
 * placeholder. It either sends the level to Database or, with no user name, opens UserNamePopup,
 * and in both cases saves the level locally.
 */
using UnityEngine;

public class TestCompletePopup : Menu
{
	private GUIQuad edit;
	private GUIQuad publish;
	private GUIQuad image;

	private GUIQuad background;

	private GameObject dash;

	private GameObject testCompletePopup;

	private int horizontal = 10;
	private int vertical = 2;

	private int horizontalBG = 24;
	private int verticalBG = 14;

	public override void Init(MenuManager _manager)
	{
		this.manager = _manager;
		testCompletePopup = new GameObject();
		testCompletePopup.name = "testCompletePopup";
		testCompletePopup.transform.parent = manager.PopupHolder.transform;

		InitPrefabs();

		UpdateScreen();

		this.edit = InitButton(testCompletePopup.transform, edit, quadPrefab, new Vector3(-1.22f, -1f, 0.0f), popupItemDepth, horizontal, vertical, 1.0f, 1.0f, true, "EDIT");
		AddText(edit.transform.position, "EDIT", "Back", GlobalData.Scale(34), GUIItem.NormalTextColor, edit.transform);

		this.publish = InitButton(testCompletePopup.transform, publish, quadPrefab, new Vector3(1.22f, -1f, 0.0f), popupItemDepth, horizontal, vertical, 1.0f, 1.0f, true, "PUBLISH");
		AddText(publish.transform.position, "PUBLISH", "Publish Level", GlobalData.Scale(34), GUIItem.NormalTextColor, publish.transform);

		InitPopupBackground(testCompletePopup.transform, horizontalBG, verticalBG, popupBackgroundDepth);

		this.GUIQuads.Add(this.image = ((GameObject)GameObject.Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		image.Init(testCompletePopup.transform, "image", SetPositionMiddle(0.5f, 0.5f, 6.0f, 4.6f, image));

		this.horiImageSides = this.vertImageSides = 7;
		InitImageRectangle(
			image,
			popup.transform.position - new Vector3(1.525f, -0.525f, 0.0f),
			7,
			7,
			image.transform.localScale.x,
			image.transform.localScale.y);
		this.image.Depth = popupItemDepth;

		InitTextField(testCompletePopup, 2);
		textField.SetPosition(textField.transform.position + new Vector3(0.93f, 1.008f, 0.0f));

		AddTextFieldText(
			new Vector3(1.45f, -0.15f, 0.0f),
			new Vector3(1.45f, 0.1f, 0.0f),
			new Vector3(1.0f, 0.1f, 0.0f));

		this.GUIQuads.Add(background = GUIItem.AddBackgroundSquare(testCompletePopup, 0));
		SetPositionMiddle(0.5f, 0.5f, 100.0f, 100.0f, background);
		this.background.Depth = backgroundDepth;

		dash = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GUI/DashLine"));
		dash.transform.position = popup.transform.position - new Vector3(0.0f, 0.5f, 0.5f);
		dash.transform.parent = this.testCompletePopup.transform;

	}

	public override void Update()
	{
		if (textMode)
		{
			UpdateText("LevelName");

			// This check reads LevelEditorMenu.LevelName, which is written only when text mode is
			// left, so the button state follows the last committed name. HighlightChilds(false)
			// with Touchable true is the active look.
			if (((LevelEditorMenu)manager.CurrentMenu).LevelName != "Tap here to change"
				&& ((LevelEditorMenu)manager.CurrentMenu).LevelName != string.Empty)
			{
				publish.HighlightChilds(false);
				publish.Touchable = true;
			}
			else
			{
				publish.HighlightChilds(true);
				publish.Touchable = false;
			}
		}

		if (Input.GetMouseButtonUp(0))
		{
			if (textField.MouseTouch(GetPositionFromMouse(Input.mousePosition, popupItemDepth)))
			{
				// Toggles text mode as in SavePopup: entering clears the placeholder, and leaving
				// commits the name to the editor.
				textMode = !textMode;

				if (textMode && GetText("LevelName") == "Tap here to change")
				{
					UpdateText("LevelName", string.Empty);
				}

				if (!textMode)
				{
					((LevelEditorMenu)manager.CurrentMenu).LevelName = GetText("LevelName");
				}
			}

			if (this.edit.MouseTouch(GetPositionFromMouse(Input.mousePosition, popupItemDepth)))
			{
				// Back resets the level and starts a manager transition with no target menu.
				GameManager.Instance.LevelSystem.ResetLevel();
				manager.StartTransition(null);
			}

			if (this.publish.MouseTouch(GetPositionFromMouse(Input.mousePosition, popupItemDepth)))
			{
				// CurrentPopup is cleared first, then replaced by whichever popup the branch below
				// opens.
				manager.CurrentPopup = null;
				
				// An empty user name sends the player to UserNamePopup instead of publishing.
				if (HandleData.UserName != string.Empty)
				{
					Database.Instance.PublishLevel(((LevelEditorMenu)MenuManager.Instance.CurrentMenu).LevelName);

					manager.CurrentPopup = manager.GetComponent<WaitingPopup>();
					manager.CurrentPopup.Enable();
					manager.GetComponent<WaitingPopup>().PublishLevel();
				}
				else
				{
					manager.CurrentPopup = manager.GetComponent<UserNamePopup>();
					manager.CurrentPopup.Enable();
				}

				// Saving runs after either branch, so the level is stored locally even when
				// publishing must wait for a user name.
				SaveLevel.SaveLevelToFolder(((LevelEditorMenu)manager.CurrentMenu).SaveIndex);
				SaveLevel.SaveLevelInfoToFolder(((LevelEditorMenu)manager.CurrentMenu).SaveIndex, ((LevelEditorMenu)manager.CurrentMenu).LevelName);
			}
		}
	}

	public override void Enable()
	{
		UpdateText("LevelName", ((LevelEditorMenu)manager.CurrentMenu).LevelName);
		UpdateText("UserName", HandleData.UserName);

		image.SetTexture(LevelData.TempThumb);

		// The same gating as in Update is applied here, so the button state is right before the
		// first frame.
		if (((LevelEditorMenu)manager.CurrentMenu).LevelName != "Tap here to change"
				&& ((LevelEditorMenu)manager.CurrentMenu).LevelName != string.Empty)
		{
			publish.HighlightChilds(false);
			publish.Touchable = true;
		}
		else
		{
			publish.HighlightChilds(true);
			publish.Touchable = false;
		}

		// In the lite build with ads, the banner is hidden and the popup root is shifted on y by
		// CAMERA_LITE_OFFSET. Otherwise the root goes back to the origin, undoing any earlier
		// shift.
		if (GlobalData.isLiteVersion && GlobalData.AdsEnabled)
		{
			GameManager.Instance.AdvertSystem.HideBanner();

			testCompletePopup.transform.position = new Vector3(0.0f, GlobalData.CAMERA_LITE_OFFSET, 0.0f);
		}
		else
		{
			testCompletePopup.transform.position = Vector3.zero;
		}

		// Touch bounds are 2 larger on each axis than the 10 by 2 button size, giving 12 by 4.
		edit.SetBoundsScale(new Vector3((float)(horizontal + 2), (float)(vertical + 2), 1.0f));
		publish.SetBoundsScale(new Vector3((float)(horizontal + 2), (float)(vertical + 2), 1.0f));

		base.Enable();
		dash.active = true;
	}

	public override void Disable()
	{
		dash.active = false;
		base.Disable();
	}
}
