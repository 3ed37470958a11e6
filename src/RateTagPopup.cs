/*
 * Shows a popup after a shared level is played, where the player rates it with stars and picks one
 * or two tags before continuing. Init only stores the manager and sets a 4 by 2 tag grid. Enable
 * builds the whole GameObject tree through InitAssets and fills it from
 * LevelData.CurrentServerLevel, and Disable destroys that tree again, so the assets exist only
 * while the popup is shown. Update handles taps and keeps the chosen tag indices in tagsActive. On
 * Continue it sends the rating and tags to Database.RateLevel and returns to SharedLevelsMenu.
 */
using System.Collections.Generic;
using UnityEngine;

public class RateTagPopup : Menu
{
	private GUIQuad quit;
	private GUIQuad image;

	private GUIQuad background;
	private GUIQuad stars;

	private GameObject rateTagPopup;

	/// <summary>
	/// Filled by InitAssets in row-major order, where a tag's index is row * horiSides + column.
	/// </summary>
	private GUIQuad[] tags = new GUIQuad[GlobalData.NUMBER_OF_TAGS];
	private GameObject[] dashes = new GameObject[2];

	private int horizontal = 10;
	private int vertical = 2;

	private int horizontalBG = 30;
	private int verticalBG = 22;

	private Vector3 baseTagPositionRow1 = new Vector3(-0.56f, -2.3f, 0.0f);
	private Vector3 baseTagPositionRow2 = new Vector3(-0.5f, -2.3f, 0.0f);
	private float tagOffset = 0.02f;

	/// <summary>
	/// Scratch index reused by the layout loop in InitAssets; it holds -1 until the first tag is
	/// built.
	/// </summary>
	private int currentTag = -1;

	/// <summary>
	/// Indices of the selected tags in the order they were picked, at most two; entry 0 is sent as
	/// the first tag and entry 1, if present, as the second.
	/// </summary>
	private List<int> tagsActive = new List<int>();

	private string message = string.Empty;
	private string postMessage = string.Empty;

	public override void Init(MenuManager _manager)
	{
		this.manager = _manager;
		InitPrefabs();

		// Tag grid shape used by InitAssets: 4 columns by 2 rows gives tag indices 0 to 7, the
		// same range the sound switch in Update handles.
		horiSides = 4;
		vertSides = 2;
	}

