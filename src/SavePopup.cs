/*
 * Asks whether to save the level being edited, showing its thumbnail, an editable name and the
 * user name. Init builds the popup tree once, Enable refreshes the texts and thumbnail from
 * LevelEditorMenu and LevelData.TempThumb, and Update handles taps. Both buttons go to
 * UserLevelsMenu, and only Save writes the level and its info through SaveLevel. Every cast
 * assumes manager.CurrentMenu is a LevelEditorMenu and throws InvalidCastException otherwise.
 */
using UnityEngine;

public class SavePopup : Menu
{
	private GUIQuad save;
	private GUIQuad quit;
	private GUIQuad image;

	private GUIQuad background;

	private GameObject dash;

	private GameObject savePopup;

	private int horizontal = 10;
	private int vertical = 2;

	private int horizontalBG = 24;
	private int verticalBG = 14;

	public override void Init(MenuManager _manager)
	{
		// All assets are created here once and kept, so Enable and Disable only refresh them and
		// toggle the dash line.
		this.manager = _manager;
		savePopup = new GameObject();
		savePopup.name = "savePopup";
		savePopup.transform.parent = manager.PopupHolder.transform;

		InitPrefabs();

		UpdateScreen();

		this.save = InitButton(savePopup.transform, save, quadPrefab, new Vector3(-1.22f, -1f, 0.0f), popupItemDepth, horizontal, vertical, 1.0f, 1.0f, true, "SAVE");
		AddText(save.transform.position, "SAVE", "Save", GlobalData.Scale(34), GUIItem.NormalTextColor, save.transform);

		this.quit = InitButton(savePopup.transform, quit, quadPrefab, new Vector3(1.22f, -1f, 0.0f), popupItemDepth, horizontal, vertical, 1.0f, 1.0f, true, "QUIT");
		AddText(quit.transform.position, "QUIT", "Do not save", GlobalData.Scale(34), GUIItem.NormalTextColor, quit.transform);

		InitPopupBackground(savePopup.transform, horizontalBG, verticalBG, popupBackgroundDepth);

		this.GUIQuads.Add(this.image = ((GameObject)GameObject.Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		image.Init(savePopup.transform, "image", SetPositionMiddle(0.5f, 0.5f, 6.0f, 4.6f, image));

		this.horiImageSides = this.vertImageSides = 7;
		InitImageRectangle(
			image,
			popup.transform.position - new Vector3(1.525f, -0.525f, 0.0f),
			7,
			7,
			image.transform.localScale.x,
			image.transform.localScale.y);
		this.image.Depth = popupItemDepth;

		InitTextField(savePopup, 2);
		textField.SetPosition(textField.transform.position + new Vector3(0.93f, 1.008f, 0.0f));

		AddTextFieldText(
			new Vector3(1.45f, -0.15f, 0.0f),
			new Vector3(1.45f, 0.1f, 0.0f),
			new Vector3(1.0f, 0.1f, 0.0f));

		this.GUIQuads.Add(background = GUIItem.AddBackgroundSquare(savePopup, 0));
		SetPositionMiddle(0.5f, 0.5f, 100.0f, 100.0f, background);
		this.background.Depth = backgroundDepth;

		dash = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GUI/DashLine"));
		dash.transform.position = popup.transform.position - new Vector3(0.0f, 0.5f, 0.5f);
		dash.transform.parent = this.savePopup.transform;

	}

	public override void Update()
	{
		if (textMode)
		{
			// While text mode is on, the name text is refreshed every frame.
			UpdateText("LevelName");
		}

		if (Input.GetMouseButtonUp(0))
		{
			if (textField.MouseTouch(GetPositionFromMouse(Input.mousePosition, popupItemDepth)))
			{
				// Each tap on the field toggles text mode. Entering it clears the "Tap here to
				// change" placeholder, and leaving it copies the typed name into
				// LevelEditorMenu.LevelName.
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

			if (this.save.MouseTouch(GetPositionFromMouse(Input.mousePosition, popupItemDepth)))
			{
				// Saves under the editor's SaveIndex with its LevelName, which changes only when
				// text mode is left, so a name still being typed is not included.
				SaveLevel.SaveLevelToFolder(((LevelEditorMenu)manager.CurrentMenu).SaveIndex);
				SaveLevel.SaveLevelInfoToFolder(((LevelEditorMenu)manager.CurrentMenu).SaveIndex,((LevelEditorMenu)manager.CurrentMenu).LevelName);
				ToMenu(manager.GetComponent<UserLevelsMenu>());
			}

			if (this.quit.MouseTouch(GetPositionFromMouse(Input.mousePosition, popupItemDepth)))
			{
				ToMenu(manager.GetComponent<UserLevelsMenu>());
			}
		}
	}

	public override void Enable()
	{
		UpdateText("LevelName", ((LevelEditorMenu)manager.CurrentMenu).LevelName);
		UpdateText("UserName", HandleData.UserName);

		// The popup always starts outside text mode, so the first tap on the field enters it.
		textMode = false;

		image.SetTexture(LevelData.TempThumb);

		base.Enable();
		dash.active = true;
	}

	public override void Disable()
	{
		dash.active = false;
		base.Disable();
	}
}
