/*
 * Builds and runs a paged grid of level thumbnails, with one extra page past the last grid page
 * that shows a gift or buy screen. Enable loads the thumbnails, picks the starting page from the
 * current level and calls InitAssets, which creates the root object, every page's tiles, arrows,
 * back and score buttons, background, gift screen and page indicator; it then shows only the tiles
 * on the current page. Update reacts to a mouse release: the gift button only logs, the arrows
 * change the page, and a tap on an existing, unlocked level starts it. Disable destroys the lock
 * and trophy children and the whole root object.
 */
using UnityEngine;
using System.Collections;

public class LevelSelectMenu : Menu {
        
	GameObject levelSelectMenu;
	GUIQuad[] locks;
	GUIQuad[] trophies;
	Texture2D soon;
	Texture2D locked;
	Texture2D unplayed;
	Texture2D[] trophyBGs = new Texture2D[3];
	GUIQuad giftScreen;
	GUIQuad giftButton;
	
	public LevelSelectMenu(){}
	
	public override void Init(MenuManager _manager){
		manager = _manager;
		
		InitPrefabs();
		
		numHorizontal = 4;
		numVertical = 3;
		
		// The grid's total horizontal spread shrinks as screen_resolution grows: at exactly
		// 1.3333334 it is 0.585, and at twice that it is about 0.293.
		horiWidth = 0.585f / (GlobalData.screen_resolution / 1.3333334f);
		vertHeight = 0.535f;
		vertOffset = 0.23f;
		
		horiSides = 3;
		vertSides = 3;

		levelsPerPage = numVertical * numHorizontal;
	}
	
	public void InitAssets(){
		previousNumLevels = 0;
		numLevels = LevelData.TextAssets.Length;
		// One page per 12 levels, rounded up; for example, 20 levels give 2 pages. Page index
		// numPages is the extra gift page.
		numPages = Mathf.CeilToInt((float)numLevels / (float)(numHorizontal * numVertical));
		
		if( GlobalData.isLiteVersion ){
			// The three extra lite pages are filled by InitLevelButtons with tiles that use the
			// full_version texture, because their indices are at or above numLevels.
			numPages += 3;
		}
		
		// Both arrays are indexed by level number and stay null wherever no lock or trophy child
		// was created.
		locks = new GUIQuad[LevelData.TextAssets.Length];
		trophies = new GUIQuad[LevelData.TextAssets.Length];
		
		soon = GlobalData.isLiteVersion ? (Texture2D) Resources.Load("Textures/Misc/full_version") : (Texture2D) Resources.Load("Textures/Misc/coming_soon");
		locked = (Texture2D) Resources.Load("Textures/Menu/lock");
		unplayed = (Texture2D) Resources.Load("Textures/Menu/score_bg");
		trophyBGs[0] = (Texture2D) Resources.Load("Textures/Menu/score_bg_bronze");
		trophyBGs[1] = (Texture2D) Resources.Load("Textures/Menu/score_bg_silver");
		trophyBGs[2] = (Texture2D) Resources.Load("Textures/Menu/score_bg_gold");

		levelSelectMenu = new GameObject();
		levelSelectMenu.name = "levelSelectMenu";
		levelSelectMenu.transform.parent = manager.MenuHolder.transform;
		
		// Tiles are created before UpdateScore and the gift screen, and AddGiftScreen needs
		// levelSelectMenu to exist as its parent.
		UpdateScreen();
		InitLevelButtons(levelSelectMenu.transform);
		InitArrows(levelSelectMenu.transform, 0f);
		InitBackButton(levelSelectMenu.transform);
		
		InitScoreButton(levelSelectMenu.transform);
		UpdateScore();
		
		InitBackground(levelSelectMenu.transform, backgroundTex);
		
		AddGiftScreen();
		
		// Passes 1 when a gift screen exists and 0 otherwise.
		InitPageIndicator(levelSelectMenu.transform, giftScreen == null ? 0 : 1);
		
		trans = levelSelectMenu.AddComponent<ThumbnailTransition>();
	}
	
