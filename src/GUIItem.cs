/*
 * Loads the menu's GUI prefabs, tile textures and tag materials into static fields once, then
 * builds bordered boxes, buttons, tabs, star ratings and tags by instantiating the quad prefab
 * many times and parenting each copy to a GUIQuad. LoadResources has to run before any builder,
 * since every builder reads the prefabs and texture arrays it fills. Frames are assembled from
 * edge lines, corner pieces and a centre, sized in whole tiles of GlobalData.INGAME_TILE_SIZE and
 * positioned from the shared hStartPosition and vStartPosition, which each frame builder
 * recomputes at its start. The normal and click arguments pick one of four texture sets for the
 * idle and highlighted looks, and a negative click leaves the pieces without a highlight.
 */
using UnityEngine;

public static class GUIItem
{
	/// <summary>
	/// Diagonal hatching quads that AddRectangle and AddObjectsBackground place just inside two
	/// opposite corners of set-3 frames.
	/// </summary>
	static Texture2D hatchingUL;
	static Texture2D hatchingLR;
	/// <summary>
	/// Level-editor hatching textures, loaded in LoadResources and only handed out through the
	/// getters below.
	/// </summary>
	static Texture2D addAreaHatching;
	static Texture2D removeAreaHatching;

	static public GameObject QuadPrefab{get{return quadPrefab;}}
	static public GameObject ChildPrefab{get{return childPrefab;}}
	static public GameObject TextPrefab{get{return textPrefab;}}
	static public Texture2D BackgroundTex{get{return backgroundTex;}}
	static public Material ColorMaterial{get{return colorMaterial;}}
	/// <summary>
	/// Quad colours divide each channel by 256, so 255 gives about 0.996 rather than 1, and every
	/// one of these quad colours has zero alpha.
	/// </summary>
	static public readonly Color BLUE_QUAD_COLOR = new Color(34f/256f, 100f/256f, 33f/256f, 0f);
	static public readonly Color BRONZE_QUAD_COLOR = new Color(209f/256f, 83f/256f, 12f/256f, 0f);
	static public readonly Color SILVER_QUAD_COLOR = new Color(193f/256f, 199f/256f, 208f/256f, 0f);
	static public readonly Color GOLD_QUAD_COLOR = new Color(255f/256f, 219f/256f, 0f/256f, 0f);
	static public readonly Color WHITE_QUAD_COLOR = new Color(1.0f, 1.0f, 1.0f, 0f);
	static public readonly Color NORMAL_COLOR = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	static public readonly Color NO_COLOR = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	static public readonly Color SCORE_COLOR = new Color(0.9922f, 0.7804f, 0.2902f, 1f);
	static public readonly Color SCORE_ANIM_COLOR = new Color(0.3922f, 0.9804f, 0.3902f, 1f);
	static public readonly Color SCORE_COLOR_DARK = new Color(0.7227f, 0.5586f, 0.1875f, 1f);
	static public readonly Color SCORE_ANIM_COLOR_DARK = new Color(0f, 0.5859f, 0f, 1f);
	static public readonly Color YELLOW_COLOR = new Color(0.8627f, 0.6314f, 0.1922f, 1f);
	static public readonly Color NUM_SHARED_COLOR = new Color(0.9922f, 0.7804f, 0.2902f, 1f);
	static public readonly Color LETTER_A = new Color(74f/256f, 177f/256f, 25f/256f, 1f);
	static public readonly Color LETTER_B = new Color(248f/256f, 171f/256f, 0f/256f, 1f);
	static Color normalTextColor = new Color(42f/256f, 128f/256f, 178f/256f, 1f);
	static public Color NormalTextColor{get{return normalTextColor;}}
	/// <summary>
	/// Four texture sets indexed 0 to 3, loaded from the BlockWhite, BlockHalf, BlockFull and
	/// BlockEmpty folders in that order. The builders' normal and click arguments index these
	/// arrays directly, so they must lie in 0..3. UL, UR, LL and LR are corner pieces, C the
	/// centre, and S and SL the two edge strips.
	/// </summary>
	static Texture2D[] blockUL = new Texture2D[4];
	static Texture2D[] blockUR = new Texture2D[4];
	static Texture2D[] blockLL = new Texture2D[4];
	static Texture2D[] blockLR = new Texture2D[4];
	static Texture2D[] blockC = new Texture2D[4];
	static Texture2D[] blockS = new Texture2D[4];
	static Texture2D[] blockSL = new Texture2D[4];
	/// <summary>
	/// Scratch references that every builder overwrites, so after a call they point at the last
	/// quad that call created.
	/// </summary>
	static GUIQuad tempChild = null;
	static GUIQuad tempQuad = null;
	static GameObject quadPrefab = null;
	static GameObject childPrefab = null;
	static GameObject textPrefab = null;
	static Texture2D backgroundTex = null;
	static Material colorMaterial = null;
	/// <summary>
	/// LoadResources writes indices 0 to 7 of these three arrays, so GlobalData.NUMBER_OF_TAGS must
	/// be at least eight. The same index picks a tag's prefab, its coloured material and its grey
	/// material.
	/// </summary>
	static GameObject[] tags = new GameObject[GlobalData.NUMBER_OF_TAGS];
	static Material[] tagsActive = new Material[GlobalData.NUMBER_OF_TAGS];
	static Material[] tagsInactive = new Material[GlobalData.NUMBER_OF_TAGS];
	/// <summary>
	/// Eight display names, listed in the same index order as the tag arrays.
	/// </summary>
	static string[] tagNames = new string[8]{"difficult", "easy", "fun", "must play", "fast", "puzzle", "artsy", "rubbish"};
	static public string[] TagNames{get{return tagNames;}}
	static public Texture2D AddAreaHatching{get{return addAreaHatching;}}
	static public Texture2D RemoveAreaHatching{get{return removeAreaHatching;}}

