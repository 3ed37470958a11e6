/*
 * Lists the player's own levels from the persistent Levels folder as pages of tabs. Each tab shows
 * a thumbnail and name, or a create prompt when that slot has no file. Published levels also get
 * stars, a download count and up to two tags. InitData creates all of these once per slot in
 * parallel lists indexed by level number. Enable builds the page with InitAssets, then fills it
 * with UpdateLevelQuads. Update sends clicks to paging, back, the template popup, database
 * loading, the level editor or a delete prompt, and Disable destroys the objects and clears the
 * lists.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class UserLevelsMenu : Menu
{
	private GameObject userLevelsMenu;
	private DirectoryInfo info;
	private FileInfo[] fileInfo;
	private FileInfo file;
	private GUIQuad tempQuad;

	/// <summary>
	/// Parallel per-slot lists: entry i belongs to level tab i in every list, so they are added
	/// together in InitData and cleared together in Disable.
	/// </summary>
	private List<UserLevelData> levelData = new List<UserLevelData>();
	private List<GUIQuad> deleteIcons = new List<GUIQuad>();
	private List<GUIQuad> stars = new List<GUIQuad>();
	private List<GUIQuad> downloadIcons = new List<GUIQuad>();
	private List<GUITextQuad> downloads = new List<GUITextQuad>();
	private List<GUIQuad[]> tags = new List<GUIQuad[]>();
	/// <summary>
	/// InitData allocates a fresh pair for each slot before adding it to tags, so no two slots
	/// share tag quads.
	/// </summary>
	private GUIQuad[] tempTags = new GUIQuad[2];
	
	private string levelName = string.Empty;
	private string levelID = string.Empty;
	
	public UserLevelsMenu() : base()
	{

	}

    public override void Init(MenuManager _manager)
	{
		base.manager = _manager;	
		InitPrefabs();

		// One column of three rows; UpdatePages divides numLevels by numHorizontal * numVertical,
		// giving three slots per page.
		numVertical = 3;
		numHorizontal = 1;
		vertHeight = 0.54f;
		vertOffset = 0.235f;
		
		horiSides = 22;
		vertSides = 4;
	}
	
	public void InitAssets()
	{
		previousNumLevels = 0;
		
		userLevelsMenu = new GameObject();
		userLevelsMenu.name = "userLevelsMenu";
		userLevelsMenu.transform.parent = manager.MenuHolder.transform;
		
		UpdateScreen();
		// UpdatePages runs before the page indicator and buttons are built, so numLevels and
		// numPages match the files on disk.
		UpdatePages();
		
		// Arriving from the main menu opens the last page, where the trailing empty slot for a new
		// level sits.
		if (manager.PreviousMenuName == "MainMenu")
			currentPage = numPages - 1;

		InitPageIndicator(userLevelsMenu.transform, 0);
		InitLevelButtons(userLevelsMenu.transform);			
		
		InitImageRectangles(new Vector3(- 1.82f, 0.015f, 0));
		
		// Every thumbnail starts hidden; UpdateLevelQuads enables only those whose level file
		// exists.
		for (levelIter = 0; levelIter < numLevels; ++levelIter)
		{
			imageQuads[levelIter].Disable();
		}
		
		// InitData follows InitLevelButtons because it positions and parents each slot's widgets
		// on levelQuads.
		InitData();
		InitArrows(userLevelsMenu.transform, 0.0f);
		
		if (currentPage == numPages - 1)
			arrowRight.Disable();
		
		InitBackButton(userLevelsMenu.transform);		
		InitScoreButton(userLevelsMenu.transform);
		
		UpdateScore();
		
		InitBackground(userLevelsMenu.transform, backgroundTex);
	}
	
	public void UpdateData(int index)
	{
		// Refreshes one slot once its level data has changed. Slots whose stars were never created
		// or are hidden (unpublished) are skipped. A Rating of -1 is shown as zero stars.
		if (stars.Count > index && stars[index].gameObject.active)
		{
			stars[index].GetComponent<Stars>().Rating = levelData[index].Rating != - 1 ? levelData[index].Rating : 0;
			downloads[index].TextComponent.text = levelData[index].Downloads.ToString();
			if (levelData[index].Tag1 > -1)
			{
				tags[index][0].Enable();
				GUIItem.UpdateTag(levelData[index].Tag1, 1.2f, tags[index][0]);
				// Left-aligns the first tag at 1.22 left of the tab's centre plus half its own
				// width: scale 2 with a tile width of 1 gives x = 1 - 1.22 = -0.22.
				tags[index][0].transform.position = levelQuads[index].transform.position + new Vector3(tags[index][0].transform.localScale.x * 0.5f * GlobalData.INGAME_TILE_SIZE.x - 1.22f, -0.3f, 0);
			}
			else
				tags[index][0].Disable();
				
			if (levelData[index].Tag2 > -1)
			{
				tags[index][1].Enable();
				GUIItem.UpdateTag(levelData[index].Tag2, 1.2f, tags[index][1]);
				// Places the second tag to the right of the first, their centres apart by the sum
				// of their half-widths plus a 0.025 gap.
				tags[index][1].transform.position = tags[index][0].transform.position + new Vector3((tags[index][0].transform.localScale.x + tags[index][1].transform.localScale.x) * 0.5f * GlobalData.INGAME_TILE_SIZE.x + 0.025f, 0.0f, 0.0f);
			}
			else
				tags[index][1].Disable();
		}
	}

	private void InitData ()
	{
		for (levelIter = 0; levelIter < numLevels; ++levelIter)
		{
			// A slot's widgets are created only when the lists are still shorter than its index;
			// otherwise the slot's data is reloaded and its extra widgets are hidden.
			if (deleteIcons.Count <= levelIter)
			{
				// levelData.Count equals levelIter here because all the parallel lists grow by one
				// per new slot.
				levelData.Add(new UserLevelData());
				levelData[levelIter].SetData(LoadLevel.GetLevelID(levelIter), levelIter);

				GUIQuads.Add(tempQuad = GUIItem.InitStars(5, true));
				tempQuad.SetPosition(levelQuads[levelIter].transform.position - new Vector3(0.55f, -0.07f, 0.0f));
				tempQuad.transform.parent = levelQuads[levelIter].transform;
				tempQuad.SetScale(new Vector3(1.4f, 1.4f, 1.0f));
				tempQuad.Depth = menuItemDepth - 0.5f;
				tempQuad.GetComponent<Stars>().Depth = menuItemDepth - 0.5f;
				tempQuad.renderer.enabled = false;
				tempQuad.Disable();

				stars.Add(tempQuad);
				GUIQuads.Add(tempQuad = ((GameObject)Object.Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
				tempQuad.Init(levelQuads[levelIter].transform, "downloadsIcon", (Texture2D)Resources.Load("Textures/Menu/downloads"), SetPositionMiddle(0.5f,0.5f,1.2f,1.2f, tempQuad));	
				tempQuad.SetPosition(levelQuads[levelIter].transform.position - new Vector3(-1.4f, -0.05f, 0.0f));
				tempQuad.Depth = imageItemDepth;
				tempQuad.Disable();
				downloadIcons.Add(tempQuad);
				
				// The text is named "downloads#" plus the slot index so UpdateText can find it. It
				// is taken as the last entry of textQuads straight after AddText.
				AddText(tempQuad.transform.position - new Vector3(0.17f, 0.0f, 0.0f), "downloads#" + levelIter, "0", GlobalData.Scale(34), GUIItem.NormalTextColor, tempQuad.transform);
				downloads.Add(textQuads[textQuads.Count - 1]);
				UpdateText("downloads#" + levelIter, TextAlignment.Right);
				UpdateText("downloads#" + levelIter, TextAnchor.LowerRight);
				textQuads[textQuads.Count - 1].Disable();

                tempQuad = null;
				tempQuad = InitButton(levelQuads[levelIter].transform, tempQuad, quadPrefab, new Vector3(1.925f, 0.0f, 0.0f), imageItemDepth, 2, 2, 1, 1, true, "deleteIcon");
				tempQuad.AddChild(childQuadPrefab, (Texture2D)Resources.Load("Textures/LevelEditor/delete"), 2.25f, new Vector3(0.02f, 0.014f));				
				tempQuad.SetScale(new Vector3(0.8f, 0.8f, 1));
				// The delete touch area is four times the icon scale, so 0.8 gives 3.2 by 3.2,
				// larger than the icon drawn.
				tempQuad.SetBoundsScale(new Vector3(4.0f * tempQuad.transform.localScale.x, 4.0f * tempQuad.transform.localScale.y, 1.0f));
				tempQuad.Disable();
				deleteIcons.Add(tempQuad);
				
				tempTags = new GUIQuad[2];
				for (guiQuadIterator = 0; guiQuadIterator < tempTags.Length; ++guiQuadIterator)
				{
					tempTags[guiQuadIterator] = GUIItem.InitTag(0, 1.2f);
					tempTags[guiQuadIterator].transform.parent = levelQuads[levelIter].transform;
					tempTags[guiQuadIterator].Disable();
				}
				tags.Add(tempTags);
			}
			else
			{
				levelData[levelIter].SetData(LoadLevel.GetLevelID(levelIter), levelIter);
				stars[levelIter].Disable();
				downloadIcons[levelIter].Disable();
				deleteIcons[levelIter].Disable();
				tags[levelIter][0].Disable();
				tags[levelIter][1].Disable();
			}
		}
	}
	
	private void UpdatePages()
	{
		// Level files are named by number with a four-character extension such as ".txt". After
		// the ordinal sort, the last name is the highest in string order.
		info = new DirectoryInfo(Application.persistentDataPath + "/Levels/");
		fileInfo = info.GetFiles();
		System.Array.Sort(fileInfo, (a, b) => string.CompareOrdinal(a.Name, b.Name));
		// With no files, or a name that does not parse, one slot is used, which rounds up to a
		// single page of three.
		if (fileInfo.Length == 0)
			numLevels = 1;
		else
		{
			string number = fileInfo[fileInfo.Length-1].Name;
			number = number.Substring(0,number.Length - 4);
			int num = 0;
			if(int.TryParse(number,out num)){
				// The last file's number plus one counts the saved slots from 0, and one more slot
				// is left free to create a level in: "5.txt" gives 7.
				numLevels = num + 2;
			}else{
				numLevels = 1;
			}
		}
		// Rounds up to whole pages of three, so 7 becomes 9, and the next line gives 9 / 3 = 3
		// pages.
		numLevels = (Mathf.CeilToInt(numLevels / 3.0f) * 3);
		numPages = Mathf.CeilToInt((float)numLevels / (float)(numHorizontal * numVertical));
	}

    public override void Update()
	{
		if (manager.CurrentPopup == null)
		{
			if (Input.GetMouseButtonUp(0))
			{
				ArrowsClicked();
				BackToMainMenu();				
				
				levelClicked = LevelClicked();
				if (levelClicked != -1) // If one of the level-tabs has been clicked
				{
					// A tab without a thumbnail is an empty slot, so clicking it offers the
					// template popup instead of opening a level.
					if (!imageQuads[levelClicked].gameObject.active)
					{
						manager.CurrentPopup = GetComponent<LevelTemplatePopup>();
						manager.CurrentPopup.Enable();
					}
					else if (stars[levelClicked].gameObject.active) // Check if the level is published or not
					{
						// The slot is published, so its level is loaded from the database by ID.
						Database.Instance.LoadLevel(LoadLevel.GetLevelID(levelClicked));
					}
					else
					{
						// Clears the template choice before opening a saved level in the editor;
						// levelName keeps the tab's text for StartLevel.
						LevelData.CurrentTemplate = -1;
						
						levelName = GetText("Level" + levelClicked);
						ToMenu(LevelEditorManager.Instance.gameObject.GetComponent<LevelEditorMenu>());
					}
				}
				else // If a level-tab hasn't been clicked, see if one of the delete-icons have been clicked instead
				{
					// Runs whenever no tab was reported, including when LevelClicked returned -1
					// because a delete icon was hit.
					DeleteLevel();
				}
				base.Update();
			}
			// Checked every frame while no popup is open, not only on mouse-up frames.
			BackToAndroid();
		}
	}
	
	public override int LevelClicked()
	{		
		// Only the current page's slots are tested. A hit on a delete icon returns -1 before the
		// tab under it is tested, so deleting never also opens the level.
		for (levelIter = currentPage * levelsPerPage; levelIter < (currentPage + 1) * levelsPerPage; ++levelIter)
		{
			if (levelIter < levelQuads.Count)
			{
				if (deleteIcons[levelIter].MouseTouch(GetPositionFromMouse(Input.mousePosition, imageItemDepth)))
				{
					return -1;
				}
				else if (levelQuads[levelIter].MouseTouch(GetPositionFromMouse(Input.mousePosition, menuItemDepth)))
				{
					return levelIter;
				}
			}
		}
		return -1;
	}
	
	private void DeleteLevel ()
	{
		for (levelIter = currentPage*levelsPerPage; levelIter < (currentPage + 1) * levelsPerPage; ++levelIter)
		{
			if (levelIter < levelQuads.Count)
			{
				// Opens the confirmation popup and stores the slot in levelClicked for
				// RemoveLevel, LevelCode and UnPublishLevel. Whether the slot's stars are showing
				// decides which removal message is used.
				if (deleteIcons[levelIter].MouseTouch(GetPositionFromMouse(Input.mousePosition, imageItemDepth)))
				{					
					manager.CurrentPopup = manager.GetComponent<MessagePopup>();			
					manager.CurrentPopup.Enable();
					levelClicked = levelIter;
					
					if (!stars[levelIter].gameObject.active)
					{
						manager.GetComponent<MessagePopup>().InitRemoveLevelMessage(false, textQuads[levelIter].TextComponent.text);
					}
					else
					{
						manager.GetComponent<MessagePopup>().InitRemoveLevelMessage(true, textQuads[levelIter].TextComponent.text);
					}
				}
			}
		}
	}
	
	public void RemoveLevel()
	{
		// Deletes the level file and its LevelInfo file, then redraws the page; nothing is done if
		// the level file is already gone.
		file = new FileInfo(Application.persistentDataPath + "/Levels/" + LoadLevel.GetID(levelClicked.ToString()) + ".txt");
	
		if (file.Exists)
		{
			file.Delete();
			file = new FileInfo(Application.persistentDataPath + "/LevelInfo/" + LoadLevel.GetID(levelClicked.ToString()) + ".txt");
			file.Delete();
			UpdateLevelQuads();
		}		
	}

	public string LevelCode()
	{
		return LoadLevel.GetLevelID(levelClicked);
	}

	public void UnPublishLevel(int count)
	{
		if (count != -1) // If you're un-publishing a level, there is no need to add the ID to this array
			HandleData.AddID(MenuManager.Instance.GetComponent<UserLevelsMenu>().LevelCode());
		HandleData.SaveGame();
		// Saves the level info with an empty third argument. The lines after it hide stars,
		// downloads and tags and drop the child highlight, matching how UpdateLevelQuads draws
		// unpublished slots.
		SaveLevel.SavePublishedLevelInfoToFolder(levelClicked, LoadLevel.GetLevelName(levelClicked), string.Empty);
		levelQuads[levelClicked].HighlightChilds(false);
		stars[levelClicked].Disable();
		downloadIcons[levelClicked].Disable();
		tags[levelClicked][0].Disable();
		tags[levelClicked][1].Disable();
	}

    public void StartLevel()
	{
		// Requires manager.CurrentMenu to be the LevelEditorMenu, since the casts below throw
		// otherwise. SaveIndex makes later saves write back to the clicked slot.
		LevelEditorManager.Instance.Init(true);
		manager.CurrentMenu.Init(manager);
		((LevelEditorMenu)manager.CurrentMenu).SaveIndex = levelClicked;

		// A successful load takes the name captured from the tab in Update; a failed load falls
		// back to the placeholder name.
		if (LoadLevel.LoadLevelFromFolder(levelClicked))
		{
			((LevelEditorMenu)manager.CurrentMenu).LevelName = levelName;
			((LevelEditorMenu)manager.CurrentMenu).PreviousLevelName = ((LevelEditorMenu)manager.CurrentMenu).LevelName;
			GameManager.Instance.LevelSystem.SetLevelData(LevelData.FloorObjectsLayer, LevelData.LevelObjectsLayer, LevelData.LevelObjectsRotation);
			((LevelEditorMenu)manager.CurrentMenu).SetLinkableObjects();
		}
		else
		{
			((LevelEditorMenu)manager.CurrentMenu).LevelName = "Tap here to change";
			((LevelEditorMenu)manager.CurrentMenu).PreviousLevelName = ((LevelEditorMenu)manager.CurrentMenu).LevelName;
		}
	}

    public void StartTemplate()
	{
		LevelEditorManager.Instance.Init(true);
		manager.CurrentMenu.Init(manager);
		((LevelEditorMenu)manager.CurrentMenu).SaveIndex = levelClicked;

		// Needs LevelData.CurrentTemplate to be a valid index; Update sets it to -1 before opening
		// a saved level, and that value would not index TemplateTextAssets.
		LevelData.ConvertTextAssetToLevel(LevelData.TemplateTextAssets[LevelData.CurrentTemplate]);
		GameManager.Instance.LevelSystem.SetLevelData(LevelData.FloorObjectsLayer, LevelData.LevelObjectsLayer, LevelData.LevelObjectsRotation);
		((LevelEditorMenu)manager.CurrentMenu).LevelName = "Tap here to change";
		((LevelEditorMenu)manager.CurrentMenu).PreviousLevelName = ((LevelEditorMenu)manager.CurrentMenu).LevelName;
		((LevelEditorMenu)manager.CurrentMenu).LevelChanged = true;
		((LevelEditorMenu)manager.CurrentMenu).SetLinkableObjects();
	}
	
	public override void Enable()
	{
		InitAssets();
		// UpdateLevelQuads fills the slot widgets that InitAssets just created; called earlier, it
		// would index empty lists.
		UpdateLevelQuads();
		
		if (manager.GetComponent<LevelTemplatePopup>() != null)
		{
			manager.GetComponent<LevelTemplatePopup>().PreInitLevelButtons();
		}
		
		this.enabled = true;
	}
	
	public override void Disable()
	{
		if (manager.GetComponent<LevelTemplatePopup>() != null)
		{
			manager.GetComponent<LevelTemplatePopup>().RemoveLevelButtons();
		}
	
		DestroyAssets(userLevelsMenu);
		
		// Clearing matters because InitData only creates widgets for slots beyond the list
		// lengths. Stale entries would point at destroyed objects and stop new ones from being
		// made.
		levelData.Clear();
		deleteIcons.Clear();
		stars.Clear();
		downloadIcons.Clear();
		downloads.Clear();
		tags.Clear();
		
		this.enabled = false;
	}
	
	public override void UpdateLevelQuads()
	{
		// Redraws only the current page's slots, deciding per slot between a saved level (file
		// exists) and an empty create slot.
		for (levelIter = currentPage*levelsPerPage; levelIter < (currentPage + 1) * levelsPerPage; ++levelIter)
		{
			if (levelIter < levelQuads.Count)
			{
				levelQuads[levelIter].Enable();
				levelTextQuads[levelIter].Enable();
				if (levelIter < imageQuads.Count)
				{
					file = new FileInfo(Application.persistentDataPath + "/Levels/" + LoadLevel.GetID(levelIter.ToString()) + ".txt");

					if (file.Exists)
					{
						imageQuads[levelIter].Enable();
						
						// Thumbnails are indexed by position on the page, so the old texture is
						// destroyed before reuse. With three slots per page, slot 4 on page 1 uses
						// entry 4 - 3 = 1.
						if (LevelData.CreatedLevelThumbnails[levelIter - currentPage*levelsPerPage] != null)
						{
							Object.Destroy(LevelData.CreatedLevelThumbnails[levelIter - currentPage*levelsPerPage]);
						}
						LevelData.CreatedLevelThumbnails[levelIter - currentPage*levelsPerPage] = GameManager.Instance.ThumbnailSystem.GetThumbnail(LoadLevel.GetLevelData(levelIter), false, false);
						imageQuads[levelIter].SetTexture(LevelData.CreatedLevelThumbnails[levelIter - currentPage*levelsPerPage]);
						imageQuads[levelIter].GetComponent<GUIQuad>().Material.SetColor("_TintColor", GUIItem.NORMAL_COLOR);
						
						UpdateText("Level" + levelIter, LoadLevel.GetLevelName(levelIter));
						UpdateText("Level" + levelIter, TextAnchor.MiddleLeft);
						UpdateText("Level" + levelIter, imageQuads[levelIter].transform.position + new Vector3(0.6f, 0.3f, 0.0f));

						levelID = LoadLevel.GetLevelID(levelIter);
						// A level counts as published when its ID is neither "0" nor empty.
						if (levelID != "0" && levelID != string.Empty)
						{
							stars[levelIter].Enable();
							stars[levelIter].GetComponent<Stars>().Rating = levelData[levelIter].Rating != - 1 ? levelData[levelIter].Rating : 0;
							downloadIcons[levelIter].Enable();
							downloads[levelIter].TextComponent.text = levelData[levelIter].Downloads.ToString();
							
							levelQuads[levelIter].HighlightChilds(true);

							// Tags are only drawn once a rating has arrived; -1 means no data yet,
							// and UpdateData draws them later.
							if (levelData[levelIter].Rating > - 1)
							{
								if (levelData[levelIter].Tag1 > -1)
								{
									tags[levelIter][0].Enable();
									GUIItem.UpdateTag(levelData[levelIter].Tag1, 1.2f, tags[levelIter][0]);
									tags[levelIter][0].transform.position = levelQuads[levelIter].transform.position + new Vector3(tags[levelIter][0].transform.localScale.x * 0.5f * GlobalData.INGAME_TILE_SIZE.x - 1.22f, -0.3f, 0);
								}
								else
									tags[levelIter][0].Disable();
									
								if (levelData[levelIter].Tag2 > -1)
								{
									tags[levelIter][1].Enable();
									GUIItem.UpdateTag(levelData[levelIter].Tag2, 1.2f, tags[levelIter][1]);
									tags[levelIter][1].transform.position = tags[levelIter][0].transform.position + new Vector3((tags[levelIter][0].transform.localScale.x + tags[levelIter][1].transform.localScale.x) * 0.5f * GlobalData.INGAME_TILE_SIZE.x + 0.025f, 0.0f, 0.0f);
								}
								else
									tags[levelIter][1].Disable();
							}
						}
						else
						{
							stars[levelIter].Disable();
							downloadIcons[levelIter].Disable();
							tags[levelIter][0].Disable();
							tags[levelIter][1].Disable();
						}
						deleteIcons[levelIter].Enable();
					}
					else
					{
						// No file for this slot: the tab becomes a centred "Create new level"
						// prompt, and every level-specific widget is hidden.
						UpdateText("Level" + levelIter, "Create new level");
						UpdateText("Level" + levelIter, TextAnchor.MiddleCenter);
						UpdateText("Level" + levelIter, levelQuads[levelIter].transform.position);
						
						imageQuads[levelIter].Disable();
						stars[levelIter].Disable();
						downloadIcons[levelIter].Disable();
						deleteIcons[levelIter].Disable();
						tags[levelIter][0].Disable();
						tags[levelIter][1].Disable();
					}					
				}
			}
		}
		System.GC.Collect();
		// The page indicator is refreshed after each redraw so it matches currentPage.
		UpdatePageIndicator();
	}
}
