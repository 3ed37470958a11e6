/*
 * Base menu that builds screen layouts from GUIQuad quads and GUITextQuad labels placed relative
 * to the main camera's visible area. A subclass stores its manager with Init, loads prefabs with
 * InitPrefabs and measures the screen with UpdateScreen before any Init* helper, because the
 * SetPosition* helpers read topLeft and screenSize. Every quad these helpers instantiate is added
 * to GUIQuads, which is the list Enable, Disable and DestroyAssets walk. Level buttons form a grid
 * split into pages; levelQuads, levelTextQuads and imageQuads share one index per level, so paging
 * only enables or disables one index range at a time. Labels are found by string ID through linear
 * search, and the loop counters are shared fields reused by many methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic; //List

public class Menu : MonoBehaviour
{

	/// <summary>
	/// Layer z values run from -1 down to -6, and each listed layer sits at a more negative z than
	/// the one before it, so later layers (popups, then error popups) are stacked past the earlier
	/// ones.
	/// </summary>
	protected float levelObjectDepth = -1f; //interactive level elements
	protected float menuItemDepth = -2.5f; //menu elements
	protected float imageItemDepth = -2.75f; //images
	protected float overImageDepth = -3.25f; //such as the level page indicator
	protected float backgroundDepth = -3.5f; //such as the level background
	protected float popupBackgroundDepth = -4.25f; //a popup's background
	protected float popupItemDepth = -4.75f; //a popup's buttons and text (but not its background)
	protected float errorPopupBackgroundDepth = -5.5f; //same as above, but for connection-error popups
	protected float errorPopupItemDepth = -6f; // ^

	/// <summary>
	/// Filled by UpdateScreen; positions are topLeft plus screenSize times a fraction, where 0,0 is
	/// the top-left and 1,1 the bottom-right of the view.
	/// </summary>
	protected Vector2 topLeft;
	protected Vector2 screenSize;
	/// <summary>
	/// Every instantiated quad is registered here so Enable, Disable and DestroyAssets reach it.
	/// </summary>
	protected List<GUIQuad> GUIQuads = new List<GUIQuad>();
	protected List<GUITextQuad> textQuads = new List<GUITextQuad>();
	/// <summary>
	/// Shared loop counters; a method looping on one of these must not call another method that
	/// loops on the same field.
	/// </summary>
	protected int guiQuadIterator;
	protected int textQuadIterator;
	protected Color color = new Color(1f, 1f, 1f, 1f); //Color of the text and quads

	protected GameObject quadPrefab;
	protected GameObject childQuadPrefab;
	protected GameObject textPrefab;
	protected Texture2D backgroundTex;

	protected GUIQuad score; //this is button which takes you to the highscore page

	protected GUIQuad back; //goes back to the main menu

	protected GUIQuad bg; //background

	protected GUIQuad popup; //popup surface
	private GUITextQuad scoreText;
	public GUITextQuad ScoreText { get { return scoreText; } }

	protected int currentPage;
	
	public int CurrentPage { get { return currentPage; }}
	protected int pageIter;
	/// <summary>
	/// Starts at 1 so a menu without paging keeps arrowRight disabled and the page indicator one
	/// unit wide.
	/// </summary>
	protected int numPages = 1;
	protected int levelsPerPage;
	protected int numLevels;
	/// <summary>
	/// Number of levels that already have buttons, so a repeated InitLevelButtons call only creates
	/// buttons for newly added levels.
	/// </summary>
	protected int previousNumLevels = 0;
	protected int currentLevel;
	
	/// <summary>
	/// Grid layout: horiWidth is the screen-width fraction spanned by the column centres,
	/// vertOffset the y fraction of the first row and vertHeight the fraction spanned by the rows;
	/// horiSides and vertSides are the rectangle sizes passed to AddRectangleButton.
	/// </summary>
	protected int numHorizontal;
	protected int numVertical;
	protected int horiIter;
	protected int vertIter;
	protected float horiWidth;
	protected float vertHeight;
	protected float vertOffset;
	protected int horiSides;
	protected int vertSides;
	
	protected List<GUIQuad> levelQuads = new List<GUIQuad>();
	protected List<GUITextQuad> levelTextQuads = new List<GUITextQuad>();
	protected int previousClicked = -1;
	protected int levelClicked = -1;
	protected GUIQuad tempLevelQuad = null; //holds quadPrefab temporarily

	protected List<GUIQuad> imageQuads = new List<GUIQuad>();
	protected int horiImageSides = 3; //beginning
	protected int vertImageSides = 3; //beginning
	/// <summary>
	/// Rectangle size of the text field; its touch bounds are these plus two.
	/// </summary>
	protected int horizontalTX = 13; //maximum possible horizontal for any textfield
	protected int verticalTX = 2; //maximum possible vertical for any textfield
	protected GUIQuad tempImageQuad = null; //holds quadPrefab temporarily
	protected int levelIter;
	protected MenuManager manager;

	protected GUIQuad arrowLeft;
	protected GUIQuad arrowRight;

	/// <summary>
	/// Maximum length a name can reach through UpdateText(id).
	/// </summary>
	protected int keyLimit = 15;
	protected GUIQuad textField;
	/// <summary>
	/// While true, UpdateText(id) consumes keyboard input each frame; Enter or Return sets it back
	/// to false.
	/// </summary>
	protected bool textMode = false; //for username input
	protected int charIterator;
	protected char c;
	private GUIQuad pageIndicator; //"oval which slides to current page"
	private GUIQuad pagesIndicator; //"a long oval under a blank pageIndicator for each single page"

	/// <summary>
	/// Added to numPages when sizing the page indicator strip, giving extra empty slots.
	/// </summary>
	private int extraPages = 0;

	private bool transitionActive;
	public bool TransitionActive { get { return transitionActive; } set { transitionActive = value; } }
	protected ThumbnailTransition trans;

	/// <summary>
	/// The manager stored here is needed later by ToMenu, BackToMainMenu and the text-input code.
	/// </summary>
	public virtual void Init(MenuManager _manager)
	{
		manager = _manager;
	}
	/// <summary>
	/// Must run before any method that instantiates quadPrefab or textPrefab, or Instantiate
	/// receives null.
	/// </summary>
	protected void InitPrefabs()
	{
		quadPrefab = GUIItem.QuadPrefab;
		childQuadPrefab = GUIItem.ChildPrefab;
		textPrefab = GUIItem.TextPrefab;
		backgroundTex = GUIItem.BackgroundTex;
	}

	protected void InitTextField(GameObject parent, int height)
	{
		// The field is centred on screen and tinted NO_COLOR, with a rectangle horizontalTX wide
		// and height tall drawn on it.
		GUIQuads.Add(textField = ((GameObject)Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		textField.Init(parent.transform, "textField", SetPositionMiddle(0.5f, 0.5f, 1f, 1f, textField));
		
		textField.Material.SetColor("_TintColor", GUIItem.NO_COLOR);
		GUIItem.AddRectangle(horizontalTX, height, textField.gameObject, 1f, 1f, 2, -1);

		textField.Depth = popupItemDepth;
		textField.SetBoundsScale(new Vector3(horizontalTX + 2, verticalTX + 2, 1f));
		textField.SoundEffect = "ItemPress";
	}
	protected void AddTextFieldText()
	{
		// The label is parented to the text field so it moves and toggles with it.
		AddText(textField.transform.position, "CODE", string.Empty, GlobalData.Scale(34), Color.white, textField.transform);
	}
	protected void AddTextFieldText(Vector3 levelNameOffset, Vector3 byOffset, Vector3 userNameOffset)
	{
		// Each label is placed by subtracting its offset from the field's position and parented to
		// the field's parent, so the caller's offsets point away from the field; all three are
		// then left-anchored.
		AddText(textField.transform.position - levelNameOffset, "LevelName", "My Level", GlobalData.Scale(34), Color.white, textField.transform.parent);
		AddText(textField.transform.position - byOffset, "By", "By:", GlobalData.Scale(28), Color.white, textField.transform.parent);
		AddText(textField.transform.position - userNameOffset, "UserName", "User name", GlobalData.Scale(28), Color.green, textField.transform.parent);
		
		UpdateText("LevelName", TextAnchor.MiddleLeft);
		UpdateText("By", TextAnchor.MiddleLeft);
		UpdateText("UserName", TextAnchor.MiddleLeft);
	}

	/// <summary>
	/// The button argument is overwritten by the new instance, so callers must use the returned
	/// quad. The given position is added to the screen centre, so it is an offset from the middle;
	/// disable only tints it NO_COLOR.
	/// </summary>
	protected GUIQuad InitButton(Transform parent, GUIQuad button, GameObject prefab, Vector3 position, float depth, int horizontal, int vertical, float horizontalScale, float verticalScale, bool disable, string id)
	{
		GUIQuads.Add(button = ((GameObject)Instantiate(prefab)).transform.GetComponent<GUIQuad>());
		GUIItem.AddRectangleButton(horizontal, vertical, button.gameObject, 1f, 1f, 0, 1);
		button.Init(parent, id, SetPositionMiddle(0.5f, 0.5f, horizontalScale, verticalScale, button));
		button.SetPosition(button.transform.position + position);
		button.SetBoundsScale(new Vector3(horizontal + 2, vertical + 2, 1f));
		button.Depth = depth;
		if(disable)
		{
			button.Material.SetColor("_TintColor",GUIItem.NO_COLOR);
		}
		button.SoundEffect = "ButtonPress";
		
		return button;
	}

	protected void InitPopupBackground(Transform parent, int horizontal, int vertical, float depth)
	{
		// Only the last popup created stays in the popup field, but every one remains in GUIQuads.
		GUIQuads.Add(popup = ((GameObject)Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		popup.Init(parent, "popup", SetPositionMiddle(0.5f, 0.5f, 1f, 1f, popup));

		GUIItem.AddRectangle(horizontal, vertical, popup.gameObject, 1f, 1f, 3, -1);
		// The popup is built hidden; its renderer must be enabled by the caller to show it.
		popup.renderer.enabled = false;
		popup.Depth = depth;
	}
	//Set the button which sends us to the high score screen
	public void InitScoreButton(Transform parent)
	{
		GUIQuads.Add(score = ((GameObject)Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		// Anchored at the top-right corner with an 8 by 8 scale.
		score.Init(parent, "score", (Texture2D)Resources.Load("Textures/Menu/Buttons/score"), SetPositionTopRight(1f, 0f, 8f, 8f, score));

        AddText(score.transform.position + new Vector3(0.7f, 0.635f, 0f),
            "SCORE", "0", GlobalData.Scale(26), GUIItem.SCORE_COLOR, score.transform);

		// AddText appends, so the last entry is the text just created; nothing may be added in
		// between.
		scoreText = textQuads[textQuads.Count-1];
		UpdateText("SCORE", TextAnchor.MiddleRight);

		// The score text gets a ScoreAnimation, and a second, empty SCORE_ANIM text at the same
		// spot is handed to it as its animation overlay.
		scoreText.TextQuad.AddComponent<ScoreAnimation>().TextQuad = scoreText;
		AddText(score.transform.position + new Vector3(0.7f, 0.635f, 0f),
            "SCORE_ANIM", string.Empty, GlobalData.Scale(26), GUIItem.SCORE_ANIM_COLOR, score.transform);
		UpdateText("SCORE_ANIM", TextAnchor.MiddleRight);
		scoreText.TextQuad.GetComponent<ScoreAnimation>().AnimationQuad = textQuads[textQuads.Count-1];

		// Touch bounds are centred 1.85 tiles from the quad's position on each axis and are 4.3
		// tiles wide and high.
		score.UpdateBounds(
			score.transform.position+new Vector3(
			1.85f*GlobalData.INGAME_TILE_SIZE.x, 
		    1.85f*GlobalData.INGAME_TILE_SIZE.y, 0f),
			new Vector3(
            4.3f * GlobalData.INGAME_TILE_SIZE.x,
			4.3f*GlobalData.INGAME_TILE_SIZE.y, 0f)
		);

		score.SoundEffect = "ButtonPress";
	}

	public void InitBackButton(Transform parent)
	{
		GUIQuads.Add(back = ((GameObject)Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		back.Init(parent, "back", (Texture2D)Resources.Load("Textures/Menu/Buttons/Back"), SetPositionTopLeft(0f, 0f, 4f, 4f, back));
		back.SoundEffect = "ButtonPress";
	}

	public void InitCreditsBackButton(Transform parent)
	{
		// Same as InitBackButton but with a different texture; both fill the same back field.
		GUIQuads.Add(back = ((GameObject)Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		back.Init(parent, "back", (Texture2D)Resources.Load("Textures/Menu/Buttons/back_credits"), SetPositionTopLeft(0f, 0f, 4f, 4f, back));
		back.SoundEffect = "ButtonPress";
	}

	public void InitBackground(Transform parent, Texture2D texture)
	{
		GUIQuads.Add(bg = ((GameObject)Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		// Each background gets its own copy of the material, so changing it does not touch other
		// menus.
		bg.renderer.material = (Material)Instantiate((Material)Resources.Load("Materials/Background/background"));
		bg.Init(parent, "Background", texture, SetPositionMiddle(0.5f, 0.5f, bg.transform.localScale.x, bg.transform.localScale.y, bg));
		// Position and scale set here replace whatever Init and SetPositionMiddle produced.
		bg.transform.position = new Vector3(-0.3f, -0.1f, 0f);
		bg.transform.localScale = new Vector3(80f, 60f, 1f);
		// Turned 180 degrees about y, and drawn with the unlit texture shader.
		bg.transform.eulerAngles = new Vector3(0f, 180f, 0f);
		bg.Material.shader = Shader.Find("Unlit/Texture");
	}
	
	protected virtual void InitLevelButtons(Transform parent)
	{
		// Levels per page. Every page loop below uses the range [currentPage*levelsPerPage,
		// (currentPage+1)*levelsPerPage), so this must be set before paging or clicking.
		levelsPerPage = numVertical * numHorizontal;

		// Walks every slot of every page but only creates buttons for levels in
		// [previousNumLevels, numLevels). Levels are created in rising order and earlier calls
		// cover lower numbers, so levelQuads[i] is level i. Example: 4 columns, 3 rows, page 1,
		// row 2, column 3 gives 3 + 4*2 + 12*1 = level 23.
		for(pageIter = 0; pageIter < numPages; pageIter++)
		{		
			// Start of rows
			for(vertIter = 0; vertIter < numVertical; vertIter++)
			{
				for(horiIter = 0; horiIter < numHorizontal; horiIter++)
				{
					currentLevel = horiIter + numHorizontal*vertIter + numHorizontal*numVertical*pageIter;					
					if(currentLevel < numLevels && currentLevel >= previousNumLevels)
					{
						GUIQuads.Add(tempLevelQuad = ((GameObject)Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
						GUIItem.AddRectangleButton(horiSides, vertSides, tempLevelQuad.gameObject, 1f, 1f, 0, 3);
						
						// Every page uses the same screen slots. Example with horiWidth 0.6 and 4
						// columns: left edge (1 - 0.6) * 0.5 = 0.2, step 0.6 / 3 = 0.2, so columns
						// sit at 0.2, 0.4, 0.6 and 0.8 of the width; rows step by vertHeight /
						// (numVertical - 1) from vertOffset.
						tempLevelQuad.SetPosition(SetPositionMiddle(
							(1f - horiWidth) * 0.5f + (numHorizontal > 1 ? horiWidth / ((float) numHorizontal - 1f) : 0f) * horiIter,
							vertOffset + vertHeight / ((float) numVertical - 1f) * vertIter,
							tempLevelQuad.transform.localScale.x,
							tempLevelQuad.transform.localScale.y,
							tempLevelQuad
						));
						
						tempLevelQuad.Depth = menuItemDepth;
						tempLevelQuad.transform.parent = parent;
						tempLevelQuad.SetBoundsScale(new Vector3(horiSides + 2, vertSides + 2, 0f));
						// Created hidden; UpdateLevelQuads below shows only the current page.
						tempLevelQuad.Disable();

						AddText(
							tempLevelQuad.transform.position,
							"Level" + currentLevel.ToString(), 
							currentLevel.ToString(), 
							GlobalData.Scale(26), 
							GUIItem.NormalTextColor,
							parent);
						// The level label is the text AddText just appended, kept at the same
						// index as its button.
						levelTextQuads.Add(textQuads[textQuads.Count - 1]);
						levelTextQuads[levelTextQuads.Count - 1].Disable();
						
						levelQuads.Add(tempLevelQuad);
						tempLevelQuad.GetComponent<GUIQuad>().Material.SetColor("_TintColor", GUIItem.NO_COLOR);
					}
				}
			}
		}

		// Recorded before UpdateLevelQuads so a later call skips the buttons made here.
		previousNumLevels = numLevels;
		UpdateLevelQuads(); //enables the current page
	}

	protected void InitImageRectangles(Vector3 imageOffset)
	{
		// Creates an image only for levels that have none yet, keeping imageQuads[i] paired with
		// levelQuads[i] as long as nothing else is added to imageQuads.
		for(levelIter = 0; levelIter < levelQuads.Count; levelIter++)
		{			
		   if(imageQuads.Count <= levelIter)
		   {
				InitImageRectangle(levelQuads[levelIter], horiImageSides, vertImageSides, 3f, 2.3f);
				
				// A zero offset leaves the image at the level button's centre.
				if (imageOffset != Vector3.zero)
				    imageQuads[imageQuads.Count-1].SetPosition(levelQuads[levelIter].transform.position + imageOffset);
		   }
		}
	}
	protected void InitImageRectangle(GUIQuad parent, Vector3 position, int _horiImageSides, int _vertImageSides, float horiFactor, float vertFactor)
	{
		// Moves the parent after the image has been created at the parent's old position and
		// attached to it.
		InitImageRectangle(parent, _horiImageSides, _vertImageSides, horiFactor, vertFactor);
		parent.SetPosition(position);
	}

	protected void InitImageRectangle(GUIQuad parent, int _horiImageSides, int _vertImageSides, float horiFactor, float vertFactor)
	{
		GUIQuads.Add(tempImageQuad = ((GameObject)Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		// The quad is scaled by the factors, which are also passed to AddRectangle along with the
		// side counts.
		tempImageQuad.SetScale(new Vector3(horiFactor, vertFactor, 1f));
        GUIItem.AddRectangle(_horiImageSides, _vertImageSides, tempImageQuad.gameObject, horiFactor, vertFactor, 0, 1); 
		tempImageQuad.SetPosition(parent.transform.position);
		tempImageQuad.Depth = imageItemDepth;
		// Parented to the level button so it travels with it; touch bounds are the side counts
		// plus two.
		tempImageQuad.transform.parent = parent.transform;
		tempImageQuad.SetBoundsScale(new Vector3(_horiImageSides + 2, _vertImageSides + 2, 0f));		
		// Images attached to disabled buttons (other pages) start disabled too.
		if (parent.enabled==false)
			tempImageQuad.Disable();
		imageQuads.Add(tempImageQuad);
		tempImageQuad.GetComponent<GUIQuad>().Material.SetColor("_TintColor", GUIItem.NO_COLOR);
	}

	protected void InitImages()
	{
		
	}

	protected void InitArrows(Transform parent, float yOffset)
	{
		GUIQuads.Add(arrowRight = ((GameObject)Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		GUIQuads.Add(arrowLeft = ((GameObject)Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		
		// Arrows sit half a percent in from each screen edge, shifted vertically by yOffset from
		// the centre.
		arrowRight.Init(parent, "arrowRight", (Texture2D)Resources.Load("Textures/Menu/Buttons/Arrows/arrow_right"), SetPositionMiddleRight(0.995f, 0.5f + yOffset, 4f, 4f, arrowRight));
		arrowLeft.Init(parent, "arrowLeft", (Texture2D)Resources.Load("Textures/Menu/Buttons/Arrows/arrow_left"), SetPositionMiddleLeft(0.005f, 0.5f + yOffset, 4f, 4f, arrowLeft));

		arrowRight.SoundEffect = "ButtonPress";
		arrowLeft.SoundEffect = "ButtonPress";

		// Starting state: no left arrow on the first page, no right arrow when there is only one
		// page.
		if(currentPage == 0)
		{
			arrowLeft.Disable();
		}
		
		if(numPages == 1)
		{
			arrowRight.Disable();
		}
	}

	//Separated into its own function so that MenuLeaderboard can use it
	public virtual void ArrowsClicked()
	{
		// This branch does not test the lower page bound itself; the page stays non-negative only
		// as long as arrowLeft reports no touch while disabled on page 0.
		if(arrowLeft.MouseTouch(GetPositionFromMouse(Input.mousePosition, menuItemDepth)))
		{
			// Leaving the last page makes a next page available again.
			if(currentPage == numPages - 1)
			{
				arrowRight.Enable();
			}

			// The current page's items must be hidden before currentPage changes, since
			// DisableCurrentPage uses currentPage to pick the range.
			DisableCurrentPage();
			currentPage--;

			UpdateLevelQuads();
			
			if(currentPage == 0)
			{
				arrowLeft.Disable();
			}
		}

		// Checked after the left arrow within the same call, with the same mouse position.
		if(arrowRight.MouseTouch(GetPositionFromMouse(Input.mousePosition, menuItemDepth)))
		{
			if(currentPage < numPages - 1)
			{
				if(currentPage == 0)
				{
					arrowLeft.Enable();
				}

				DisableCurrentPage();
				currentPage++;
				
				UpdateLevelQuads();
			
				if(currentPage == numPages - 1)
				{
					arrowRight.Disable();
				}
			}
		}
	}

	/// <summary>
	/// Shows levels in [currentPage*levelsPerPage, (currentPage+1)*levelsPerPage). Example: 12 per
	/// page on page 1 gives indices 12 to 23; indices past the end of the lists on a short last
	/// page are skipped. It only enables, so the previous page must be hidden first.
	/// </summary>
	public virtual void UpdateLevelQuads()
	{
		for(levelIter = currentPage * levelsPerPage; levelIter < (currentPage + 1) * levelsPerPage; levelIter++)
		{
			if(levelIter < levelQuads.Count)
			{
				levelQuads[levelIter].Enable();
				if(levelIter < levelTextQuads.Count)
				{
					levelTextQuads[levelIter].Enable();
				}
				if(levelIter < imageQuads.Count)
				{
					imageQuads[levelIter].Enable();
				}
			}
		}

		// Keeps the sliding page marker in step with currentPage.
		UpdatePageIndicator();
	}

	/// <summary>
	/// Mirror of UpdateLevelQuads over the same index range for the current page.
	/// </summary>
	protected void DisableCurrentPage()
	{
		for(levelIter = currentPage * levelsPerPage; levelIter < (currentPage + 1) * levelsPerPage; levelIter++)
		{
			if(levelIter < levelQuads.Count)
			{
				levelQuads[levelIter].Disable();
				if(levelIter < levelTextQuads.Count)
				{
					levelTextQuads[levelIter].Disable();
				}
				if(levelIter < imageQuads.Count)
				{
					imageQuads[levelIter].Disable();
				}
			}
		}
	}

	/// <summary>
	/// Returns the absolute level index, not the slot on the page: with 12 per page, the second
	/// button on page 1 returns 13. Returns -1 when no button on the current page is touched.
	/// </summary>
	public virtual int LevelClicked()
	{
		for(levelIter = currentPage * levelsPerPage; levelIter < (currentPage + 1) * levelsPerPage; levelIter++)
		{
			if(levelIter < levelQuads.Count &&levelQuads[levelIter].MouseTouch(GetPositionFromMouse(Input.mousePosition, menuItemDepth)))
			{
				return levelIter;
			}
		}
		
		return -1;
	}

	//adds a text to the current list textQuads
	protected void AddText(Vector3 position, string id, string text, int size, Color color, Transform parent)
	{
		// The new text is parented so it follows and toggles with that transform.
		textQuads.Add(new GUITextQuad(id, text, position, size, textPrefab, color));
		textQuads[textQuads.Count - 1].TextQuad.transform.parent = parent;
	}
	
	public virtual void Disable()
	{
		// SetActiveRecursively deactivates each quad together with its child objects, such as
		// attached images and labels.
		for(guiQuadIterator = 0; guiQuadIterator < GUIQuads.Count; guiQuadIterator++)
		{
			GUIQuads[guiQuadIterator].gameObject.SetActiveRecursively(false);
		}
		for(textQuadIterator = 0; textQuadIterator < textQuads.Count; textQuadIterator++)
		{
			textQuads[textQuadIterator].Disable();
		}

		// Turning the component off also stops Unity from calling Update.
		enabled = false;
	}

	/// <summary>
	/// Reactivates every registered quad, including level buttons on other pages; paged menus use
	/// EnableLevelMenu to reapply the paging.
	/// </summary>
	public virtual void Enable()
	{
		for(guiQuadIterator = 0; guiQuadIterator < GUIQuads.Count; guiQuadIterator++)
		{
			GUIQuads[guiQuadIterator].gameObject.SetActiveRecursively(true);
		}
		for(textQuadIterator = 0; textQuadIterator < textQuads.Count; textQuadIterator++)
		{
			textQuads[textQuadIterator].Enable();
		}
		
		UpdateScore();
		
		enabled = true;
	}
	
	//good for updating the score when you move out of the editor into the menu
	public void UpdateScore()
	{
		// scoreText is only set together with score, so this check also keeps scoreText from being
		// null.
		if(score != null)
		{
			// Shows HandleData.PreviousScore, then lets ScoreAnimation react to the new value.
			scoreText.TextComponent.text = HandleData.PreviousScore.ToString();
			scoreText.TextQuad.GetComponent<ScoreAnimation>().UpdateScore();
		}
	}

	//Enables all quads in GUIQuads, then disables the level quads and reenables only the current page (because levels are split into "pages")
	public void EnableLevelMenu()
	{
		// Starts like Enable, then hides all level items and shows the current page only.
		for(guiQuadIterator = 0; guiQuadIterator < GUIQuads.Count; guiQuadIterator++)
		{
			GUIQuads[guiQuadIterator].gameObject.SetActiveRecursively(true);
		}
		for(textQuadIterator = 0; textQuadIterator < textQuads.Count; textQuadIterator++)
		{
			textQuads[textQuadIterator].Enable();
		}
		UpdateScore();
		
		for(levelIter = 0; levelIter < levelQuads.Count; levelIter++)
		{
			levelQuads[levelIter].Disable();
			if(levelIter < levelTextQuads.Count)
			{
				levelTextQuads[levelIter].Disable();
			}
			if(levelIter < imageQuads.Count)
			{
				imageQuads[levelIter].Disable();
			}
		}	
		
		// Reset to 0 whenever the level menu is shown again.
		levelClicked = 0;
		for(levelIter = currentPage * levelsPerPage; levelIter < (currentPage + 1) * levelsPerPage; levelIter++)
		{
			if(levelIter < levelQuads.Count)
			{
				levelQuads[levelIter].Enable();
				if(levelIter < levelTextQuads.Count)
				{
					levelTextQuads[levelIter].Enable();
				}
				if(levelIter < imageQuads.Count)
				{
					imageQuads[levelIter].Enable();
				}
			}
		}
		
		// Arrows are used without a null check, so InitArrows must have run; after everything was
		// reactivated above, arrows at the first or last page are disabled again.
		if(currentPage == 0)
		{
			arrowLeft.Disable();
		}
		
		if(numPages == 1)
		{
			arrowRight.Disable();
		}
		else if (currentPage == numPages - 1) 
		{
			arrowRight.Disable();
		}
		
		enabled = true;
	}

	public virtual void Update()
	{
		if(score != null)
		{

		}
	}

	protected void BackToAndroid()
	{}

	//we're on a menu, but not the main menu, and we have a back arrow
	protected void BackToMainMenu()
	{
		if(back!=null)
		{
			if(back.MouseTouch(GetPositionFromMouse(Input.mousePosition, menuItemDepth)))
			{
                ToMenu(manager.gameObject.GetComponent<MainMenu>());
            }
		}
        else
			ToMenu(manager.gameObject.GetComponent<MainMenu>());

	}

	/// <summary>
	/// Requires Init to have stored the manager.
	/// </summary>
	protected void ToMenu(Menu _menu)
	{
		manager.StartTransition(_menu);
	}

	/// <summary>
	/// Does nothing when holder is null, leaving the lists untouched.
	/// </summary>
	protected void DestroyAssets(GameObject holder)
	{
		if(holder!=null)
		{
			for(guiQuadIterator = 0; guiQuadIterator < GUIQuads.Count; guiQuadIterator++)
			{
				if(GUIQuads[guiQuadIterator].HighMaterial!=null)
				{
					// Materials are destroyed one by one because Unity does not free instantiated
					// materials when their GameObjects are destroyed.
					DestroyImmediate(GUIQuads[guiQuadIterator].HighMaterial);
				}
				DestroyImmediate(GUIQuads[guiQuadIterator].Material);
			}
			// All lists are cleared before the holder is destroyed, so no list keeps entries for
			// destroyed quads.
			GUIQuads.Clear();
			textQuads.Clear();
			imageQuads.Clear();
			levelQuads.Clear();
			levelTextQuads.Clear();
			DestroyImmediate(holder);
		}
	}

	/// <summary>
	/// Each SetPosition* helper also sets the quad's scale to width by height and returns a point
	/// at menuItemDepth. Here the quad's corner meets the anchor: its centre moves half its width
	/// right and half its height down, both measured in INGAME_TILE_SIZE.x. Example: width 4 puts
	/// the centre 2 tiles right of the anchor.
	/// </summary>
	protected Vector3 SetPositionTopLeft(float x, float y, float width, float height, GUIQuad quad)
	{
		quad.SetScale(new Vector3(width, height, 1f));
		
		return new Vector3(topLeft.x + screenSize.x * x + width * 0.5f * GlobalData.INGAME_TILE_SIZE.x,
		                   topLeft.y + screenSize.y * y - height * 0.5f * GlobalData.INGAME_TILE_SIZE.x,
		                   menuItemDepth);
	}
	/// <summary>
	/// Like SetPositionTopLeft but vertically centred on the anchor.
	/// </summary>
	protected Vector3 SetPositionMiddleLeft(float x, float y, float width, float height, GUIQuad quad)
	{
		quad.SetScale(new Vector3(width, height, 1f));
        
		return new Vector3(topLeft.x + screenSize.x * x + width * 0.5f * GlobalData.INGAME_TILE_SIZE.x,
		                   topLeft.y + screenSize.y * y,
		                   menuItemDepth);
	}
	/// <summary>
	/// The vertical shift is opposite to SetPositionTopLeft, so the quad sits above a bottom
	/// anchor.
	/// </summary>
	protected Vector3 SetPositionBottomLeft(float x, float y, float width, float height, GUIQuad quad)
	{
		quad.SetScale(new Vector3(width, height, 1f));
		
		return new Vector3(topLeft.x + screenSize.x * x + width*0.5f*GlobalData.INGAME_TILE_SIZE.x,
		                   topLeft.y + screenSize.y * y + height*0.5f*GlobalData.INGAME_TILE_SIZE.x,
		                   menuItemDepth);
	}

	/// <summary>
	/// No shift: the quad's centre lands on the anchor point.
	/// </summary>
	protected Vector3 SetPositionMiddle(float x, float y, float width, float height, GUIQuad quad)
	{
		quad.SetScale(new Vector3(width, height, 1f));
		
		return new Vector3(topLeft.x + screenSize.x * x, topLeft.y + screenSize.y * y, menuItemDepth);
	}
	
	/// <summary>
	/// The horizontal shift is negative, so the quad extends left of a right-side anchor.
	/// </summary>
	protected Vector3 SetPositionTopRight(float x, float y, float width, float height, GUIQuad quad)
	{
		quad.SetScale(new Vector3(width, height, 1f));

		return new Vector3(topLeft.x + screenSize.x * x - width*0.5f*GlobalData.INGAME_TILE_SIZE.x,
		                   topLeft.y + screenSize.y * y - height*0.5f*GlobalData.INGAME_TILE_SIZE.x,
		                   menuItemDepth);
	}
	protected Vector3 SetPositionMiddleRight(float x, float y, float width, float height, GUIQuad quad)
	{
		quad.SetScale(new Vector3(width, height, 1f));
		
		return new Vector3(topLeft.x + screenSize.x * x - width*0.5f*GlobalData.INGAME_TILE_SIZE.x,
		                   topLeft.y + screenSize.y * y,
		                   menuItemDepth);
	}
	protected Vector3 SetPositionBottomRight(float x, float y, float width, float height, GUIQuad quad)
	{
		quad.SetScale(new Vector3(width, height, 1f));

		return new Vector3(topLeft.x + screenSize.x * x - width*0.5f*GlobalData.INGAME_TILE_SIZE.x,
		                   topLeft.y + screenSize.y * y + height*0.5f*GlobalData.INGAME_TILE_SIZE.x,
		                   menuItemDepth);
	}

	/// <summary>
	/// Must be called before any position helper and again whenever the camera moves or zooms.
	/// </summary>
	protected void UpdateScreen()
	{
		topLeft = GlobalData.TopLeft(Camera.main.orthographicSize, Camera.main.transform.position.x, Camera.main.transform.position.y);
		screenSize = GlobalData.ScreenSize(Camera.main.orthographicSize, Camera.main.transform.position.x, Camera.main.transform.position.y);
	}

	/// <summary>
	/// Returns the first text with this ID, or an empty string when none exists.
	/// </summary>
	protected string GetText(string id)
	{
		for(textQuadIterator = 0; textQuadIterator < textQuads.Count; textQuadIterator++)
		{
			if(textQuads[textQuadIterator].ID == id)
			{
				return textQuads[textQuadIterator].TextComponent.text;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Returns 0 when no text has this ID, the same as for an empty text.
	/// </summary>
	protected int GetTextLength(string id)
	{
		for(textQuadIterator = 0; textQuadIterator < textQuads.Count; textQuadIterator++)
		{
			if(textQuads[textQuadIterator].ID == id)
			{
				return textQuads[textQuadIterator].TextComponent.text.Length;
			}
		}
		
		return 0;
	}

	/// <summary>
	/// Reads only the characters typed since the last frame, so it must run every frame while
	/// textMode is on. Every change is copied to LevelName, which requires manager.CurrentMenu to
	/// be a LevelEditorMenu or the cast throws.
	/// </summary>
	protected void UpdateText(string id)
	{
		if(textMode)
		{
			for(charIterator = 0; charIterator < Input.inputString.Length; charIterator++)
			{
				c = Input.inputString[charIterator];
		
				// Backspace removes one character; on an empty text nothing happens.
				if (c == "\b"[0])
				{
				    if (GetTextLength(id) != 0)
				    {
				        UpdateText(id, GetText(id).Substring(0, GetTextLength(id) - 1));
				        ((LevelEditorMenu)manager.CurrentMenu).LevelName = GetText(id);
				    }
				}
			    else if (c == "\n"[0] || c == "\r"[0])
			    {
			        textMode = false;
			        ((LevelEditorMenu)manager.CurrentMenu).LevelName = GetText(id);
			    }
				else if(c != "'"[0] && c != "\""[0] && c != "\\"[0] && c != "/"[0] && GetText(id).Length < keyLimit)
				{
				    UpdateText(id, GetText(id) + c);
				    ((LevelEditorMenu) manager.CurrentMenu).LevelName = GetText(id);
				}
			}
		}
	}
	
	//In MenuCreateLevel
	protected void UpdateText(string id, Color color) 
	{
		// Every UpdateText overload changes all texts with a matching ID, unlike GetText, which
		// stops at the first.
		for(textQuadIterator = 0; textQuadIterator < textQuads.Count; textQuadIterator++)
		{
			if(textQuads[textQuadIterator].ID == id)
			{
				textQuads[textQuadIterator].Color = color;
			}
		}
	}

	protected void UpdateText(string id, TextAnchor anchor)
	{
		for(textQuadIterator = 0; textQuadIterator < textQuads.Count; textQuadIterator++)
		{
			if(textQuads[textQuadIterator].ID == id)
			{
				textQuads[textQuadIterator].TextComponent.anchor = anchor;
			}
		}
	}
	protected void UpdateText(string id, TextAlignment alignment)
	{
		for(textQuadIterator = 0; textQuadIterator < textQuads.Count; textQuadIterator++)
		{
			if(textQuads[textQuadIterator].ID == id)
			{
				textQuads[textQuadIterator].TextComponent.alignment = alignment;
			}
		}
	}
	protected void UpdateText(string id, float lineSpacing)
	{
		for(textQuadIterator = 0; textQuadIterator < textQuads.Count; textQuadIterator++)
		{
			if(textQuads[textQuadIterator].ID == id)
			{
				textQuads[textQuadIterator].TextComponent.lineSpacing = lineSpacing;
			}
		}
	}

	protected void UpdateText(string id, Vector3 position)
	{
		for(textQuadIterator = 0; textQuadIterator < textQuads.Count; textQuadIterator++)
		{
			if(textQuads[textQuadIterator].ID == id)
			{
				textQuads[textQuadIterator].UpdateText(position);
			}
		}
	}

	protected void UpdateText(string id, string text)
	{
		for(textQuadIterator = 0; textQuadIterator < textQuads.Count; textQuadIterator++)
		{
			if(textQuads[textQuadIterator].ID == id)
			{
				textQuads[textQuadIterator].UpdateText(text);
			}
		}
	}
	
	protected Vector3 GetPosition(float x, float y, float z)
	{
		// Turns screen fractions into world coordinates with the given z.
		return new Vector3(topLeft.x + screenSize.x* x, topLeft.y + screenSize.y* y, z);
	}
	
	protected Vector3 GetPositionFromMouse(Vector2 mousePosition, float z)
	{
		// Mouse y counts from the bottom, so it is flipped to count from the top. Example: an 800
		// by 600 screen with the mouse at 400,150 gives fractions 0.5 and 0.75.
		return GetPosition(mousePosition.x / Screen.width, (Screen.height - mousePosition.y) / Screen.height, z);
	}

	protected void InitPageIndicator(Transform parent, int _extraPages)
	{
		extraPages = _extraPages;

		GUIQuads.Add(pagesIndicator = ((GameObject)Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		// The strip is numPages plus extraPages units wide, and its texture repeats the same
		// number of times, one empty slot per page, 2.2 units below the screen centre.
		pagesIndicator.Init(parent, "PagesIndicator", (Texture2D)Resources.Load("Textures/Misc/paginabol_half"), SetPositionMiddle(0.5f, 0.5f, numPages + extraPages, 1f, pagesIndicator));
		pagesIndicator.SetPosition(pagesIndicator.transform.position - new Vector3(0f, 2.2f, 0f));
		pagesIndicator.Depth = menuItemDepth;
		pagesIndicator.Material.mainTextureScale = new Vector2(numPages+extraPages, 1f);

		GUIQuads.Add(pageIndicator = ((GameObject)Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		pageIndicator.Init(parent, "PageIndicator", (Texture2D)Resources.Load("Textures/Misc/paginabol_full"), SetPositionMiddle(0.5f, 0.5f, 1f, 1f, pageIndicator));
		pageIndicator.SetPosition(pagesIndicator.transform.position);
		// The marker sits a quarter unit further along z than the strip so it is drawn over it.
		pageIndicator.Depth = menuItemDepth-0.25f;
		UpdatePageIndicator();
	}
	public void UpdatePageIndicator()
	{
		// Menus without a page indicator skip this, which is why UpdateLevelQuads can call it
		// every time.
		if(pageIndicator != null)
		{
			// Recomputed every time so a change in numPages resizes the strip.
			pagesIndicator.transform.localScale = new Vector3(numPages+extraPages, 1f, 1f);
			pagesIndicator.Material.mainTextureScale = new Vector2(numPages+extraPages, 1f);
			
			// The marker starts at the strip's leftmost slot and moves one tile per page. Example:
			// 3 slots gives a start at -(3 - 1) * 0.5 = -1 tile, so pages 0, 1 and 2 sit at -1, 0
			// and +1 tile.
			pageIndicator.SetPosition(
				pagesIndicator.transform.position + new Vector3(
					-(((float)pagesIndicator.transform.localScale.x - 1f) * 0.5f * GlobalData.INGAME_TILE_SIZE.x)
					+ (float)currentPage * GlobalData.INGAME_TILE_SIZE.x,
					0f, 0f
				)
			);
		}
	}
}