	/// <summary>
	/// Builds every visual of the popup under a fresh rateTagPopup root parented to the manager's
	/// PopupHolder. Enable calls this each time and Disable destroys that root, so nothing built
	/// here survives between showings.
	/// </summary>
	public void InitAssets()
	{
		MenuManager.Instance.SetPopupCamera();

		rateTagPopup = new GameObject();
		rateTagPopup.name = "rateTagPopup";
		rateTagPopup.transform.parent = manager.PopupHolder.transform;

		UpdateScreen();

		this.quit = InitButton(rateTagPopup.transform, quit, quadPrefab, new Vector3(0.0f, -1.9f, 0.0f), popupItemDepth, horizontal, vertical, 1.0f, 1.0f, true, "QUIT");
		AddText(quit.transform.position, "CONTINUE", "Continue", GlobalData.Scale(34), GUIItem.NormalTextColor, quit.transform);

		InitPopupBackground(rateTagPopup.transform, horizontalBG, verticalBG, popupBackgroundDepth);

		this.GUIQuads.Add(this.image = ((GameObject)GameObject.Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		image.Init(rateTagPopup.transform, "image", SetPositionMiddle(0.5f, 0.5f, 6.0f, 4.6f, image));

		this.horiImageSides = this.vertImageSides = 7;
		InitImageRectangle(
			image,
			popup.transform.position - new Vector3(1.525f, -1.325f, 0.0f),
			horiImageSides,
			vertImageSides,
			image.transform.localScale.x,
			image.transform.localScale.y);

		this.image.Depth = popupItemDepth;

		this.GUIQuads.Add(background = GUIItem.AddBackgroundSquare(rateTagPopup, 0));
		SetPositionMiddle(0.5f, 0.5f, 100.0f, 100.0f, background);
		this.background.Depth = backgroundDepth;

		InitTextField(rateTagPopup, 2);
		textField.SetPosition(textField.transform.position + new Vector3(0.93f, 1.808f, 0.0f));

		AddTextFieldText(
			new Vector3(1.45f, -0.15f, 0.0f),
			new Vector3(1.45f, 0.1f, 0.0f),
			new Vector3(1.0f, 0.1f, 0.0f));

		// Both dash lines sit half a unit behind the popup on z; the first is 0.3 above its centre
		// and the second 1.4 (2.0 * 0.7) below it.
		dashes[0] = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GUI/DashLineLarge"));
		dashes[0].transform.position = popup.transform.position - new Vector3(0.0f, -1.0f * 0.3f, 0.5f);
		dashes[0].transform.parent = this.rateTagPopup.transform;

		dashes[1] = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GUI/DashLineLarge"));
		dashes[1].transform.position = popup.transform.position - new Vector3(0.0f, 2.0f * 0.7f, 0.5f);
		dashes[1].transform.parent = this.rateTagPopup.transform;

		//Info
		AddText(popup.transform.position - new Vector3(0.0f,  -0.08f, 0.0f), "TAG", "Tag this level:", GlobalData.Scale(28), GUIItem.NormalTextColor, textField.transform);
		AddText(textField.transform.position - new Vector3(1.45f, 0.54f, 0.0f), "RATE", "Rate this level:", GlobalData.Scale(28), GUIItem.NormalTextColor, textField.transform);

		UpdateText("RATE", TextAnchor.MiddleLeft);

		this.GUIQuads.Add(this.stars = GUIItem.InitStars(3, true));
		stars.SetPosition(SetPositionMiddle(0.5f, 0.5f, 2.5f, 2.5f, stars));
		stars.SetPosition(new Vector3(3.2f, -1.05f, 0.0f));
		stars.transform.parent = rateTagPopup.transform;
		// The quad's renderer is turned off while the Stars component keeps handling touches; its
		// bounds are refreshed only after the final position and parent are set.
		stars.renderer.enabled = false;
		stars.Depth = this.popupItemDepth;
		stars.GetComponent<Stars>().UpdateBounds();

		//Tags
		for (vertIter = 0; vertIter < this.vertSides; vertIter++)
			for (horiIter = 0; horiIter < this.horiSides; horiIter++)
			{
				// Row-major index, so row 1, column 2 gives 1 * 4 + 2 = 6.
				currentTag = (vertIter * this.horiSides) + (horiIter);
				
				this.GUIQuads.Add(tags[currentTag] = GUIItem.InitTag(currentTag, 1.7f));
				tags[currentTag].transform.parent = rateTagPopup.transform;

				// The first tag of each row starts from its row's base position, shifted right by
				// half its own width. Each row drops by one tag height plus tagOffset, with one
				// extra tagOffset for every row, so row 0 ends 0.02 below its base and row 1 ends
				// a tag height plus 0.04 below.
				if (horiIter == 0)
				{
					tags[currentTag].transform.position = (vertIter == 0 ? baseTagPositionRow1 : baseTagPositionRow2) +
						new Vector3(
							tags[currentTag].transform.localScale.x * 0.5f * GlobalData.INGAME_TILE_SIZE.x,
							-((tags[currentTag].transform.localScale.y * GlobalData.INGAME_TILE_SIZE.y + tagOffset) * vertIter + tagOffset),
							0.0f);
				}
				else
				{
					// Each later tag goes right of the previous one by half of both widths plus
					// tagOffset. Tags 1 and 2 tiles wide therefore have centres 1.5 tiles plus
					// 0.02 apart, which leaves a 0.02 gap whatever their widths.
					tags[currentTag].transform.position = tags[currentTag-1].transform.position +
						new Vector3(
							(tags[currentTag-1].transform.localScale.x + tags[currentTag].transform.localScale.x) * 0.5f * GlobalData.INGAME_TILE_SIZE.x + tagOffset,
							0.0f,
							0.0f);
				}
				
				tags[currentTag].Depth = this.popupItemDepth;
				// Highlight(true) is the unselected look in this popup; Update switches a tag to
				// Highlight(false) when it is picked and back when it is dropped.
				tags[currentTag].Highlight(true);

				// Touch bounds are taken from the final world position, so this call must follow
				// the placement above.
				tags[currentTag].UpdateBounds(tags[currentTag].transform.position, tags[currentTag].transform.localScale * GlobalData.INGAME_TILE_SIZE.x);
			}
	}

	public override void Update()
	{
		// Input is handled only on release of the left mouse button or a touch, and each release
		// is offered to the stars, then every tag, then Continue.
		if (Input.GetMouseButtonUp(0))
		{
			stars.GetComponent<Stars>().MouseTouch(GetPositionFromMouse(Input.mousePosition, popupItemDepth));

			for (guiQuadIterator = 0; guiQuadIterator < this.tags.Length; guiQuadIterator++)
			{
				if (this.tags[guiQuadIterator].MouseTouch(GetPositionFromMouse(Input.mousePosition, popupItemDepth)))
				{
					// Tapping a selected tag deselects it. An unselected tag is added only while
					// fewer than two are chosen, so a third pick is ignored until one is dropped.
					// The sound plays only when a tag is selected.
					if (this.tagsActive.Contains(guiQuadIterator))
					{
						this.tags[guiQuadIterator].Highlight(true);
						this.tagsActive.Remove(guiQuadIterator);
					}
					else if (this.tagsActive.Count < 2)
					{
						this.tags[guiQuadIterator].Highlight(false);
						this.tagsActive.Add(guiQuadIterator);
						switch (guiQuadIterator)
						{
							case 0:
								AudioManager.Instance.PlaySound("TagDifficult");
								break;
							case 1:
								AudioManager.Instance.PlaySound("TagEasy");
								break;
							case 2:
								AudioManager.Instance.PlaySound("TagFun");
								break;
							case 3:
								AudioManager.Instance.PlaySound("TagMustPlay");
								break;
							case 4:
								AudioManager.Instance.PlaySound("TagFast");
								break;
							case 5:
								AudioManager.Instance.PlaySound("TagPuzzle");
								break;
							case 6:
								AudioManager.Instance.PlaySound("TagLame");
								break;
							case 7:
								AudioManager.Instance.PlaySound("TagRubbish");
								break;
						}
					}

					// Continue is dimmed with HighlightChilds(true) while no tag is chosen,
					// matching the check below that requires one or two tags.
					if (this.tagsActive.Count < 1)
					{
						quit.HighlightChilds(true);
					}
					else
					{
						quit.HighlightChilds(false);
					}
				}
			}

			if (this.quit.MouseTouch(GetPositionFromMouse(Input.mousePosition, popupItemDepth)))
			{
				// The star rating is rounded with Mathf.RoundToInt, which rounds halves to the
				// even integer (2.5 gives 2, 3.5 gives 4). A lone tag sends -1 as the second tag,
				// and ServerLevelPlayed is set before the menu changes.
				if (tagsActive.Count == 1 || tagsActive.Count == 2)
				{
					Database.Instance.RateLevel(Mathf.RoundToInt(stars.GetComponent<Stars>().Rating), this.tagsActive[0], this.tagsActive.Count > 1 ? this.tagsActive[1] : -1, LevelData.CurrentServerLevel.LevelID);
					LevelData.ServerLevelPlayed = true;
					ToMenu(manager.gameObject.GetComponent<SharedLevelsMenu>());
				}
			}
		}
	}

	/// <summary>
	/// Makes MessagePopup the manager's current popup and enables it, then builds two share texts:
	/// one with line breaks for display and one on a single line for posting. It uses "an" when the
	/// first letter of the first tag name is in the vowels list, and "stars" for ratings above 1,
	/// so 1 gives "1 star" and 1.5 gives "1.5 stars". The flag passed on tells whether a second tag
	/// exists.
	/// </summary>
	private void PostMessage(string levelID, string levelName, string userID, float rating, int tag1, int tag2)
	{
		manager.CurrentPopup = manager.gameObject.GetComponent<MessagePopup>();
		manager.CurrentPopup.Enable();

		message = "I just rated a" + (GameManager.Instance.FacebookSystem.vowels.Contains(GUIItem.TagNames[tag1][0].ToString()) ? "n " : " ") + GUIItem.TagNames[tag1] + (tag2 > -1 ? " & " + GUIItem.TagNames[tag2] : string.Empty) + " level with " + rating.ToString() + " star" + (rating > 1.0f ? "s" : string.Empty) + ".\nCheck out '" + levelName + "' (" + levelID + ")\nby " + userID;
		postMessage = "I just rated a" + (GameManager.Instance.FacebookSystem.vowels.Contains(GUIItem.TagNames[tag1][0].ToString()) ? "n " : " ") + GUIItem.TagNames[tag1] + (tag2 > -1 ? " & " + GUIItem.TagNames[tag2] : string.Empty) + " level with " + rating.ToString() + " star" + (rating > 1.0f ? "s" : string.Empty) + ". Check out '" + levelName + "' (" + levelID + ") by " + userID;

		manager.gameObject.GetComponent<MessagePopup>().InitRateMessage(message, postMessage, tag2 > -1);
	}

	public override void Enable()
	{
		// Assets are rebuilt first because every field used below is created in InitAssets.
		InitAssets();

		if (GlobalData.isLiteVersion && GlobalData.AdsEnabled)
		{
			GameManager.Instance.AdvertSystem.HideBanner();
		}
		else
		{
			
		}

		manager.GetComponent<InGameMenu>().ResetPosition();

		dashes[0].active = true;
		dashes[1].active = true;

		UpdateText("LevelName", LevelData.CurrentServerLevel.LevelName);
		UpdateText("UserName", LevelData.CurrentServerLevel.UserID);

		image.SetTexture(LevelData.CurrentServerLevel.Thumb);

		stars.GetComponent<Stars>().Reset();

		// Resets the look of tags chosen in the previous showing; this loop must run before Clear
		// because it reads those indices.
		for (guiQuadIterator = 0; guiQuadIterator < tagsActive.Count; guiQuadIterator++)
		{
			tags[tagsActive[guiQuadIterator]].Highlight(true);
		}

		tagsActive.Clear();
		// The popup starts with no tag chosen, so Continue starts dimmed.
		quit.HighlightChilds(true);
		
		base.Enable();
	}

	public override void Disable()
	{
		// Destroys the dash lines and the popup root built by InitAssets, then turns off this
		// component without calling base.Disable.
		for (guiQuadIterator = 0; guiQuadIterator < dashes.Length; guiQuadIterator++)
		{
			GameObject.Destroy(dashes[guiQuadIterator]);
		}

		DestroyAssets(rateTagPopup);
		this.enabled = false;
	}
}