	void AddGiftScreen(){
		// unfortunately these can't be in a function since they are placed in GUIQuads, which
		// is checked for what is on top
		GUIQuads.Add(giftScreen = ((GameObject) GameObject.Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		giftScreen.Init(levelSelectMenu.transform, "GIFT_SCREEN", GlobalData.isLiteVersion ? (Texture2D) Resources.Load("Textures/Menu/buyScreen") : (Texture2D) Resources.Load("Textures/Menu/giftScreen"),
		                SetPositionMiddle(0.5f, 0.5f, 33.333336f, 25f, giftScreen));
		
		// Starts hidden; ArrowsClicked and Enable show it only on page numPages.
		giftScreen.Disable();
			
		giftButton = InitButton( giftScreen.transform, giftButton, quadPrefab, new Vector3( 0, -1.65f, 0 ), popupItemDepth, 9, 2, .9f, .9f, true, "GIFT_BUTTON" );
		
		AddText(giftButton.transform.position, "GIFT", GlobalData.isLiteVersion ? "Buy Ichi! " : "Gift Ichi!", GlobalData.Scale(34), GUIItem.NormalTextColor, giftButton.transform);
	}
	
	/// <summary>
	/// Clicks are ignored while a page transition runs. BackToAndroid is checked every frame, not
	/// only on mouse release.
	/// </summary>
	public override void Update () {
		if( !TransitionActive ){
			if( Input.GetMouseButtonUp(0) ){
				if( giftButton != null && giftButton.MouseTouch( GetPositionFromMouse( Input.mousePosition, popupItemDepth ) ) ) {
					if(GlobalData.isLiteVersion) {
						Debug.Log("BUY ICHI!");
					}else{
						Debug.Log("GIFT ICHI!");
					}
				}
			
				ArrowsClicked();
				BackToMainMenu();
				
				levelClicked = LevelClicked();
				// Coming-soon tiles have indices at or above TextAssets.Length, and locked tiles
				// are at or above LevelsUnlocked, so neither starts a level.
				if(levelClicked != -1 && levelClicked < HandleData.LevelsUnlocked && levelClicked < LevelData.TextAssets.Length){
					StartLevel();
				}
				base.Update();
			}
			
			BackToAndroid();
		}
	}
	

	/// <summary>
	/// The last reachable page is numPages when a gift screen exists and numPages - 1 otherwise.
	/// With numPages = 2, right goes 0 to 1 with an animated transition, then 1 to 2 by swapping
	/// directly; left reverses this.
	/// </summary>
	public override void ArrowsClicked(){
		if( arrowLeft.MouseTouch( GetPositionFromMouse( Input.mousePosition, menuItemDepth ) ) ){
			
			// if the gift screen is on top, move to the page before instead
			if( currentPage == numPages - (giftScreen == null ? 1 : 0)) {
				arrowRight.Enable();
				
				if( giftScreen != null ) {
					giftScreen.Disable();
					score.Enable();
				}
			}
			
			// The gift page has no thumbnails to animate, so the old page is hidden and the quads
			// are refreshed immediately.
			if( currentPage == numPages ){
				DisableCurrentPage();
				
				currentPage--;
				
				UpdateLevelQuads();
			}else{
				// The transition receives both page numbers, so currentPage is decremented only
				// after it starts.
				trans.InitTransition(this, currentPage, currentPage - 1, levelQuads, numHorizontal, numVertical);
				
				currentPage--;
			}
			
			if( currentPage == 0 ){
				arrowLeft.Disable();
			}
		}
		
		if( arrowRight.MouseTouch( GetPositionFromMouse( Input.mousePosition, menuItemDepth ) ) && currentPage < numPages ){
			if( currentPage == 0 ){
				arrowLeft.Enable();
			}
			
			// Pages before the last grid page animate; from the last grid page the move to the
			// gift page is immediate.
			if( currentPage != numPages-1 ){
				trans.InitTransition(this, currentPage, currentPage + 1, levelQuads, numHorizontal, numVertical);
				
				currentPage++;
			}else{
				DisableCurrentPage();
				
				currentPage++;
				
				UpdateLevelQuads();
			}
			
			if( currentPage == numPages - (giftScreen == null ? 1 : 0) ){
				arrowRight.Disable();
				
				if( giftScreen != null ) {
					giftScreen.Enable();
					score.Disable();
				}
			}
		}
	}

	/// <summary>
	/// Creates one tile per grid slot on every page, in row-major order, so the slot index equals
	/// the level index. Skipping indices below previousNumLevels avoids rebuilding existing tiles;
	/// InitAssets resets it to 0, so a normal call builds them all.
	/// </summary>
	protected override void InitLevelButtons(Transform parent){
		for( pageIter = 0; pageIter < numPages; pageIter++){
			for(vertIter = 0; vertIter < numVertical; vertIter++){
				for(horiIter = 0; horiIter < numHorizontal; horiIter++){
					currentLevel = horiIter + numHorizontal * vertIter + numHorizontal * numVertical * pageIter;
					
					if(currentLevel < previousNumLevels) {
						continue;
					}
					GUIQuads.Add(tempLevelQuad = ((GameObject) GameObject.Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());

					// Example with horiWidth 0.585 and 4 columns: x is 0.2075, 0.4025, 0.5975 and
					// 0.7925. With 3 rows, y is 0.23, 0.4975 and 0.765.
					if(currentLevel < numLevels)
					{
						tempLevelQuad.transform.localScale = new Vector3(3f, 2.3f, 1f);
						GUIItem.AddRectangleButton( horiSides, vertSides, tempLevelQuad.gameObject, 3f, 2.3f, 0, 3 );
						tempLevelQuad.Init(parent, "thumbnail", LevelData.ThumbnailTextures[currentLevel],
						       SetPositionMiddle((1 - horiWidth) * 0.5f + (numHorizontal > 1 ? horiWidth / (numHorizontal - 1f) : 0f) * (horiIter),
						                  vertOffset + vertHeight / (numVertical - 1f) * (vertIter),
						                  tempLevelQuad.transform.localScale.x, tempLevelQuad.transform.localScale.y,
						                  tempLevelQuad)
						               );
					}
					else
					{
						// Slots past the last level get the larger 4x4 coming-soon or full-version
						// tile.
						tempLevelQuad.transform.localScale = new Vector3(4, 4, 1f);
						GUIItem.AddRectangleButton( horiSides, vertSides, tempLevelQuad.gameObject, 4f, 4f, 0, 1 );
						tempLevelQuad.Init(parent, "coming_soon", soon,
						                    SetPositionMiddle((1 - horiWidth) * 0.5f + (numHorizontal > 1 ? horiWidth / (numHorizontal - 1f) : 0f) * (horiIter),
						                            vertOffset + vertHeight / (numVertical - 1f) * (vertIter),
						                            tempLevelQuad.transform.localScale.x, tempLevelQuad.transform.localScale.y,
						                            tempLevelQuad));
						tempLevelQuad.SetAlpha(1);
						tempLevelQuad.GetComponent<GUIQuad>().Material.SetColor("_TintColor", GUIItem.NORMAL_COLOR);
					}
					
					tempLevelQuad.Depth = menuItemDepth;
					tempLevelQuad.SetBoundsScale( new Vector3( horiSides + 2 ,vertSides + 2, 0 ) );
					// Every tile is created hidden; Enable shows only the current page's range.
					tempLevelQuad.Disable();
					levelQuads.Add(tempLevelQuad);
					if(currentLevel < numLevels){
						// Locked levels get a trophy and a lock child, with the trophy and tile
						// renderers hidden and the children highlighted. Here
						// levelQuads[currentLevel] is the quad just added only if levelQuads held
						// exactly currentLevel entries before the Add.
						if(currentLevel >= HandleData.LevelsUnlocked) { 
							tempLevelQuad.SetAlpha(1f);
							trophies[currentLevel] = tempLevelQuad.AddQuadChild(quadPrefab, unplayed, 4.8f, new Vector3(-0.165f, -0.125f, 0.25f));
							locks[currentLevel] = tempLevelQuad.AddQuadChild(quadPrefab, locked, 2f, new Vector3(0, 0, 0.5f));
							trophies[currentLevel].renderer.enabled = false;
							levelQuads[currentLevel].renderer.enabled = false;
							levelQuads[currentLevel].HighlightChilds(true);
							locks[currentLevel].Disable();
						}else{
							trophies[currentLevel] = tempLevelQuad.AddQuadChild(quadPrefab, unplayed, 4.8f, new Vector3(-0.165f, -0.125f, 0.25f));
							UpdateTrophyColor(currentLevel);
							// Unlocked levels get a trophy that is colored now but hidden until
							// Enable shows the page.
							trophies[currentLevel].Disable();
						}
					}
				}
			}
		}
		previousNumLevels = numLevels;
		UpdateLevelQuads();
	}
	
	void StartLevel(){
		
		LevelData.ConvertTextAssetToLevel(LevelData.TextAssets[levelClicked]);
		LevelData.CurrentLevel = levelClicked;
		LevelData.CurrentServerLevel = null;
		manager.StartTransition(manager.gameObject.GetComponent<InGameMenu>());
	}
	
	/// <summary>
	/// Requires trophies[index] to be non-null. It hides any lock, shows the tile and trophy, and
	/// picks the background from LevelsPlayed: 0 hides the trophy, 1 to 3 select bronze, silver or
	/// gold, and any other value keeps the current texture.
	/// </summary>
	public void UpdateTrophyColor(int index){
		if(locks[index] != null){
			locks[index].renderer.enabled = false;
		}
		trophies[index].renderer.enabled = true;
		levelQuads[index].renderer.enabled = true;
		levelQuads[index].HighlightChilds(false);
		levelQuads[index].SetAlpha(1);
		
		switch(HandleData.LevelsPlayed[index]){
		case 0:
			trophies[index].renderer.enabled = false;
			break;
		case 1:
			trophies[index].SetTexture(trophyBGs[0]);
			break;
		case 2:
			trophies[index].SetTexture(trophyBGs[1]);
			break;
		case 3:
			trophies[index].SetTexture(trophyBGs[2]);
			break;
		}
	}
	
	/// <summary>
	/// StartCoroutine runs this body up to its first yield immediately, so thumbnails are loaded
	/// before Enable goes on to InitAssets.
	/// </summary>
	IEnumerator LoadThumbnails(){
		LevelData.LoadThumbnails();
		yield return true;
	}

	IEnumerator DeleteThumbnails(){
		LevelData.DeleteThumbnails();
		yield return true;
	}
	
	public override void Enable(){
		StartCoroutine(LoadThumbnails());
		
		// Integer division already floors; for example, level 13 gives page 1. When the last level
		// is current, the gift page is shown instead.
		currentPage = Mathf.FloorToInt( LevelData.CurrentLevel / levelsPerPage );
		if(LevelData.CurrentLevel == LevelData.TextAssets.Length - 1){
			currentPage = numPages;
		}
		
		InitAssets();
		
		levelClicked = 0;

		// On the gift page this range starts at numPages * 12, which is past every created tile,
		// so no tiles are enabled.
		for(levelIter = currentPage * levelsPerPage; levelIter < (currentPage + 1) * levelsPerPage; levelIter++){
			if(locks.Length > levelIter && locks[levelIter] != null){
				if(levelIter >= HandleData.LevelsUnlocked){
					locks[levelIter].Enable();
				}
			}
			if(trophies.Length > levelIter && trophies[levelIter] != null){
				if(levelIter < HandleData.LevelsUnlocked){
					trophies[levelIter].Enable();
					UpdateTrophyColor(levelIter);
				}
			}
			if(levelIter < levelQuads.Count){
				levelQuads[levelIter].Enable();
				if(levelIter < levelTextQuads.Count){
					levelTextQuads[levelIter].Enable();
				}
				
				if(levelIter < imageQuads.Count){
					imageQuads[levelIter].Enable();
				}
			}
		}
		
		if( currentPage == numPages )
		{
			score.Disable();
			arrowRight.Disable();
			
			if( giftScreen != null ) {
				giftScreen.Enable();
			}
		}else{
			if( giftScreen != null ) {
				giftScreen.Disable();
			}
			arrowRight.Enable();
		}
		
		UpdatePageIndicator();
		
		enabled = true;
	}
	
	public override void Disable(){
		StartCoroutine(DeleteThumbnails());
		
		// Lock and trophy children are destroyed separately before the root object, and the null
		// checks cover slots that never received one.
		for(levelIter = 0; levelIter < numLevels; levelIter++){
			if(locks != null && levelIter < locks.Length && locks[levelIter] != null){
				Destroy(locks[levelIter].gameObject);
			}
			
			if(trophies != null && levelIter < trophies.Length && trophies[levelIter] != null){
				Destroy(trophies[levelIter].gameObject);
			}
		}
		DestroyAssets(levelSelectMenu);
		
		enabled = false;
	}
}
