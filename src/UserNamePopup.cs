using System;
using System.Collections;
using UnityEngine;


/// <summary>
/// Popup that takes a player name, asks the server whether it is taken, and then either publishes
/// the current editor level or opens the rating popup.
/// </summary>
public class UserNamePopup : Menu
{
	GUIQuad enter;
	GUIQuad close;
    GUIQuad background;

    GameObject dash;
    GameObject userNamePopup;

    WWW www;
	WWWForm form;

    /// <summary>
    /// While true, Update ignores typing and clicks, so only one name check runs at a time; it is
    /// cleared when the name is taken or the popup is enabled again.
    /// </summary>
    bool verifyingName = false;

    int horizontal = 10;
    int vertical = 2;

    int horizontalBG = 23;
    int verticalBG = 11;


    string baseURL = "http://levels.example/php/";
    string nameExistsURL = "name_exists.php";	// Check if name that you pass by ALREADY exists else pass

	public UserNamePopup ()
	{

	}

	public override void Init (MenuManager _manager)
	{
        // Generate gameobject and addchild to the manager
        manager = _manager;

        userNamePopup = new GameObject();
        userNamePopup.name = "userNamePopup";
        userNamePopup.transform.parent = manager.PopupHolder.transform;

        // Set keyLimit for name
        keyLimit = 15;

        InitPrefabs();

		UpdateScreen ();
        // Initialize all quads and text
		close = InitButton (userNamePopup.transform, close, quadPrefab, new Vector3 (-1.22f, -0.8f, 0.0f), popupItemDepth, horizontal, vertical, 1.0f, 1.0f,  true, "CLOSE");
		AddText (close.transform.position, "CLOSE", "Edit mode", GlobalData.Scale(34), GUIItem.NormalTextColor, close.transform);

		enter = InitButton( userNamePopup.transform, enter, quadPrefab, new Vector3 (1.22f, -0.8f, 0.0f), popupItemDepth, horizontal, vertical, 1.0f, 1.0f, true, "ENTER");
		AddText (enter.transform.position, "ENTER", "Continue", GlobalData.Scale(34), GUIItem.NormalTextColor, enter.transform);

        // Initialize popup background for all text items
        InitPopupBackground(userNamePopup.transform, horizontalBG, verticalBG, popupBackgroundDepth);


        // Initialize background
        GUIQuads.Add (background = GUIItem.AddBackgroundSquare (userNamePopup, 0));
        SetPositionMiddle(0.5f, 0.5f, 100f, 100f, background);
		background.Depth = backgroundDepth;


		InitTextField (userNamePopup, 1);
      	textField.SetPosition(textField.transform.position + new Vector3(0.0f, 0.5f, 0.0f));
      	textField.Depth = errorPopupItemDepth;

       

        AddTextFieldText();

        // Initialize dashline texture
        dash = (GameObject)GameObject.Instantiate (Resources.Load ("Prefabs/GUI/DashLineSmall"));
		dash.transform.position = popup.transform.position - new Vector3(0.0f, 0.3f, 0.5f);
        dash.transform.parent = userNamePopup.transform;


        // Add other text
        AddText(popup.transform.position + new Vector3(0.0f, 1.0f, 0.0f), "ENTER_NAME", "Enter your name:", GlobalData.Scale(34), GUIItem.NormalTextColor, popup.transform);
		AddText (popup.transform.position, "EXISTS", "Already exists!", GlobalData.Scale(34), Color.red, popup.transform);

		// Turn this text off for now
		UpdateText ("EXISTS", GUIItem.NO_COLOR);
	}

	public override void Update ()
	{
		if (!verifyingName)
		{
			// Typing is read every frame into the "CODE" text, which is also the value sent to the
			// server and stored as the user name.
			UpdateUserName("CODE");

            // Adjust so that iphone and ipad work the same
            if (Input.GetMouseButtonUp(0))
            {
                
                // Both buttons are hit-tested at errorPopupItemDepth, the depth Enable gives them;
                // a different depth here would miss the buttons.
                if (enter.MouseTouch(GetPositionFromMouse(Input.mousePosition, errorPopupItemDepth)))
                {   
                    CheckUserName();
                }
                if (close.MouseTouch(GetPositionFromMouse(Input.mousePosition, errorPopupItemDepth)))
                {
                    manager.CurrentPopup = null;

                    // Mini hack
                    LevelEditorManager.Instance.GetComponent<LevelEditorMenu>().BackToLevelEditor();
                }
            }
        }
	}

	/// <summary>
	/// Blocks input and disables both buttons before sending, so a second Enter press or a Close
	/// cannot act while the request is pending.
	/// </summary>
	void CheckUserName()
	{
		// Turn on the flag
		verifyingName = true;

		UpdateText ("EXISTS", "Verifying name...");
		UpdateText ("EXISTS", GUIItem.NormalTextColor);

		// Disable both buttons
		close.Highlight (true);
		close.Touchable = false;
		enter.Highlight (true);
		enter.Touchable = false;

		// Send post request to the server
		form = new WWWForm ();
		// An empty or whitespace-only name is sent as is; nothing here rejects it.
		form.AddField ("user_id", GetText ("CODE"));
		www = new WWW (baseURL + nameExistsURL, form);
		StartCoroutine (UserNameExists (www));
	}