	/// <summary>
	/// Local offsets of the outermost tile centres, recomputed at the start of each frame builder
	/// and read by every piece it places. For 4 by 3 tiles at scale 1 with tile size T,
	/// hStartPosition is -1.5T and vStartPosition is T.
	/// </summary>
	static float hStartPosition = 0.0f;
	static float vStartPosition = 0.0f;

	/// <summary>
	/// Fills every static asset field from Resources. It must run before any other method here,
	/// because the builders instantiate quadPrefab and index the texture arrays without checks. The
	/// `as` casts leave a field null when a path is missing or holds another asset type.
	/// </summary>
	static public void LoadResources()
	{
		quadPrefab = Resources.Load("Prefabs/GUI/GUIQuad") as GameObject;
		childPrefab = Resources.Load("Prefabs/GUI/ChildQuad") as GameObject;
		textPrefab = Resources.Load("Prefabs/GUI/TextMesh") as GameObject;
		backgroundTex = Resources.Load("Textures/Background/Background") as Texture2D;
		colorMaterial = Resources.Load("Materials/quad_model_overlay") as Material;

		// Index 0 of every block array is one set. Each group below fills the next index with the
		// same seven pieces from another folder.
		blockUL[0] = Resources.Load("Textures/Menu/Buttons/BlockWhite/block_crnr_ul") as Texture2D;
		blockUR[0] = Resources.Load("Textures/Menu/Buttons/BlockWhite/block_crnr_ur") as Texture2D;
		blockLL[0] = Resources.Load("Textures/Menu/Buttons/BlockWhite/block_crnr_ll") as Texture2D;
		blockLR[0] = Resources.Load("Textures/Menu/Buttons/BlockWhite/block_crnr_lr") as Texture2D;
		blockC[0] = Resources.Load("Textures/Menu/Buttons/BlockWhite/block_center") as Texture2D;
		blockS[0] = Resources.Load("Textures/Menu/Buttons/BlockWhite/block_mid") as Texture2D;
		blockSL[0] = Resources.Load("Textures/Menu/Buttons/BlockWhite/block_mid_l") as Texture2D;

		blockUL[1] = Resources.Load("Textures/Menu/Buttons/BlockHalf/block_crnr_ul_half") as Texture2D;
		blockUR[1] = Resources.Load("Textures/Menu/Buttons/BlockHalf/block_crnr_ur_half") as Texture2D;
		blockLL[1] = Resources.Load("Textures/Menu/Buttons/BlockHalf/block_crnr_ll_half") as Texture2D;
		blockLR[1] = Resources.Load("Textures/Menu/Buttons/BlockHalf/block_crnr_lr_half") as Texture2D;
		blockC[1] = Resources.Load("Textures/Menu/Buttons/BlockHalf/block_center_half") as Texture2D;
		blockS[1] = Resources.Load("Textures/Menu/Buttons/BlockHalf/block_mid_half") as Texture2D;
		blockSL[1] = Resources.Load("Textures/Menu/Buttons/BlockHalf/block_mid_l_half") as Texture2D;

		blockUL[2] = Resources.Load("Textures/Menu/Buttons/BlockFull/block_crnr_ul_full") as Texture2D;
		blockUR[2] = Resources.Load("Textures/Menu/Buttons/BlockFull/block_crnr_ur_full") as Texture2D;
		blockLL[2] = Resources.Load("Textures/Menu/Buttons/BlockFull/block_crnr_ll_full") as Texture2D;
		blockLR[2] = Resources.Load("Textures/Menu/Buttons/BlockFull/block_crnr_lr_full") as Texture2D;
		blockC[2] = Resources.Load("Textures/Menu/Buttons/BlockFull/block_center_full") as Texture2D;
		blockS[2] = Resources.Load("Textures/Menu/Buttons/BlockFull/block_mid_full") as Texture2D;
		blockSL[2] = Resources.Load("Textures/Menu/Buttons/BlockFull/block_mid_l_full") as Texture2D;

		blockUL[3] = Resources.Load("Textures/Menu/Buttons/BlockEmpty/block_crnr_ul_empty") as Texture2D;
		blockUR[3] = Resources.Load("Textures/Menu/Buttons/BlockEmpty/block_crnr_ur_empty") as Texture2D;
		blockLL[3] = Resources.Load("Textures/Menu/Buttons/BlockEmpty/block_crnr_ll_empty") as Texture2D;
		blockLR[3] = Resources.Load("Textures/Menu/Buttons/BlockEmpty/block_crnr_lr_empty") as Texture2D;
		// Set 3's centre is the popup tile rather than a BlockEmpty texture. The builders tile it
		// with an unlit shader at one repeat per 8 units.
		blockC[3] = Resources.Load("Textures/Menu/popup_tile") as Texture2D;
		blockS[3] = Resources.Load("Textures/Menu/Buttons/BlockEmpty/block_mid_empty") as Texture2D;
		blockSL[3] = Resources.Load("Textures/Menu/Buttons/BlockEmpty/block_mid_l_empty") as Texture2D;

		tags[0] = Resources.Load("Prefabs/GUI/TagDifficult") as GameObject;
		tags[1] = Resources.Load("Prefabs/GUI/TagEasy") as GameObject;
		tags[2] = Resources.Load("Prefabs/GUI/TagFun") as GameObject;
		tags[3] = Resources.Load("Prefabs/GUI/TagMustPlay") as GameObject;
		tags[4] = Resources.Load("Prefabs/GUI/TagFast") as GameObject;
		tags[5] = Resources.Load("Prefabs/GUI/TagPuzzle") as GameObject;
		tags[6] = Resources.Load("Prefabs/GUI/TagLame") as GameObject;
		tags[7] = Resources.Load("Prefabs/GUI/TagRubbish") as GameObject;
		tagsActive[0] = Resources.Load("Materials/Tags/tag_difficult") as Material;
		tagsActive[1] = Resources.Load("Materials/Tags/tag_easy") as Material;
		tagsActive[2] = Resources.Load("Materials/Tags/tag_fun") as Material;
		tagsActive[3] = Resources.Load("Materials/Tags/tag_mustplay") as Material;
		tagsActive[4] = Resources.Load("Materials/Tags/tag_fast") as Material;
		tagsActive[5] = Resources.Load("Materials/Tags/tag_puzzle") as Material;
		tagsActive[6] = Resources.Load("Materials/Tags/tag_artsy") as Material;
		tagsActive[7] = Resources.Load("Materials/Tags/tag_rubbish") as Material;
		tagsInactive[0] = Resources.Load("Materials/Tags/tag_difficult_grey") as Material;
		tagsInactive[1] = Resources.Load("Materials/Tags/tag_easy_grey") as Material;
		tagsInactive[2] = Resources.Load("Materials/Tags/tag_fun_grey") as Material;
		tagsInactive[3] = Resources.Load("Materials/Tags/tag_mustplay_grey") as Material;
		tagsInactive[4] = Resources.Load("Materials/Tags/tag_fast_grey") as Material;
		tagsInactive[5] = Resources.Load("Materials/Tags/tag_puzzle_grey") as Material;
		tagsInactive[6] = Resources.Load("Materials/Tags/tag_artsy_grey") as Material;
		tagsInactive[7] = Resources.Load("Materials/Tags/tag_rubbish_grey") as Material;

		// Only the set-3 branches of AddRectangle and AddObjectsBackground place these two
		// hatching textures.
		hatchingUL = Resources.Load("Textures/Menu/hatching_ul") as Texture2D;
		hatchingLR = Resources.Load("Textures/Menu/hatching_lr") as Texture2D;

		addAreaHatching = Resources.Load("Textures/LevelEditor/hatching_addArea") as Texture2D;
		removeAreaHatching = Resources.Load("Textures/LevelEditor/hatching_deleteArea") as Texture2D;
	}