	private IEnumerator UserNameExists(WWW _www)
	{
		// Waits for the request to finish without blocking the frame loop.
		yield return _www;
		
		int count;
		if (_www.error == null && int.TryParse (_www.text, out count)) 
		{
			// The server replies with a count; 1 or more means taken. A reply that is not an
			// integer is handled as a failed request below.
			if (count >= 1)
			{
				UpdateText ("EXISTS", Color.red);
				UpdateText ("EXISTS", "Already exists!");

				verifyingName = false;
				
				// Enable close button
				close.Highlight (false);
				close.Touchable = true;
				
				enter.Highlight (false);
				enter.Touchable = true;

			} 
			else
			{
                // Then publish
                if (manager.CurrentMenuName == "LevelEditorMenu")
                {
                    PublishLevel();
                }
                else
                {
                    RateLevel();
                }
            }
		}
		else 
		{
			Debug.LogError (_www.error);
			
			// On a network error or a reply that is not a count the input stays blocked, and
			// control passes to the error popup instead.
			manager.CurrentPopup = GetComponent<ErrorPopup>();
			((ErrorPopup)manager.CurrentPopup).SetError(ErrorPopup.Error.PUBLISH_FAILED);
			manager.CurrentPopup.Enable();
		}
	}

    void RateLevel()
    {
        HandleData.UserName = GetText("CODE");
        Database.Instance.SetUsername();

        MenuManager.Instance.CurrentPopup = MenuManager.Instance.gameObject.GetComponent<RateTagPopup>();
        MenuManager.Instance.CurrentPopup.Enable();
    }

    void PublishLevel()
    {
        HandleData.UserName = GetText("CODE");
        Database.Instance.SetUsername();
        Database.Instance.PublishLevel(((LevelEditorMenu)MenuManager.Instance.CurrentMenu).LevelName);

        // The upload is started before the waiting popup is shown; PublishLevel on the popup must
        // follow Enable, because Enable resets the waiting text and flag.
        manager.CurrentPopup = manager.GetComponent<WaitingPopup>();
        manager.CurrentPopup.Enable();

        manager.GetComponent<WaitingPopup>().PublishLevel();
    }


    /// <summary>
    /// Applies this frame's typed characters to the text with the given id; several keys in one
    /// frame are handled in order.
    /// </summary>
    public void UpdateUserName(string id)
    {
        for (int i = 0; i < Input.inputString.Length; i ++)
        {
            c = Input.inputString[i];
            if (c == "\b"[0])
            {
                //"back"
                if (GetTextLength(id) != 0)
                    UpdateText(id, GetText(id).Substring(0,GetTextLength(id) - 1));
            }
            else if (( c == "\n"[0]) || (c == "\r"[0]))
            {
                // Enter or Return submits like the Enter button; the rest of this frame's keys are
                // dropped and verifyingName blocks further input from the next frame.
                CheckUserName();
                break;
            }
            else if (c == "'"[0] || c == "\""[0] || c == "\\"[0] || c == "/"[0]) // At least ' does not work on server, so don't allow it.
            {
                // Don't allow ' thing
            }
            else if (GetText(id).Length < keyLimit)
            {
                // Only letters, digits and whitespace are accepted, and only while the text is
                // shorter than keyLimit, 15 characters.
                if (Char.IsLetterOrDigit(c) || Char.IsWhiteSpace(c))
                    UpdateText(id, GetText(id) + c);
            }
        }
    }


    public override void Enable ()
	{
        dash.active = true;

        base.Enable();

        verifyingName = false;


		UpdateText ("EXISTS", GUIItem.NO_COLOR);
		UpdateScreen ();
        // Re-centres the buttons from scratch before the offsets below are added, so repeated
        // Enable calls do not keep moving them.
        enter.transform.position = SetPositionMiddle(0.5f, 0.5f, 1f, 1f, enter);

        close.transform.position = SetPositionMiddle(0.5f, 0.5f, 1f, 1f, close);




        // In the lite build with ads the banner is hidden and the whole popup is shifted by the
        // camera offset.
        if (GlobalData.isLiteVersion && GlobalData.AdsEnabled)
        {
            GameManager.Instance.AdvertSystem.HideBanner();
			userNamePopup.transform.position = new Vector3(0.0f, GlobalData.CAMERA_LITE_OFFSET, 0.0f);
        }
        else
        {
          userNamePopup.transform.position = Vector3.zero;
        }

        if (manager.CurrentMenuName == "LevelEditorMenu")
        {
            enter.SetPosition(enter.transform.position + new Vector3(1.22f, -0.8f, 0.0f));
            close.SetPosition(close.transform.position + new Vector3(-1.22f, -0.8f, 0.0f));
        }
        else
        {
            // Outside the editor only Enter is shown, moved down by an extra camera offset when
            // the lite build is shifted.
            enter.SetPosition(enter.transform.position + new Vector3(0.0f, (GlobalData.AdsEnabled && GlobalData.isLiteVersion) ? -0.8f - GlobalData.CAMERA_LITE_OFFSET : -0.8f, 0.0f));
            close.Disable();
        }
        
        



        enter.Depth = errorPopupItemDepth;
		close.Depth = errorPopupItemDepth;

        // Touch bounds are 2 units larger than the 10 by 2 button in each direction, 12 by 4, so
        // near misses still count.
        enter.SetBoundsScale(new Vector3(horizontal + 2, vertical + 2, 1.0f));
        close.SetBoundsScale(new Vector3(horizontal + 2, vertical + 2, 1.0f));

        // The labels are not children that follow the buttons automatically, so they are moved to
        // the new button positions.
        UpdateText("CLOSE", close.transform.position);
        UpdateText("ENTER", enter.transform.position);

    }

    public override void Disable ()
	{
        dash.active = false;

        base.Disable();
    }
	
}