	/// <summary>
	/// Turns parent into a tab. It sets the "ButtonPress" sound and clears the parent's tint, then
	/// adds children for the top line, both side lines, the two top corners and the centre. No
	/// bottom line or lower corners are created, so that side stays open. horizontal and vertical
	/// give the size in tiles, and every child offset and size is divided by the scale factors.
	/// </summary>
	static public void AddTabButton(int horizontal, int vertical, GameObject parent, float horizontalScale, float verticalScale, int normal, int click)
	{
		parent.GetComponent<GUIQuad>().SoundEffect = "ButtonPress";
		parent.GetComponent<GUIQuad>().Material.SetColor("_TintColor", NO_COLOR);
		// Centre of the first of horizontal tiles laid out around zero. With 4 tiles, tile width T
		// and scale 1 this is -2T + 0.5T = -1.5T. vStartPosition mirrors it upward, so 3 tiles
		// give 1.5T - 0.5T = T.
		hStartPosition = -(float)(horizontal)*0.5f*(GlobalData.INGAME_TILE_SIZE.x/horizontalScale) + GlobalData.INGAME_TILE_SIZE.x/horizontalScale*0.5f;
		vStartPosition = (float)(vertical)*0.5f*(GlobalData.INGAME_TILE_SIZE.y/verticalScale) - GlobalData.INGAME_TILE_SIZE.y/verticalScale*0.5f;

		// The bounds get the same scale factors that divide every child offset and size below.
		parent.GetComponent<GUIQuad>().SetBoundsScale(new Vector3(horizontalScale, verticalScale, 1.0f));

		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		// The top line sits one tile above the top tile centre. It is rotated 90 degrees, so its
		// local y runs horizontally; that is why the y scale carries the horizontal tile count and
		// the x scale the thickness.
		tempChild.InitChild(parent.transform, "hori_line", blockS[normal], new Vector3(0.0f, vStartPosition + GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		if(click >= 0)
		{
			// HighMaterial gets the same per-tile repeat as the normal material set below, so the
			// strip texture repeats once per tile in both states.
			tempChild.HighlightMaterial = blockS[click];
			tempChild.HighMaterial.mainTextureScale = new Vector2(1.0f, (float)horizontal);
		}
		tempChild.transform.Rotate(0.0f, 0.0f, 90.0f);
		// Stretching the strip by the tile count while setting mainTextureScale to that count
		// repeats the texture instead of stretching it. For 4 tiles the strip is 4/horizontalScale
		// long with 4 repeats.
		tempChild.transform.localScale = new Vector3(1.0f/verticalScale, 1.0f/horizontalScale*horizontal, 1.0f);
		tempChild.GetComponent<GUIQuad>().Material.mainTextureScale = new Vector2(1.0f, (float)horizontal);

		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		// The side lines sit one tile beyond the outermost tile centres, at ±(hStartPosition -
		// tile width), which is ±2.5T for 4 tiles. This side uses the S strip and the opposite
		// side the SL strip. Neither is rotated, so the y scale spans the vertical tiles.
		tempChild.InitChild(parent.transform, "vert_line", blockS[normal], new Vector3(-hStartPosition + GlobalData.INGAME_TILE_SIZE.x/horizontalScale, 0.0f, -0.25f));
		if(click >= 0)
		{
			tempChild.HighlightMaterial = blockS[click];
			tempChild.HighMaterial.mainTextureScale = new Vector2(1.0f, (float)vertical);
		}
		tempChild.transform.localScale = new Vector3(1.0f/horizontalScale, 1.0f/verticalScale*vertical, 1.0f);
		tempChild.GetComponent<GUIQuad>().Material.mainTextureScale = new Vector2(1.0f, (float)vertical);

		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(parent.transform, "vert_line", blockSL[normal], new Vector3(hStartPosition - GlobalData.INGAME_TILE_SIZE.x/horizontalScale, 0.0f, -0.25f));
		if(click >= 0)
		{
			tempChild.HighlightMaterial = blockSL[click];
			tempChild.HighMaterial.mainTextureScale = new Vector2(1.0f, (float)vertical);
		}
		tempChild.transform.localScale = new Vector3(1.0f/horizontalScale, 1.0f/verticalScale*vertical, 1.0f);
		tempChild.GetComponent<GUIQuad>().Material.mainTextureScale = new Vector2(1.0f, (float)vertical);

		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		// The two corners sit where the top line meets each side line, at the same x as the side
		// lines and the same y as the top line.
		tempChild.InitChild(parent.transform, "crnr_ul", blockUL[normal], new Vector3(-hStartPosition + GlobalData.INGAME_TILE_SIZE.x/horizontalScale, vStartPosition + GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		if(click >= 0) tempChild.HighlightMaterial = blockUL[click];

		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(parent.transform, "crnr_ur", blockUR[normal], new Vector3(hStartPosition - GlobalData.INGAME_TILE_SIZE.x/horizontalScale, vStartPosition + GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		if(click >= 0) tempChild.HighlightMaterial = blockUR[click];

		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		// The centre covers exactly horizontal by vertical tiles and its texture repeat is left as
		// InitChild set it.
		tempChild.InitChild(parent.transform, "center", blockC[normal], new Vector3(0.0f, 0.0f, -0.25f));
		tempChild.transform.localScale = new Vector3(horizontal/horizontalScale, vertical/verticalScale, 1.0f);
		if(click >= 0) tempChild.HighlightMaterial = blockC[click];
	}

	/// <summary>
	/// Creates a 100 by 100 quad under parent with the white chalk texture repeated 12.5 times per
	/// axis, so one repeat spans 8 units. It is set up with Init rather than InitChild, and the
	/// quad is returned.
	/// </summary>
	static public GUIQuad AddBackgroundSquare(GameObject parent, int num)
	{
		tempChild = (MonoBehaviour.Instantiate (quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.Init (parent.transform, "center", Resources.Load("Textures/Background/BackgroundWhiteChalk") as Texture2D, new Vector3 (0.0f, 0.0f, -0.25f));
		tempChild.transform.localScale = new Vector3 (100.0f, 100.0f, 1.0f);
		tempChild.GetComponent<GUIQuad> ().Material.mainTextureScale = new Vector2 (12.5f, 12.5f);
		// Writing sharedMaterial changes the tint on every renderer that shares that material, not
		// only on this quad.
		tempChild.renderer.sharedMaterial.SetColor ("_TintColor", new Color (0.5f, 0.5f, 0.5f, 0.25f));
		return tempChild;
	}

	/// <summary>
	/// Builds a closed frame on parent from top and bottom lines, two side lines, four corners and
	/// a centre. All four corners use the single upper-left texture, rotated into place. No sound
	/// effect is set here.
	/// </summary>
	static public void AddRectangle(int horizontal, int vertical, GameObject parent, float horizontalScale, float verticalScale, int normal, int click)
	{
		// The parent's tint is set to NO_COLOR, with all channels zero, before its pieces are
		// added as children.
		parent.GetComponent<GUIQuad>().Material.SetColor("_TintColor", NO_COLOR);
		hStartPosition = -(float)(horizontal)*0.5f*(GlobalData.INGAME_TILE_SIZE.x/horizontalScale) + GlobalData.INGAME_TILE_SIZE.x/horizontalScale*0.5f;
		vStartPosition = (float)(vertical)*0.5f*(GlobalData.INGAME_TILE_SIZE.y/verticalScale) - GlobalData.INGAME_TILE_SIZE.y/verticalScale*0.5f;
		
		parent.GetComponent<GUIQuad>().SetBoundsScale(new Vector3(horizontalScale, verticalScale, 1.0f));
		
		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(parent.transform, "hori_line", blockS[normal], new Vector3(0.0f, vStartPosition + GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		if(click >= 0)
		{
			tempChild.HighlightMaterial = blockS[click];
			tempChild.HighMaterial.mainTextureScale = new Vector2(1.0f, (float)horizontal);
		}
		tempChild.transform.Rotate(0.0f, 0.0f, 90.0f);
		tempChild.transform.localScale = new Vector3(1.0f/verticalScale, 1.0f/horizontalScale*horizontal, 1.0f);
		tempChild.GetComponent<GUIQuad>().Material.mainTextureScale = new Vector2(1.0f, (float)horizontal);
		
		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		// The bottom line mirrors the top at -vStartPosition minus one tile height. It is rotated
		// -90 degrees, so the same strip texture faces the other way.
		tempChild.InitChild(parent.transform, "hori_line", blockS[normal], new Vector3(0.0f, -vStartPosition - GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		if(click >= 0)
		{
			tempChild.HighlightMaterial = blockS[click];
			tempChild.HighMaterial.mainTextureScale = new Vector2(1.0f, (float)horizontal);
		}
		tempChild.transform.Rotate(0.0f, 0.0f, -90.0f);
		tempChild.transform.localScale = new Vector3(1.0f/verticalScale, 1.0f/horizontalScale*horizontal, 1.0f);
		tempChild.GetComponent<GUIQuad>().Material.mainTextureScale = new Vector2(1.0f, (float)horizontal);
		
		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(parent.transform, "vert_line", blockS[normal], new Vector3(-hStartPosition + GlobalData.INGAME_TILE_SIZE.x/horizontalScale, 0.0f, -0.25f));
		if(click >= 0)
		{
			tempChild.HighlightMaterial = blockS[click];
			tempChild.HighMaterial.mainTextureScale = new Vector2(1.0f, (float)vertical);
		}
		tempChild.transform.localScale = new Vector3(1.0f/horizontalScale, 1.0f/verticalScale*vertical, 1.0f);
		tempChild.GetComponent<GUIQuad>().Material.mainTextureScale = new Vector2(1.0f, (float)vertical);
		
		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		// A 180 degree turn makes the same edge strip face the opposite side instead of using the
		// SL texture.
		tempChild.InitChild(parent.transform, "vert_line", blockS[normal], new Vector3(hStartPosition - GlobalData.INGAME_TILE_SIZE.x/horizontalScale, 0.0f, -0.25f));
		if(click >= 0)
		{
			tempChild.HighlightMaterial = blockS[click];
			tempChild.HighMaterial.mainTextureScale = new Vector2(1.0f, (float)vertical);
		}
		tempChild.transform.Rotate(0.0f, 0.0f, 180.0f);
		tempChild.transform.localScale = new Vector3(1.0f/horizontalScale, 1.0f/verticalScale*vertical, 1.0f);
		tempChild.GetComponent<GUIQuad>().Material.mainTextureScale = new Vector2(1.0f, (float)vertical);
		
		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(parent.transform, "crnr_ul", blockUL[normal], new Vector3(-hStartPosition + GlobalData.INGAME_TILE_SIZE.x/horizontalScale, vStartPosition + GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		if(click >= 0) tempChild.HighlightMaterial = blockUL[click];
		
		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		// A turn of ±90 degrees swaps the quad's local axes, so the scales are swapped to
		// 1/verticalScale and 1/horizontalScale to keep the corner's footprint matching the
		// unrotated one.
		tempChild.InitChild(parent.transform, "crnr_ur", blockUL[normal], new Vector3(hStartPosition - GlobalData.INGAME_TILE_SIZE.x/horizontalScale, vStartPosition + GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		if(click >= 0) tempChild.HighlightMaterial = blockUL[click];
		tempChild.transform.Rotate(0.0f, 0.0f, 90.0f);
		tempChild.transform.localScale = new Vector3(1.0f/verticalScale, 1.0f/horizontalScale, 1.0f);
		
		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(parent.transform, "crnr_ll", blockUL[normal], new Vector3(-hStartPosition + GlobalData.INGAME_TILE_SIZE.x/horizontalScale, -vStartPosition - GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		if(click >= 0) tempChild.HighlightMaterial = blockUL[click];
		tempChild.transform.Rotate(0.0f, 0.0f, -90.0f);
		tempChild.transform.localScale = new Vector3(1.0f/verticalScale, 1.0f/horizontalScale, 1.0f);
		
		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		// A 180 degree turn keeps the axes aligned, so this corner needs no scale swap.
		tempChild.InitChild(parent.transform, "crnr_lr", blockUL[normal], new Vector3(hStartPosition - GlobalData.INGAME_TILE_SIZE.x/horizontalScale, -vStartPosition - GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		if(click >= 0) tempChild.HighlightMaterial = blockUL[click];
		tempChild.transform.Rotate(0.0f, 0.0f, 180.0f);

		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		// The centre is placed at depth -0.5, apart from the -0.25 used by every border piece.
		tempChild.InitChild(parent.transform, "center", blockC[normal], new Vector3(0.0f, 0.0f, -0.5f));
		// Set 3 grows the centre by a fixed 1.6 units per axis beyond the tile area, without
		// dividing by the scale factors. It is tiled unlit at one repeat per 8 units, so 4 tiles
		// at scale 1 give a width of 5.6 and a repeat of 0.7.
		if(normal == 3)
		{
			tempChild.transform.localScale = new Vector3(horizontal/horizontalScale+1.6f, vertical/verticalScale+1.6f, 1.0f);
			tempChild.Material.shader = Shader.Find("Unlit/Texture");
			tempChild.Material.mainTextureScale = new Vector2(tempChild.transform.localScale.x/8.0f, tempChild.transform.localScale.y/8.0f);
			if(click >= 0) tempChild.HighlightMaterial = blockC[click];

			tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
			// The hatching is nudged inward from the corner positions by fixed 0.14 and 0.18
			// offsets and given a fixed 3 by 3 size.
			tempChild.InitChild(parent.transform, "hatching_ul", hatchingUL, new Vector3(-hStartPosition + GlobalData.INGAME_TILE_SIZE.x/horizontalScale - 0.14f, vStartPosition + GlobalData.INGAME_TILE_SIZE.y/verticalScale - 0.18f, -0.25f));
			tempChild.transform.localScale = new Vector3(3.0f, 3.0f, 1.0f);

			tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
			tempChild.InitChild(parent.transform, "hatching_lr", hatchingLR, new Vector3(hStartPosition - GlobalData.INGAME_TILE_SIZE.x/horizontalScale + 0.14f, -vStartPosition - GlobalData.INGAME_TILE_SIZE.y/verticalScale + 0.18f, -0.25f));
			tempChild.transform.localScale = new Vector3(3.0f, 3.0f, 1.0f);
		}
		else tempChild.transform.localScale = new Vector3(horizontal/horizontalScale, vertical/verticalScale, 1.0f);
		// For set 3 the last child created is the lower-right hatching; its centre got the
		// highlight above.
		if(click >= 0 && normal != 3) tempChild.HighlightMaterial = blockC[click];
	}

	/// <summary>
	/// Builds a closed, clickable frame on parent with the "ItemPress" sound. Each of the four
	/// corners has its own texture, so none is rotated. The top line and the side at
	/// -hStartPosition plus one tile use the S strip, while the bottom line and the other side use
	/// the SL strip. The parent's tint is left as it was.
	/// </summary>
	static public void AddRectangleButton(int horizontal, int vertical, GameObject parent, float horizontalScale, float verticalScale, int normal, int click)
	{
		parent.GetComponent<GUIQuad>().SoundEffect = "ItemPress";

		hStartPosition = -(float)(horizontal)*0.5f*(GlobalData.INGAME_TILE_SIZE.x/horizontalScale) + GlobalData.INGAME_TILE_SIZE.x/horizontalScale*0.5f;
		vStartPosition = (float)(vertical)*0.5f*(GlobalData.INGAME_TILE_SIZE.y/verticalScale) - GlobalData.INGAME_TILE_SIZE.y/verticalScale*0.5f;
		
		parent.GetComponent<GUIQuad>().SetBoundsScale(new Vector3(horizontalScale, verticalScale, 1.0f));
		
		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(parent.transform, "hori_line", blockS[normal], new Vector3(0.0f, vStartPosition + GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		if(click >= 0)
		{
			tempChild.HighlightMaterial = blockS[click];
			tempChild.HighMaterial.mainTextureScale = new Vector2(1.0f, (float)horizontal);
		}
		tempChild.transform.Rotate(0.0f, 0.0f, 90.0f);
		tempChild.transform.localScale = new Vector3(1.0f/verticalScale, 1.0f/horizontalScale*horizontal, 1.0f);
		tempChild.GetComponent<GUIQuad>().Material.mainTextureScale = new Vector2(1.0f, (float)horizontal);
		
		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		// The bottom line keeps the same 90 degree rotation as the top. Its different look comes
		// from the SL texture, not from a mirrored rotation.
		tempChild.InitChild(parent.transform, "hori_line", blockSL[normal], new Vector3(0.0f, -vStartPosition - GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		if(click >= 0)
		{
			tempChild.HighlightMaterial = blockSL[click];
			tempChild.HighMaterial.mainTextureScale = new Vector2(1.0f, (float)horizontal);
		}
		tempChild.transform.Rotate(0.0f, 0.0f, 90.0f);
		tempChild.transform.localScale = new Vector3(1.0f/verticalScale, 1.0f/horizontalScale*horizontal, 1.0f);
		tempChild.GetComponent<GUIQuad>().Material.mainTextureScale = new Vector2(1.0f, (float)horizontal);

		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(parent.transform, "vert_line", blockS[normal], new Vector3(-hStartPosition + GlobalData.INGAME_TILE_SIZE.x/horizontalScale, 0.0f, -0.25f));
		if(click >= 0)
		{
			tempChild.HighlightMaterial = blockS[click];
			tempChild.HighMaterial.mainTextureScale = new Vector2(1.0f, (float)vertical);
		}
		tempChild.transform.localScale = new Vector3(1.0f/horizontalScale, 1.0f/verticalScale*vertical, 1.0f);
		tempChild.GetComponent<GUIQuad>().Material.mainTextureScale = new Vector2(1.0f, (float)vertical);
		
		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(parent.transform, "vert_line", blockSL[normal], new Vector3(hStartPosition - GlobalData.INGAME_TILE_SIZE.x/horizontalScale, 0.0f, -0.25f));
		if(click >= 0)
		{
			tempChild.HighlightMaterial = blockSL[click];
			tempChild.HighMaterial.mainTextureScale = new Vector2(1.0f, (float)vertical);
		}
		tempChild.transform.localScale = new Vector3(1.0f/horizontalScale, 1.0f/verticalScale*vertical, 1.0f);
		tempChild.GetComponent<GUIQuad>().Material.mainTextureScale = new Vector2(1.0f, (float)vertical);
		
		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(parent.transform, "crnr_ul", blockUL[normal], new Vector3(-hStartPosition + GlobalData.INGAME_TILE_SIZE.x/horizontalScale, vStartPosition + GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		if(click >= 0) tempChild.HighlightMaterial = blockUL[click];
		
		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(parent.transform, "crnr_ur", blockUR[normal], new Vector3(hStartPosition - GlobalData.INGAME_TILE_SIZE.x/horizontalScale, vStartPosition + GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		if(click >= 0) tempChild.HighlightMaterial = blockUR[click];
		
		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(parent.transform, "crnr_ll", blockLL[normal], new Vector3(-hStartPosition + GlobalData.INGAME_TILE_SIZE.x/horizontalScale, -vStartPosition - GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		if(click >= 0) tempChild.HighlightMaterial = blockLL[click];
		
		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(parent.transform, "crnr_lr", blockLR[normal], new Vector3(hStartPosition - GlobalData.INGAME_TILE_SIZE.x/horizontalScale, -vStartPosition - GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		if(click >= 0) tempChild.HighlightMaterial = blockLR[click];
		
		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(parent.transform, "center", blockC[normal], new Vector3(0.0f, 0.0f, -0.5f));
		// The same set-3 enlargement as in AddRectangle, again with the 1.6 margin not divided by
		// the scale factors.
		if(normal == 3)
		{
			tempChild.transform.localScale = new Vector3(horizontal/horizontalScale+1.6f, vertical/verticalScale+1.6f, 1.0f);
			tempChild.Material.shader = Shader.Find("Unlit/Texture");
			tempChild.Material.mainTextureScale = new Vector2(tempChild.transform.localScale.x/8.0f, tempChild.transform.localScale.y/8.0f);
		}
		else tempChild.transform.localScale = new Vector3(horizontal/horizontalScale, vertical/verticalScale, 1.0f);
		
		if(click >= 0)
		{
			tempChild.HighlightMaterial = blockC[click];
			// A click set of 3 replaces the centre size chosen above with one whose 1.6 margin is
			// divided by the scales, and retiles the highlight material to that size. For 4 tiles
			// at horizontalScale 2 this gives a width of 2.8, against 3.6 from the normal set-3
			// branch.
			if(click == 3)
			{
				tempChild.transform.localScale = new Vector3(horizontal/horizontalScale+1.6f/horizontalScale, vertical/verticalScale+1.6f/verticalScale, 1.0f);
				tempChild.HighMaterial.shader = Shader.Find("Unlit/Texture");
				tempChild.HighMaterial.mainTextureScale = new Vector2(tempChild.transform.localScale.x/8.0f, tempChild.transform.localScale.y/8.0f);
			}
		}
	}

	/// <summary>
	/// Creates a free-standing quad carrying a Stars component that shows rating; greyStars
	/// additionally calls InitGreyStars. The quad is neither parented nor positioned, so the caller
	/// does that.
	/// </summary>
	static public GUIQuad InitStars(int rating, bool greyStars)
	{
		tempQuad = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempQuad.gameObject.AddComponent<Stars>().InitRatingStars(rating);
		if(greyStars) tempQuad.gameObject.GetComponent<Stars>().InitGreyStars();
		return tempQuad;
	}

	/// <summary>
	/// Instantiates the tag prefab at index, which must be a slot filled by LoadResources, and
	/// multiplies its prefab scale by scale. The renderer's material becomes the normal state and a
	/// fresh copy of the grey material becomes HighMaterial.
	/// </summary>
	static public GUIQuad InitTag(int index, float scale)
	{
		tempQuad = (MonoBehaviour.Instantiate(tags[index]) as GameObject).GetComponent<GUIQuad>();
		tempQuad.transform.localScale *= scale;
		// Reading renderer.material gives this renderer its own material instance, so later
		// changes stay off the prefab's shared material.
		tempQuad.GetComponent<GUIQuad>().Material = tempQuad.renderer.material;
		tempQuad.GetComponent<GUIQuad>().HighMaterial = MonoBehaviour.Instantiate(tagsInactive[index]) as Material;
		return tempQuad;
	}

	/// <summary>
	/// The scale is recomputed from the prefab's original scale rather than the quad's current one,
	/// so repeated calls do not compound. The coloured material is then assigned and read back, so
	/// GUIQuad.Material matches what the renderer now uses.
	/// </summary>
	static public void UpdateTag(int index, float scale, GUIQuad quad)
	{
		quad.transform.localScale = tags[index].transform.localScale*scale;
		quad.renderer.material = tagsActive[index];
		quad.GetComponent<GUIQuad>().Material = quad.renderer.material;
	}

	/// <summary>
	/// Creates and returns a new root quad at position with depth -2 and a cleared tint. Under it,
	/// it builds a framed panel of horizontal by vertical tiles in set normal, plus a narrower
	/// section at negative x that is always drawn in set 2. No highlight materials are assigned.
	/// Several offsets here are fixed numbers (0.8, 3.5, -2.25, -2.8) that are not divided by the
	/// scale factors, unlike the tile-based ones.
	/// </summary>
	static public GUIQuad AddObjectsBackground(Vector3 position, int horizontal, int vertical, float horizontalScale, float verticalScale, int normal, int arrowBack)
	{
		tempQuad = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempQuad.renderer.material.SetColor("_TintColor", NO_COLOR);
		tempQuad.SetPosition(position);
		tempQuad.Depth = -2.0f;

		hStartPosition = -(float)(horizontal)*0.5f*(GlobalData.INGAME_TILE_SIZE.x/horizontalScale) + GlobalData.INGAME_TILE_SIZE.x/horizontalScale*0.5f;
		vStartPosition = (float)(vertical)*0.5f*(GlobalData.INGAME_TILE_SIZE.y/verticalScale) - GlobalData.INGAME_TILE_SIZE.y/verticalScale*0.5f;

		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(tempQuad.transform, "hori_line", blockS[normal], new Vector3(0.8f, vStartPosition + GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		tempChild.transform.Rotate(0.0f, 0.0f, 90.0f);
		// The top and bottom lines span horizontal + 2 tiles while their texture repeats
		// horizontal - 3 times, so the repeat is only positive when horizontal is above 3.
		tempChild.transform.localScale = new Vector3(1.0f/verticalScale, 1.0f/horizontalScale*(horizontal+2), 1.0f);
		tempChild.GetComponent<GUIQuad>().Material.mainTextureScale = new Vector2(1.0f, (float)(horizontal-3));

		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(tempQuad.transform, "hori_line", blockS[normal], new Vector3(0.8f, -vStartPosition - GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		tempChild.transform.Rotate(0.0f, 0.0f, -90.0f);
		tempChild.transform.localScale = new Vector3(1.0f/verticalScale, 1.0f/horizontalScale*(horizontal+2), 1.0f);
		tempChild.GetComponent<GUIQuad>().Material.mainTextureScale = new Vector2(1.0f, (float)(horizontal-3));

		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		// In this set only the side at x 3.5 gets a line and corners. The lower corner reuses the
		// upper-left texture, turned -90 degrees.
		tempChild.InitChild(tempQuad.transform, "vert_line", blockS[normal], new Vector3(3.5f, 0.0f, -0.25f));
		tempChild.transform.localScale = new Vector3(1.0f/horizontalScale, 1.0f/verticalScale*vertical, 1.0f);
		tempChild.GetComponent<GUIQuad>().Material.mainTextureScale = new Vector2(1.0f, (float)vertical);

		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(tempQuad.transform, "crnr_ul", blockUL[normal], new Vector3(3.5f, vStartPosition + GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));

		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(tempQuad.transform, "crnr_ll", blockUL[normal], new Vector3(3.5f, -vStartPosition - GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		tempChild.transform.Rotate(0.0f, 0.0f, -90.0f);

		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		// The centre is three tiles wider than the tile count and 1.6 units taller, tiled unlit at
		// one repeat per 8 units.
		tempChild.InitChild(tempQuad.transform, "center", blockC[normal], new Vector3(0.9f, 0.0f, -0.5f));
		tempChild.transform.localScale = new Vector3((horizontal+3)/horizontalScale, vertical/verticalScale+1.6f, 1.0f);
		tempChild.Material.shader = Shader.Find("Unlit/Texture");
		tempChild.Material.mainTextureScale = new Vector2(tempChild.transform.localScale.x/8.0f, tempChild.transform.localScale.y/8.0f);

		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		// The hatching sits at the tile-based corner positions shifted by fixed amounts, 0.84 and
		// 0.9 in x and 0.18 in y.
		tempChild.InitChild(tempQuad.transform, "hatching_ul", hatchingUL, new Vector3(-hStartPosition + GlobalData.INGAME_TILE_SIZE.x/horizontalScale + 0.84f, vStartPosition + GlobalData.INGAME_TILE_SIZE.y/verticalScale - 0.18f, -0.25f));
		tempChild.transform.localScale = new Vector3(3.0f, 3.0f, 1.0f);	
		
		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(tempQuad.transform, "hatching_lr", hatchingLR, new Vector3(hStartPosition - GlobalData.INGAME_TILE_SIZE.x/horizontalScale + 0.9f, -vStartPosition - GlobalData.INGAME_TILE_SIZE.y/verticalScale + 0.18f, -0.25f));
		tempChild.transform.localScale = new Vector3(3.0f, 3.0f, 1.0f);

		// From here on every piece uses set 2 regardless of normal. The top and bottom strips are
		// 4.5 units long with 3 texture repeats. They are followed by a centre, two corners and a
		// side line at x -2.8, rotated 180 degrees like the opposite side in AddRectangle.
		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(tempQuad.transform, "hori_line_arrow", blockS[2], new Vector3(-2.25f, vStartPosition + GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		tempChild.transform.Rotate(0.0f, 0.0f, 90.0f);
		tempChild.transform.localScale = new Vector3(1.0f/verticalScale, 1.0f/horizontalScale*4.5f, 1.0f);
		tempChild.GetComponent<GUIQuad>().Material.mainTextureScale = new Vector2(1.0f, 3.0f);

		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(tempQuad.transform, "hori_line_arrow", blockS[2], new Vector3(-2.25f, -vStartPosition - GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		tempChild.transform.Rotate(0.0f, 0.0f, -90.0f);
		tempChild.transform.localScale = new Vector3(1.0f/verticalScale, 1.0f/horizontalScale*4.5f, 1.0f);
		tempChild.GetComponent<GUIQuad>().Material.mainTextureScale = new Vector2(1.0f, 3.0f);

		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(tempQuad.transform, "center", blockC[2], new Vector3(-2.25f, 0.0f, -0.5f));
		tempChild.transform.localScale = new Vector3(4.5f/horizontalScale, vertical/verticalScale, 1.0f);
		tempChild.Material.shader = Shader.Find("Unlit/Texture");
		tempChild.Material.mainTextureScale = new Vector2(tempChild.transform.localScale.x/8.0f, tempChild.transform.localScale.y/8.0f);

		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(tempQuad.transform, "crnr_ur", blockUL[2], new Vector3(-2.8f, vStartPosition + GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		tempChild.transform.Rotate(0.0f, 0.0f, 90.0f);

		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(tempQuad.transform, "crnr_lr", blockUL[2], new Vector3(-2.8f, -vStartPosition - GlobalData.INGAME_TILE_SIZE.y/verticalScale, -0.25f));
		tempChild.transform.Rotate(0.0f, 0.0f, 180.0f);

		tempChild = (MonoBehaviour.Instantiate(quadPrefab) as GameObject).GetComponent<GUIQuad>();
		tempChild.InitChild(tempQuad.transform, "vert_line", blockS[2], new Vector3(-2.8f, 0.0f, -0.25f));
		tempChild.transform.Rotate(0.0f, 0.0f, 180.0f);
		tempChild.transform.localScale = new Vector3(1.0f/horizontalScale, 1.0f/verticalScale*vertical, 1.0f);
		tempChild.GetComponent<GUIQuad>().Material.mainTextureScale = new Vector2(1.0f, (float)vertical);

		// Only the root is returned; the children are reached through its transform, and tempChild
		// is left on the last side line.
		return tempQuad;
	}
}
