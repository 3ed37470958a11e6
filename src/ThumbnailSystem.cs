/*
 * Draws a level string as a pixel-art Texture2D, with one 8x8 pixel block per grid cell.
 * GetThumbnail has LevelData parse the string into three shared layers, then walks the grid three
 * times: a background pass fills every cell, an object pass stamps 16x16 sprites, and a wall pass
 * paints 5-pixel strips and corner pieces inside open cells that touch walls or the grid border.
 * Each AssignColorArray method fills or replaces a shared Color buffer, and the next Draw call
 * copies that buffer into the texture, so a Draw shows whatever the last Assign left there. The
 * finished texture is uploaded and returned.
 */
using UnityEngine;

/// <summary>
/// Every field is working state reused by each call. The three layers are overwritten by each
/// parse, the Color buffers are refilled or replaced before each draw, and the loop counters are
/// fields rather than locals. A thumbnail must therefore be finished before the next GetThumbnail
/// call on the same component starts. Texture rows run bottom to top, so the (ROWS - 1 - row) flips
/// in the Draw methods put level row 0 at the top of the image.
/// </summary>
public class ThumbnailSystem : MonoBehaviour 
{
	//Variables
	private const int blockSize = 8;
	/// <summary>
	/// Depth in pixels of the wall and corner buffers. In each wall buffer, the row or column
	/// nearest the cell centre holds colorIgnore, so the painted strip is 5 pixels thick. The east
	/// and north areas start 8 - 6 = 2 pixels into the cell, so their 6-pixel span ends on the
	/// cell's last pixel.
	/// </summary>
	private const int wallWidth = 6;
	/// <summary>
	/// Loop counters shared across methods. xIter and yIter walk the grid in GetThumbnail, cIter
	/// fills buffers in AssignColorArray, and pX and pY walk pixels in DrawBlockPixelsOneByOne. No
	/// method that uses one of them calls another method that uses the same one. The Draw methods
	/// take xIter and yIter as parameters, which hide these fields inside them.
	/// </summary>
	private int xIter, yIter, cIter, pX, pY;
	
	/// <summary>
	/// Fill for every cell in the background pass and for the margins of each 16x16 sprite. Its
	/// alpha is 0, so areas left untouched come out fully transparent. SetPixels replaces pixels
	/// rather than blending them, so these transparent entries also erase whatever was drawn
	/// beneath them earlier.
	/// </summary>
	private Color colorBG = new Color(1f, 1f, 1f, 0f);
	/// <summary>
	/// Drawn over wall cells in the background pass. Its alpha is 0, so wall cells stay
	/// transparent; walls show only through the colorEdge strips painted into the neighbouring open
	/// cells.
	/// </summary>
	private Color colorWall = new Color(1f, 1f, 1f, 0f);
	/// <summary>
	/// Rim shade of the rotator sprite (object type 2), at alpha 0.8. Color is a struct, so each
	/// sprite table copies the value when it is built. A change to this field therefore affects
	/// only tables built after the change.
	/// </summary>
	private Color colorRot = new Color(0.8f, 0.16f, 0.17f, 0.8f);
	private Color colorRotLight = new Color(0.8f, 0.16f, 0.17f, 0.8f);
	/// <summary>
	/// Shades of the ramp sprite (object type 7), used the same way as the rotator shades.
	/// </summary>
	private Color colorTri = new Color(0.23f, 0.53f, 0.72f, 0.8f);
	private Color colorTriLight = new Color(0.23f, 0.53f, 0.72f, 0.8f);
	/// <summary>
	/// Colour of every wall strip and corner piece painted in the wall pass.
	/// </summary>
	private Color colorEdge = new Color(0.23f, 0.53f, 0.72f, 0.8f);
	/// <summary>
	/// Shades of the split sprite (object type 8), at alpha 0.8.
	/// </summary>
	private Color colorSplit = new Color(0f, 0f, 0f, 0.8f);
	private Color colorSplitLight = new Color(0f, 0f, 0f, 0.8f);
	/// <summary>
	/// Fill of the portal sprites drawn for object types 9, 10 and 11.
	/// </summary>
	private Color colorTele1 = new Color(1f, 0.6f, 0.2f, 0.8f);
	/// <summary>
	/// Fill of the breakable sprite (object type 6), a solid disc with no lighter shade.
	/// </summary>
	private Color colorBreakable = new Color(0.6f, 0.6f, 0.6f, 0.8f);
	
	/// <summary>
	/// Sentinel colour, opaque magenta. It marks buffer entries that DrawBlockPixelsOneByOne skips,
	/// so the pixel beneath keeps its colour. The sentinel is never written to the texture, so any
	/// drawn colour equal to it would be skipped as well. DrawSingleBlock and DrawDoubleBlock use
	/// SetPixels and do not check for it, so only buffers passed through DrawBlockPixelsOneByOne
	/// can use it.
	/// </summary>
	private Color colorIgnore = new Color (1f, 0f, 1f, 1f);
	
	/// <summary>
	/// Buffer for one 8x8 cell, 64 entries, read by DrawSingleBlock. Only AssignColorArray writes
	/// it, filling every entry with one colour.
	/// </summary>
	private Color[] colorArray = new Color[blockSize*blockSize];
	/// <summary>
	/// Buffer for a 16x16 sprite, 256 entries, read by DrawDoubleBlock. AssignColorArray fills it
	/// in place, while the sprite methods swap in a new array. SetPixels reads it as rows of 16
	/// from the bottom row upward, so the first 16 entries of each table form the sprite's bottom
	/// row.
	/// </summary>
	private Color[] colorArrayDouble = new Color[(2*blockSize)*(2*blockSize)];
	
	/// <summary>
	/// Buffer for a west or north strip, 48 entries. It is read as 6 wide by 8 high for vertical
	/// strips and as 8 wide by 6 high for horizontal ones. AssignColorArray_Wall swaps in the
	/// layout for the requested orientation, so the flag it was built with must match the side that
	/// DrawWall paints.
	/// </summary>
	private Color[] colorArrayWall = new Color[blockSize*wallWidth];
	/// <summary>
	/// Buffer for one 6x6 corner piece. AssignColorArray_WallCorner replaces it right before each
	/// DrawWallCorner call.
	/// </summary>
	private Color[] colorArrayWallCorner = new Color[wallWidth*wallWidth];
	/// <summary>
	/// Mirror of colorArrayWall for east and south strips. Its colorIgnore column or row sits on
	/// the opposite side, so in all four strips the ignored line is the one nearest the cell centre
	/// and the painted part hugs the cell edge.
	/// </summary>
	private Color[] colorArrayWallRev = new Color[blockSize*wallWidth];
	
	/// <summary>
	/// Grid layers of size ROWS by COLUMNS. LevelData.ConvertStringToLevelArrays refills them on
	/// every GetThumbnail call, so their contents always belong to the most recent level string.
	/// </summary>
	private IntArray floorObjectsLayer = new IntArray(GlobalData.ROWS, GlobalData.COLUMNS);
	/// <summary>
	/// Object type per cell, read as GetIndex(row, column). The value 1 marks a wall and drives the
	/// whole wall pass. The object pass draws sprites for types 2 and 6 to 11 and skips every other
	/// value.
	/// </summary>
	private IntArray levelObjectsLayer = new IntArray(GlobalData.ROWS, GlobalData.COLUMNS);
	/// <summary>
	/// Rotation per cell. It is read only for rotator, ramp and split cells, whose Assign methods
	/// handle the values 0 to 3.
	/// </summary>
	private IntArray levelObjectsRotation = new IntArray(GlobalData.ROWS, GlobalData.COLUMNS);
	
	//Methods
	public Texture2D GetThumbnail(string levelData, bool gc, bool readable = false)
	{
		//Load Level Data from string
		LevelData.ConvertStringToLevelArrays(levelData, floorObjectsLayer, levelObjectsLayer, levelObjectsRotation);
		
		//Create texture anew
		Texture2D newTexture = new Texture2D(GlobalData.COLUMNS * blockSize, GlobalData.ROWS * blockSize, TextureFormat.ARGB32, false);
		
		//Go through level TileArrays
		//BACKGROUNDS ONLY
		for(xIter = 0; xIter < GlobalData.COLUMNS; xIter++)
		{
			// Background pass; the texture above has already been created COLUMNS * 8 wide and
			// ROWS * 8 high with no mipmaps, and the layers hold the parsed level. Every cell is
			// first set to colorBG, and wall cells then get a second fill of colorWall. This pass
			// runs first because the later passes only overwrite parts of what it leaves, and no
			// pixel would otherwise be set.
			for(yIter = 0; yIter < GlobalData.ROWS; yIter++)
			{
				//BACKGROUND
				AssignColorArray(colorBG);
				// SetPixels overwrites all 64 pixels of the cell, so this clears anything in the
				// texture's initial contents.
				DrawSingleBlock(xIter, yIter, newTexture);
				
				//WALL
				if(levelObjectsLayer.GetIndex(yIter, xIter) == 1)
				{
					// Only wall cells (type 1) reach this fill. The fill must come before the draw
					// because DrawSingleBlock copies whatever colorArray holds at that moment.
					AssignColorArray(colorWall);
					DrawSingleBlock(xIter, yIter, newTexture);
				}
			}
		}
		
		//OBJECT ALIGNED
		for(xIter = 0; xIter < GlobalData.COLUMNS; xIter++)
		{
			// Object pass, run after every cell has its background. A sprite is anchored at its
			// cell's top-left and covers that cell, the cell to its right, the cell below and the
			// cell diagonally between them. Cells are visited column by column, top to bottom.
			// Where two sprites overlap, the one whose anchor comes later in that order wins,
			// including its transparent colorBG margin.
			for(yIter = 0; yIter < GlobalData.ROWS; yIter++)
			{
				//LEVEL OBJECTS
				switch(levelObjectsLayer.GetIndex(yIter, xIter))
				{
				// Types -1, 0, 1, 3, 4, 5 and 12 draw nothing here, and any value missing from the
				// switch is passed over the same way. Those cells keep what the background pass
				// drew, and walls get their outline in the wall pass.
				case -1:
					//(16x16x) BLANK
					//(16x16x) NOTHING
					break;
					
				case 0:
					//(8x8x) OUT OF BOUNDS
					//(8x8x) NOTHING
					break;
					
				case 1:
					//(8x8x) WALL
					//(8x8x) PASS DOWN
					break;
				
				// The rotation value picks one of four tables. A value outside 0 to 3 matches no
				// case and leaves colorArrayDouble as it was, so the draw below repeats the
				// previous sprite or the flat background fill.
				case 2:
					//(16x16x) ROTATOR
					AssignColorArray_Rotator(levelObjectsRotation.GetIndex(yIter, xIter));
					// The 16x16 area starts at x = column * 8 and y = (ROWS - 2 - row) * 8. For it
					// to fit inside the texture, the anchor needs column <= COLUMNS - 2 and row <=
					// ROWS - 2.
					DrawDoubleBlock(xIter, yIter, newTexture);
					break;
					
				case 3:
					//(16x16x) RED
					//(16x16x) BLUE
					break;
					
				case 4:
					//(16x16x) GREEN
					//(16x16x) YELLOW
					break;
					
				case 5:
					//(16x16x) FINISH
					break;
					
				// The breakable sprite reads no rotation, so every breakable cell is drawn with
				// the same table.
				case 6:
					//(16x16x) BREAKABLE
					AssignColorArray_Breakable();
					DrawDoubleBlock(xIter, yIter, newTexture);
					break;
					
				// Ramp cells use the same rotation lookup as the rotator: values 0 to 3 pick a
				// table, and any other value keeps the previous buffer.
				case 7:
					//(16x16x) RAMP
					AssignColorArray_Triangle(levelObjectsRotation.GetIndex(yIter, xIter));
					DrawDoubleBlock(xIter, yIter, newTexture);
					break;
					
				// Split cells follow the same rotation rule, with the same fallback for values
				// outside 0 to 3.
				case 8:
					//(16x16x) SPLIT
					AssignColorArray_Split(levelObjectsRotation.GetIndex(yIter, xIter));
					DrawDoubleBlock(xIter, yIter, newTexture);
					break;
					
				// Portal sprites read no rotation. Each of types 9, 10 and 11 rebuilds
				// colorArrayDouble from its own method before the shared 16x16 draw.
				case 9:
					//(16x16x) PORTAL A
					AssignColorArray_Teleport1();
					DrawDoubleBlock(xIter, yIter, newTexture);
					break;
					
				case 10: 
					//(16x16x) PORTAL B
					AssignColorArray_Teleport2();
					DrawDoubleBlock(xIter, yIter, newTexture);
					break;
					
				case 11:
					//(16x16x) PORTAL C
					AssignColorArray_Teleport3();
					DrawDoubleBlock(xIter, yIter, newTexture);
					break;
					
				case 12:
					//(16x16x) PORTAL D
					break;
				}
			}
		}
		
		//WALLS
		for(xIter = 0; xIter < GlobalData.COLUMNS; xIter++)
		{
			// Wall pass, run last so the strips sit on top of backgrounds and sprites. Only open
			// cells do work here. Each side that touches a wall cell or the grid border gets a
			// strip painted inside this cell. Corner pieces fill in where two such sides meet and
			// where a wall touches the cell only diagonally. Everything goes through
			// DrawBlockPixelsOneByOne, so colorIgnore entries leave earlier pixels visible.
			for(yIter = 0; yIter < GlobalData.ROWS; yIter++)
			{
				//Get type
				int type = levelObjectsLayer.GetIndex(yIter, xIter);
				// Wall cells get no strips of their own. Their outline comes from the open cells
				// around them, which keeps the wall cells themselves transparent.
				if(type == 1)
				{
					continue;
				}
				
				
				//W
				AssignColorArray_Wall(false);
				// West side. The call above builds both vertical buffers, 6 wide by 8 high. The
				// grid border counts as a wall, so a cell in column 0 always gets a west strip.
				// The bounds test comes first, so GetIndex is never called with column -1.
				if(xIter > 0)
				{
					if(levelObjectsLayer.GetIndex(yIter, xIter-1) == 1)
					{
						//Left
						DrawWall(xIter, yIter, newTexture, 0);
					}
				}
				else
				{
					//Left
					DrawWall(xIter, yIter, newTexture, 0);
				}
				
				//E
				AssignColorArray_Wall(false);
				// East side. The last column is treated as the west side treats column 0 and
				// always gets a strip. The strip is drawn from colorArrayWallRev, whose ignored
				// column faces the cell centre.
				if(xIter < GlobalData.COLUMNS - 1)
				{
					if(levelObjectsLayer.GetIndex(yIter, xIter+1) == 1)
					{
						//Right
						DrawWall(xIter, yIter, newTexture, 2);
					}
				}
				else
				{
					//Right
					DrawWall(xIter, yIter, newTexture, 2);
				}
				
				//N
				AssignColorArray_Wall(true);
				// North side. The buffers just built are 8 wide by 6 high. Row 0 is drawn at the
				// top of the texture, and its cells always get a north strip because the border
				// counts as a wall.
				if(yIter > 0)
				{
					if(levelObjectsLayer.GetIndex(yIter-1, xIter) == 1)
					{
						//Up
						DrawWall(xIter, yIter, newTexture, 1);
					}
				}
				else
				{
					//Up
					DrawWall(xIter, yIter, newTexture, 1);
				}
				
				//S
				AssignColorArray_Wall(true);
				// South side, mirroring the north side. The last row always gets a south strip,
				// drawn from colorArrayWallRev so the painted rows sit along the bottom edge.
				if(yIter < GlobalData.ROWS - 1)
				{
					if(levelObjectsLayer.GetIndex(yIter+1, xIter) == 1)
					{
						//Down
						DrawWall(xIter, yIter, newTexture, 3);
					}
				}
				else
				{
					//Down
					DrawWall(xIter, yIter, newTexture, 3);
				}
				
				//INNER CORNERS
				if(yIter > 0)
				{
					// Inner corners: the diagonal neighbour is a wall, but both cells between it
					// and this one are open, so no strip reaches this corner. A 6x6 piece is
					// painted into that quarter of this cell. These tests apply only inside the
					// grid, and the && chain checks xIter before any GetIndex call with column -
					// 1.
					if(xIter > 0 && levelObjectsLayer.GetIndex(yIter-1, xIter-1) == 1 && levelObjectsLayer.GetIndex(yIter, xIter-1) != 1 && levelObjectsLayer.GetIndex(yIter-1, xIter) != 1)
					{
						//NW
						AssignColorArray_WallCorner(true, 0);
						DrawWallCorner(xIter, yIter, newTexture, 0);
					}
					
					// Same test toward the north-east. The xIter < COLUMNS - 1 check guards the
					// column + 1 reads.
					if(xIter < GlobalData.COLUMNS - 1 && levelObjectsLayer.GetIndex(yIter-1, xIter+1) == 1 && levelObjectsLayer.GetIndex(yIter, xIter+1) != 1 && levelObjectsLayer.GetIndex(yIter-1, xIter) != 1)
					{
						//NE
						AssignColorArray_WallCorner(true, 1);
						DrawWallCorner(xIter, yIter, newTexture, 1);
					}
				}
				
				// South-west and south-east tests. The enclosing check keeps row + 1 inside the
				// grid.
				if(yIter < GlobalData.ROWS - 1)
				{
					if(xIter > 0 && levelObjectsLayer.GetIndex(yIter+1, xIter-1) == 1 && levelObjectsLayer.GetIndex(yIter, xIter-1) != 1 && levelObjectsLayer.GetIndex(yIter+1, xIter) != 1)
					{
						//SW
						AssignColorArray_WallCorner(true, 3);
						DrawWallCorner(xIter, yIter, newTexture, 3);
					}
					
					if(xIter < GlobalData.COLUMNS - 1 && levelObjectsLayer.GetIndex(yIter+1, xIter+1) == 1 && levelObjectsLayer.GetIndex(yIter, xIter+1) != 1 && levelObjectsLayer.GetIndex(yIter+1, xIter) != 1)
					{
						//SE
						AssignColorArray_WallCorner(true, 2);
						DrawWallCorner(xIter, yIter, newTexture, 2);
					}
				}
				
				// Outer corners. Anything beyond the grid border counts as a wall. A piece is
				// painted in a corner when this cell's two sides at that corner and the diagonal
				// cell are all walls. Example: at row 0, column 3, the border supplies the north
				// and north-west cells, so only the west cell (row 0, column 2) is tested.
				if(xIter > 0)
				{
					// When a row exists above, all three cells toward the north-west must be
					// walls. In row 0, the else branch tests only the west cell.
					if(yIter > 0)
					{
						if(levelObjectsLayer.GetIndex(yIter-1, xIter-1) == 1 && levelObjectsLayer.GetIndex(yIter, xIter-1) == 1 && levelObjectsLayer.GetIndex(yIter-1, xIter) == 1)
						{
							//NW
							AssignColorArray_WallCorner(false, 0);
							DrawWallCorner(xIter, yIter, newTexture, 0);
						}
					}
					else if(levelObjectsLayer.GetIndex(yIter, xIter-1) == 1)
					{
						//N
						AssignColorArray_WallCorner(false, 0);
						// Reached in row 0 when the west cell is a wall. The border stands in for
						// the north and north-west cells.
						DrawWallCorner(xIter, yIter, newTexture, 0);
					}
					
					// South-west counterpart. Above the last row, the west, south and south-west
					// cells must all be walls. In the last row, only the west cell is tested.
					if(yIter < GlobalData.ROWS - 1)
					{
						if(levelObjectsLayer.GetIndex(yIter+1, xIter-1) == 1 && levelObjectsLayer.GetIndex(yIter, xIter-1) == 1 && levelObjectsLayer.GetIndex(yIter+1, xIter) == 1)
						{
							//SW
							AssignColorArray_WallCorner(false, 3);
							DrawWallCorner(xIter, yIter, newTexture, 3);
						}
					}
					else if(levelObjectsLayer.GetIndex(yIter, xIter-1) == 1)
					{
						//S
						AssignColorArray_WallCorner(false, 3);
						DrawWallCorner(xIter, yIter, newTexture, 3);
					}
				}
				else
				{
					// Column 0: the border stands in for the west and both western diagonal cells,
					// so only the north or south neighbour decides. In the grid's corner cells
					// that neighbour is border too, and the piece is drawn unconditionally.
					if(yIter > 0)
					{
						if(levelObjectsLayer.GetIndex(yIter-1, xIter) == 1)
						{
							//N
							AssignColorArray_WallCorner(false, 0);
							DrawWallCorner(xIter, yIter, newTexture, 0);
						}
					}
					else
					{
						//N
						AssignColorArray_WallCorner(false, 0);
						// Top-left cell of the grid: every cell around this corner lies beyond the
						// border, so the piece is always drawn.
						DrawWallCorner(xIter, yIter, newTexture, 0);
					}
					
					if(yIter < GlobalData.ROWS - 1)
					{
						if(levelObjectsLayer.GetIndex(yIter+1, xIter) == 1)
						{
							//S
							AssignColorArray_WallCorner(false, 3);
							DrawWallCorner(xIter, yIter, newTexture, 3);
						}
					}
					else
					{
						//S
						AssignColorArray_WallCorner(false, 3);
						// Bottom-left cell of the grid: the same rule draws the south-west piece
						// unconditionally.
						DrawWallCorner(xIter, yIter, newTexture, 3);
					}
				}
				// East side, mirroring the west block above. It uses rotation 1 for north-east and
				// 2 for south-east, and treats the last column as the west block treats column 0.
				if(xIter < GlobalData.COLUMNS - 1)
				{
					if(yIter > 0)
					{
						if(levelObjectsLayer.GetIndex(yIter-1, xIter+1) == 1 && levelObjectsLayer.GetIndex(yIter, xIter+1) == 1 && levelObjectsLayer.GetIndex(yIter-1, xIter) == 1)
						{
							//NE
							AssignColorArray_WallCorner(false, 1);
							DrawWallCorner(xIter, yIter, newTexture, 1);
						}
					}
					else if(levelObjectsLayer.GetIndex(yIter, xIter+1) == 1)
					{
						//N
						AssignColorArray_WallCorner(false, 1);
						DrawWallCorner(xIter, yIter, newTexture, 1);
					}
					
					if(yIter < GlobalData.ROWS - 1)
					{
						if(levelObjectsLayer.GetIndex(yIter+1, xIter+1) == 1 && levelObjectsLayer.GetIndex(yIter, xIter+1) == 1 && levelObjectsLayer.GetIndex(yIter+1, xIter) == 1)
						{
							//SE
							AssignColorArray_WallCorner(false, 2);
							DrawWallCorner(xIter, yIter, newTexture, 2);
						}
					}
					else if(levelObjectsLayer.GetIndex(yIter, xIter+1) == 1)
					{
						//S
						AssignColorArray_WallCorner(false, 2);
						DrawWallCorner(xIter, yIter, newTexture, 2);
					}
				}
				else
				{
					// Last column: only the north or south neighbour decides. The grid's top-right
					// and bottom-right cells always get their pieces.
					if(yIter > 0)
					{
						if(levelObjectsLayer.GetIndex(yIter-1, xIter) == 1)
						{
							//N
							AssignColorArray_WallCorner(false, 1);
							DrawWallCorner(xIter, yIter, newTexture, 1);
						}
					}
					else
					{
						//N
						AssignColorArray_WallCorner(false, 1);
						DrawWallCorner(xIter, yIter, newTexture, 1);
					}
					
					if(yIter < GlobalData.ROWS - 1)
					{
						if(levelObjectsLayer.GetIndex(yIter+1, xIter) == 1)
						{
							//S
							AssignColorArray_WallCorner(false, 2);
							DrawWallCorner(xIter, yIter, newTexture, 2);
						}
					}
					else
					{
						//S
						AssignColorArray_WallCorner(false, 2);
						DrawWallCorner(xIter, yIter, newTexture, 2);
					}
				}
			}
		}
		
		//Apply texture
		newTexture.anisoLevel = 1;
		// Point filtering keeps the 8-pixel blocks hard-edged when the thumbnail is shown larger
		// than its native size.
		newTexture.filterMode = FilterMode.Point;
		
		// Apply uploads the pixels set by SetPixel and SetPixels to the GPU; none of the drawing
		// shows until it runs. The first argument, false, skips mipmap generation, matching the
		// texture's creation without mipmaps.
		if(readable)
		{
			// Keeps the CPU-side copy, so callers can still read or change the pixels after this
			// call.
			newTexture.Apply(false, false);
		}
		else
		{
			// Releases the CPU-side copy after the upload. Reading or setting pixels on this
			// texture afterwards is no longer possible.
			newTexture.Apply(false, true);
		}
		
		//Settings
		if(gc)
		{
			// An opt-in full collection. It reclaims the Color arrays that the Assign methods
			// allocated during this call, at the cost of pausing for the collection.
			System.GC.Collect();
		}
		
		// A new texture is returned on every call, and the caller owns it. Unity keeps its native
		// memory until Object.Destroy is called on it, whatever the gc flag says.
		return newTexture;
	}
	
	/// <summary>
	/// Fills colorArray (64 entries) and colorArrayDouble with one colour, in place.
	/// colorArrayDouble may be an array a sprite method left there. Every sprite table has 256
	/// entries, so this loop still matches the 16x16 area that DrawDoubleBlock copies.
	/// </summary>
	private void AssignColorArray (Color color)
	{
		for(cIter = 0; cIter < colorArray.Length; cIter++)
		{
			colorArray[cIter] = color;
		}
		
		for(cIter = 0; cIter < colorArrayDouble.Length; cIter++)
		{
			colorArrayDouble[cIter] = color;
		}
	}
	
	/// <summary>
	/// Replaces colorArrayDouble with a new 16x16 rotator table chosen by rotation. Each table is
	/// written as two source lines per sprite row, bottom row first, because SetPixels reads from
	/// the bottom up. A rotation outside 0 to 3 matches no case and leaves the buffer unchanged.
	/// </summary>
	private void AssignColorArray_Rotator (int rotation)
	{
		switch(rotation)
		{
		case 0:
			// Rows 0 and 15, and the first and last entry of every row, are colorBG. This gives
			// the roughly 14-pixel disc a one-pixel transparent margin. The lighter shade fills an
			// inner region toward the disc's right side.
			colorArrayDouble = new Color[]
			{
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorRot, colorRot, colorRot,
				colorRot, colorRot, colorRot, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorRot, colorRot, colorRotLight, colorRotLight,
				colorRotLight, colorRotLight, colorRot, colorRot, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorRot, colorRot, colorRot, colorRotLight, colorRotLight,
				colorRotLight, colorRotLight, colorRotLight, colorRot, colorRot, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorRot, colorRot, colorRot, colorRot, colorRotLight, colorRotLight,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorRot, colorBG, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRotLight,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorRot, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRotLight,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRotLight,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorRot, colorBG,
				colorBG, colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot,
				colorRot, colorRotLight, colorRotLight, colorRotLight, colorRot, colorRot, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorRot, colorRot, colorRot, colorRot, colorRot,
				colorRot, colorRotLight, colorRotLight, colorRot, colorRot, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorRot, colorRot, colorRot, colorRot,
				colorRot, colorRotLight, colorRot, colorRot, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorRot, colorRot, colorRot,
				colorRot, colorRot, colorRot, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			};
			break;
			
		case 1:
			colorArrayDouble = new Color[]
			{
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorRot, colorRot, colorRot,
				colorRot, colorRot, colorRot, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorRot, colorRot, colorRotLight, colorRotLight,
				colorRotLight, colorRotLight, colorRot, colorRot, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorRot, colorRot, colorRot, colorRotLight, colorRotLight,
				colorRotLight, colorRotLight, colorRotLight, colorRot, colorRot, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorRot, colorRot, colorRot, colorRot, colorRotLight, colorRotLight,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorRot, colorBG, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRotLight,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorRot, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRotLight,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRotLight,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorRot, colorBG,
				colorBG, colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot,
				colorRot, colorRotLight, colorRotLight, colorRotLight, colorRot, colorRot, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorRot, colorRot, colorRot, colorRot, colorRot,
				colorRot, colorRotLight, colorRotLight, colorRot, colorRot, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorRot, colorRot, colorRot, colorRot,
				colorRot, colorRotLight, colorRot, colorRot, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorRot, colorRot, colorRot,
				colorRot, colorRot, colorRot, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			};
			break;
			
		case 2:
			colorArrayDouble = new Color[]
			{
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorRot, colorRot, colorRot,
				colorRot, colorRot, colorRot, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorRot, colorRot, colorRotLight, colorRotLight,
				colorRotLight, colorRotLight, colorRot, colorRot, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorRot, colorRot, colorRot, colorRotLight, colorRotLight,
				colorRotLight, colorRotLight, colorRotLight, colorRot, colorRot, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorRot, colorRot, colorRot, colorRot, colorRotLight, colorRotLight,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorRot, colorBG, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRotLight,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorRot, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRotLight,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRotLight,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorRot, colorBG,
				colorBG, colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot,
				colorRot, colorRotLight, colorRotLight, colorRotLight, colorRot, colorRot, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorRot, colorRot, colorRot, colorRot, colorRot,
				colorRot, colorRotLight, colorRotLight, colorRot, colorRot, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorRot, colorRot, colorRot, colorRot,
				colorRot, colorRotLight, colorRot, colorRot, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorRot, colorRot, colorRot,
				colorRot, colorRot, colorRot, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			};
			break;
			
		case 3:
			colorArrayDouble = new Color[]
			{
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorRot, colorRot, colorRot,
				colorRot, colorRot, colorRot, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorRot, colorRot, colorRotLight, colorRotLight,
				colorRotLight, colorRotLight, colorRot, colorRot, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorRot, colorRot, colorRot, colorRotLight, colorRotLight,
				colorRotLight, colorRotLight, colorRotLight, colorRot, colorRot, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorRot, colorRot, colorRot, colorRot, colorRotLight, colorRotLight,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorRot, colorBG, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRotLight,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorRot, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRotLight,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRotLight,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorBG,
				colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot,
				colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRotLight, colorRot, colorRot, colorBG,
				colorBG, colorBG, colorRot, colorRot, colorRot, colorRot, colorRot, colorRot,
				colorRot, colorRotLight, colorRotLight, colorRotLight, colorRot, colorRot, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorRot, colorRot, colorRot, colorRot, colorRot,
				colorRot, colorRotLight, colorRotLight, colorRot, colorRot, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorRot, colorRot, colorRot, colorRot,
				colorRot, colorRotLight, colorRot, colorRot, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorRot, colorRot, colorRot,
				colorRot, colorRot, colorRot, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			};
			break;
		}
	}
	
	/// <summary>
	/// Ramp tables, laid out like the rotator tables but built from colorTri and colorTriLight.
	/// Rotation picks one of four tables, and values outside 0 to 3 keep the previous buffer.
	/// </summary>
	private void AssignColorArray_Triangle (int rotation)
	{
		switch(rotation)
		{
		case 0:
			colorArrayDouble = new Color[]
			{
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorTri, colorTri, colorTri,
				colorTri, colorTri, colorTri, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorTri, colorTri, colorTriLight, colorTriLight,
				colorTriLight, colorTriLight, colorTri, colorTri, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorTri, colorTri, colorTri, colorTriLight, colorTriLight,
				colorTriLight, colorTriLight, colorTriLight, colorTri, colorTri, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorTri, colorTri, colorTri, colorTri, colorTriLight, colorTriLight,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorTri, colorBG, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTriLight,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorTri, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTriLight,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTriLight,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorTri, colorBG,
				colorBG, colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri,
				colorTri, colorTriLight, colorTriLight, colorTriLight, colorTri, colorTri, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorTri, colorTri, colorTri, colorTri, colorTri,
				colorTri, colorTriLight, colorTriLight, colorTri, colorTri, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorTri, colorTri, colorTri, colorTri,
				colorTri, colorTriLight, colorTri, colorTri, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorTri, colorTri, colorTri,
				colorTri, colorTri, colorTri, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			};
			break;
		case 1:
			colorArrayDouble = new Color[]
			{
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorTri, colorTri, colorTri,
				colorTri, colorTri, colorTri, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorTri, colorTri, colorTriLight, colorTriLight,
				colorTriLight, colorTriLight, colorTri, colorTri, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorTri, colorTri, colorTri, colorTriLight, colorTriLight,
				colorTriLight, colorTriLight, colorTriLight, colorTri, colorTri, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorTri, colorTri, colorTri, colorTri, colorTriLight, colorTriLight,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorTri, colorBG, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTriLight,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorTri, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTriLight,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTriLight,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorTri, colorBG,
				colorBG, colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri,
				colorTri, colorTriLight, colorTriLight, colorTriLight, colorTri, colorTri, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorTri, colorTri, colorTri, colorTri, colorTri,
				colorTri, colorTriLight, colorTriLight, colorTri, colorTri, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorTri, colorTri, colorTri, colorTri,
				colorTri, colorTriLight, colorTri, colorTri, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorTri, colorTri, colorTri,
				colorTri, colorTri, colorTri, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			};
			break;
			
		case 2:
			colorArrayDouble = new Color[]
			{
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorTri, colorTri, colorTri,
				colorTri, colorTri, colorTri, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorTri, colorTri, colorTriLight, colorTriLight,
				colorTriLight, colorTriLight, colorTri, colorTri, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorTri, colorTri, colorTri, colorTriLight, colorTriLight,
				colorTriLight, colorTriLight, colorTriLight, colorTri, colorTri, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorTri, colorTri, colorTri, colorTri, colorTriLight, colorTriLight,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorTri, colorBG, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTriLight,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorTri, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTriLight,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTriLight,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorTri, colorBG,
				colorBG, colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri,
				colorTri, colorTriLight, colorTriLight, colorTriLight, colorTri, colorTri, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorTri, colorTri, colorTri, colorTri, colorTri,
				colorTri, colorTriLight, colorTriLight, colorTri, colorTri, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorTri, colorTri, colorTri, colorTri,
				colorTri, colorTriLight, colorTri, colorTri, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorTri, colorTri, colorTri,
				colorTri, colorTri, colorTri, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			};
			break;
			
		case 3:
			colorArrayDouble = new Color[]
			{
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorTri, colorTri, colorTri,
				colorTri, colorTri, colorTri, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorTri, colorTri, colorTriLight, colorTriLight,
				colorTriLight, colorTriLight, colorTri, colorTri, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorTri, colorTri, colorTri, colorTriLight, colorTriLight,
				colorTriLight, colorTriLight, colorTriLight, colorTri, colorTri, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorTri, colorTri, colorTri, colorTri, colorTriLight, colorTriLight,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorTri, colorBG, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTriLight,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorTri, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTriLight,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTriLight,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorBG,
				colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri,
				colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTriLight, colorTri, colorTri, colorBG,
				colorBG, colorBG, colorTri, colorTri, colorTri, colorTri, colorTri, colorTri,
				colorTri, colorTriLight, colorTriLight, colorTriLight, colorTri, colorTri, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorTri, colorTri, colorTri, colorTri, colorTri,
				colorTri, colorTriLight, colorTriLight, colorTri, colorTri, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorTri, colorTri, colorTri, colorTri,
				colorTri, colorTriLight, colorTri, colorTri, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorTri, colorTri, colorTri,
				colorTri, colorTri, colorTri, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			};
			break;
		}
	}
	
	/// <summary>
	/// Replaces colorArrayDouble with a single table: a solid colorBreakable disc inside a
	/// one-pixel transparent margin. Rows are listed bottom first, as SetPixels reads them.
	/// </summary>
	private void AssignColorArray_Breakable()
	{
		colorArrayDouble = new Color[]
		{
			colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBG, colorBreakable, colorBreakable, colorBreakable,
			colorBreakable, colorBreakable, colorBreakable, colorBG, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBreakable, colorBreakable, colorBreakable, colorBreakable,
			colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable,
			colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable,
			colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBG, colorBG,
			colorBG, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable,
			colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBG,
			colorBG, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable,
			colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBG,
			colorBG, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable,
			colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBG,
			colorBG, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable,
			colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBG,
			colorBG, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable,
			colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBG,
			colorBG, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable,
			colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBG,
			colorBG, colorBG, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable,
			colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable,
			colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBreakable, colorBreakable, colorBreakable, colorBreakable,
			colorBreakable, colorBreakable, colorBreakable, colorBreakable, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBG, colorBreakable, colorBreakable, colorBreakable,
			colorBreakable, colorBreakable, colorBreakable, colorBG, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
		};
	}
	
	/// <summary>
	/// Rebuilds both strip buffers for one orientation. horizontal = true gives 8-wide, 6-high
	/// layouts for north and south strips; false gives 6-wide, 8-high layouts for west and east
	/// strips. Each call builds the pair for one orientation, so it must be repeated whenever the
	/// next strip has the other orientation.
	/// </summary>
	private void AssignColorArray_Wall(bool horizontal)
	{
		if(horizontal)
		{
			// Rows run bottom to top, as DrawBlockPixelsOneByOne indexes them. The first row, all
			// colorIgnore, is therefore the bottom row of a north strip, the one nearest the cell
			// centre, which leaves 5 painted rows against the top edge.
			colorArrayWall = new Color[]
			{
				colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore,
				colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
				colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
				colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
				colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
				colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
			};
		}
		else
		{
			// Six entries per row, eight rows. The last entry of each row is colorIgnore; on a
			// west strip that is the column nearest the cell centre, which leaves the 5 leftmost
			// columns painted.
			colorArrayWall = new Color[]
			{
				colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore,
				colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore,
				colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore,
				colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore,
				colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore,
				colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore,
				colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore,
				colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore,
			};
		}
		
		if(horizontal)
		{
			// South version: the top row, the one nearest the cell centre, is ignored, which
			// leaves 5 painted rows along the cell's bottom edge.
			colorArrayWallRev = new Color[]
			{
				colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
				colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
				colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
				colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
				colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
				colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore,
			};
		}
		else
		{
			// East version: the first column is ignored, which leaves the cell's 5 rightmost
			// columns painted.
			colorArrayWallRev = new Color[]
			{
				colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
				colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
				colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
				colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
				colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
				colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
				colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
				colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
			};
		}
	}
	
	/// <summary>
	/// Replaces colorArrayWallCorner with a 6x6 table chosen by the inner flag and by rotation.
	/// Rotation 0 is north-west, 1 north-east, 2 south-east and 3 south-west, matching the quarters
	/// used by DrawWallCorner. A rotation outside 0 to 3 leaves the previous table in place.
	/// </summary>
	private void AssignColorArray_WallCorner(bool inner, int rotation)
	{
		if(inner)
		{
			switch(rotation)
			{
				case 0:
					// Read bottom row first. The bottom row and the right column are ignored, and
					// the painted part widens from 3 to 5 pixels toward the top. It forms a
					// stepped shape flush with the cell's top-left corner.
					colorArrayWallCorner = new Color[]
					{
						colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore,
						colorEdge, colorEdge, colorEdge, colorIgnore, colorIgnore, colorIgnore,
						colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore, colorIgnore,
						colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore,
						colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore,
						colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore,
					};
					break;
				case 1:
					// North-east form: the left column and the bottom row are ignored, and the
					// step widens toward the top-right.
					colorArrayWallCorner = new Color[]
					{
						colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore,
						colorIgnore, colorIgnore, colorIgnore, colorEdge, colorEdge, colorEdge,
						colorIgnore, colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge,
						colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
						colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
						colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
					};
					break;
				case 2:
					// South-east form: the left column and the top row are ignored, so the painted
					// part hugs the cell's bottom-right corner.
					colorArrayWallCorner = new Color[]
					{
						colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
						colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
						colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
						colorIgnore, colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge,
						colorIgnore, colorIgnore, colorIgnore, colorEdge, colorEdge, colorEdge,
						colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore,
					};
					break;
				case 3:
					// South-west form: the right column and the top row are ignored, so the
					// painted part hugs the cell's bottom-left corner.
					colorArrayWallCorner = new Color[]
					{
						colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore,
						colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore,
						colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore,
						colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore, colorIgnore,
						colorEdge, colorEdge, colorEdge, colorIgnore, colorIgnore, colorIgnore,
						colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore,
					};
					break;
			}
		}
		else
		{
			// Tables for the outer corner pieces, used by the border and three-wall tests. They
			// are indexed by rotation the same way as the inner tables.
			switch(rotation)
			{
				case 0:
					colorArrayWallCorner = new Color[]
					{
						colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore,
						colorEdge, colorEdge, colorEdge, colorIgnore, colorIgnore, colorIgnore,
						colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore, colorIgnore,
						colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore,
						colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore,
						colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore,
					};
					break;
				case 1:
					colorArrayWallCorner = new Color[]
					{
						colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore,
						colorIgnore, colorIgnore, colorIgnore, colorEdge, colorEdge, colorEdge,
						colorIgnore, colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge,
						colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
						colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
						colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
					};
					break;
				case 2:
					colorArrayWallCorner = new Color[]
					{
						colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
						colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
						colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge, colorEdge,
						colorIgnore, colorIgnore, colorEdge, colorEdge, colorEdge, colorEdge,
						colorIgnore, colorIgnore, colorIgnore, colorEdge, colorEdge, colorEdge,
						colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore,
					};
					break;
				case 3:
					colorArrayWallCorner = new Color[]
					{
						colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore,
						colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore,
						colorEdge, colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore,
						colorEdge, colorEdge, colorEdge, colorEdge, colorIgnore, colorIgnore,
						colorEdge, colorEdge, colorEdge, colorIgnore, colorIgnore, colorIgnore,
						colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore, colorIgnore,
					};
					break;
			}
		}
	}
	
	/// <summary>
	/// Split tables, laid out like the rotator and ramp tables but built from colorSplit and
	/// colorSplitLight. Values outside 0 to 3 keep the previous buffer.
	/// </summary>
	private void AssignColorArray_Split (int rotation)
	{
		switch(rotation)
		{
		case 0:
			colorArrayDouble = new Color[]
			{
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBreakable, colorSplit, colorSplit,
				colorSplit, colorSplit, colorSplit, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorSplit, colorSplit, colorSplitLight, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorSplit, colorSplit, colorSplit, colorSplitLight, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplitLight, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG,
				colorBG, colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplit, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplit, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplit, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorSplit, colorSplit, colorSplit,
				colorSplit, colorSplit, colorSplit, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			};
			break;
		case 1:
			colorArrayDouble = new Color[]
			{
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBreakable, colorSplit, colorSplit,
				colorSplit, colorSplit, colorSplit, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorSplit, colorSplit, colorSplitLight, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorSplit, colorSplit, colorSplit, colorSplitLight, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplitLight, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG,
				colorBG, colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplit, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplit, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplit, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorSplit, colorSplit, colorSplit,
				colorSplit, colorSplit, colorSplit, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			};
			break;
			
		case 2:
			colorArrayDouble = new Color[]
			{
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBreakable, colorSplit, colorSplit,
				colorSplit, colorSplit, colorSplit, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorSplit, colorSplit, colorSplitLight, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorSplit, colorSplit, colorSplit, colorSplitLight, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplitLight, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG,
				colorBG, colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplit, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplit, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplit, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorSplit, colorSplit, colorSplit,
				colorSplit, colorSplit, colorSplit, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			};
			break;
			
		case 3:
			colorArrayDouble = new Color[]
			{
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBreakable, colorSplit, colorSplit,
				colorSplit, colorSplit, colorSplit, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorSplit, colorSplit, colorSplitLight, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorSplit, colorSplit, colorSplit, colorSplitLight, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplitLight, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplitLight,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorBG,
				colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG,
				colorBG, colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplit, colorSplitLight, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorSplit, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplit, colorSplitLight, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorSplit, colorSplit, colorSplit, colorSplit,
				colorSplit, colorSplitLight, colorSplit, colorSplit, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorSplit, colorSplit, colorSplit,
				colorSplit, colorSplit, colorSplit, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
				colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			};
			break;
		}
	}
	
	/// <summary>
	/// Replaces colorArrayDouble with a solid portal disc in colorTele1, drawn for object type 9.
	/// </summary>
	private void AssignColorArray_Teleport1()
	{
		colorArrayDouble = new Color[]
		{
			colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBG, colorBreakable, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorBG, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG, colorBG,
			colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG,
			colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG,
			colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG,
			colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG,
			colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG,
			colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG,
			colorBG, colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBG, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorBG, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
		};
	}
	
	/// <summary>
	/// Table drawn for object type 10. It is also filled with colorTele1 inside the same
	/// transparent margin.
	/// </summary>
	private void AssignColorArray_Teleport2()
	{
		colorArrayDouble = new Color[]
		{
			colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBG, colorBreakable, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorBG, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG, colorBG,
			colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG,
			colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG,
			colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG,
			colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG,
			colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG,
			colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG,
			colorBG, colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBG, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorBG, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
		};
	}
	
	/// <summary>
	/// Table drawn for object type 11, with the same colours and margin as the other portal tables.
	/// </summary>
	private void AssignColorArray_Teleport3()
	{
		colorArrayDouble = new Color[]
		{
			colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBG, colorBreakable, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorBG, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG, colorBG,
			colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG,
			colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG,
			colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG,
			colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG,
			colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG,
			colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG,
			colorBG, colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorTele1, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorTele1, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorTele1, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorTele1, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBG, colorTele1, colorTele1, colorTele1,
			colorTele1, colorTele1, colorTele1, colorBG, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
			colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG, colorBG,
		};
	}
	
	/// <summary>
	/// Copies colorArray into one cell's 8x8 area with SetPixels, which overwrites every pixel
	/// there. The y origin flips the row order. With ROWS = 10, row 0 starts at y = 72 and fills 72
	/// to 79 at the top of the texture, while row 9 starts at y = 0.
	/// </summary>
	private void DrawSingleBlock (int xIter, int yIter, Texture2D newTexture)
	{
		newTexture.SetPixels(xIter*blockSize, (GlobalData.ROWS-1-yIter)*blockSize, blockSize, blockSize, colorArray);
	}
	
	/// <summary>
	/// Copies the 16x16 colorArrayDouble with its bottom-left corner at (column * 8, (ROWS - 2 -
	/// row) * 8). With ROWS = 10 and row 3, that is y = 40, covering 40 to 55, which are the pixel
	/// spans of rows 3 and 4. Horizontally it covers this column and the next.
	/// </summary>
	private void DrawDoubleBlock (int xIter, int yIter, Texture2D newTexture)
	{
		newTexture.SetPixels(xIter*blockSize, (GlobalData.ROWS-2-yIter)*blockSize, 2*blockSize, 2*blockSize, colorArrayDouble);
	}
	
	/// <summary>
	/// Paints a strip into one side of the cell: rotation 0 is west, 1 north, 2 east and 3 south.
	/// Example with ROWS = 10 at column 2, row 0: the cell spans x 16 to 23 and y 72 to 79. The
	/// north area starts at y = 80 - 6 = 74; row 74 is ignored, and rows 75 to 79 are painted.
	/// </summary>
	private void DrawWall (int xIter, int yIter, Texture2D newTexture, int rotation)
	{
		// A rotation outside 0 to 3 matches no case, and nothing is drawn.
		switch(rotation)
		{
			case 0:
				// West: the area starts at the cell's left edge. colorArrayWall ignores column +5,
				// so columns +0 to +4 are painted.
				DrawBlockPixelsOneByOne(xIter*blockSize, (GlobalData.ROWS-1-yIter)*blockSize, wallWidth, blockSize, newTexture, colorArrayWall);
				break;
			case 1:
				DrawBlockPixelsOneByOne(xIter*blockSize, (GlobalData.ROWS-1-yIter + 1)*blockSize - wallWidth, blockSize, wallWidth, newTexture, colorArrayWall);
				break;
			case 2:
				// East: x starts at (column + 1) * 8 - 6 = column * 8 + 2. colorArrayWallRev
				// ignores its first column, so columns +3 to +7 are painted.
				DrawBlockPixelsOneByOne((xIter+1)*blockSize - wallWidth, (GlobalData.ROWS-1-yIter)*blockSize, wallWidth, blockSize, newTexture, colorArrayWallRev);
				break;
			case 3:
				// South: the area starts at the cell's bottom edge. The ignored top row of
				// colorArrayWallRev leaves 5 painted rows there.
				DrawBlockPixelsOneByOne(xIter*blockSize, (GlobalData.ROWS-1-yIter)*blockSize, blockSize, wallWidth, newTexture, colorArrayWallRev);
				break;
		}
	}
	
	/// <summary>
	/// Places the 6x6 corner table in one quarter of the cell, shifting x and y by 2 (8 - 6) toward
	/// the far edges: rotation 0 is top-left, 1 top-right, 2 bottom-right and 3 bottom-left. Other
	/// values draw nothing. Example with ROWS = 10 at column 1, row 0: rotation 1 starts at (10,
	/// 74) and covers x 10 to 15, y 74 to 79.
	/// </summary>
	private void DrawWallCorner (int xIter, int yIter, Texture2D newTexture, int rotation)
	{
		switch(rotation)
		{
			case 0:
				DrawBlockPixelsOneByOne(xIter*blockSize, (GlobalData.ROWS-1-yIter)*blockSize + 2, wallWidth, wallWidth, newTexture, colorArrayWallCorner);
				break;
			case 1:
				DrawBlockPixelsOneByOne(xIter*blockSize + 2, (GlobalData.ROWS-1-yIter)*blockSize + 2, wallWidth, wallWidth, newTexture, colorArrayWallCorner);
				break;
			case 2:
				DrawBlockPixelsOneByOne(xIter*blockSize + 2, (GlobalData.ROWS-1-yIter)*blockSize, wallWidth, wallWidth, newTexture, colorArrayWallCorner);
				break;
			case 3:
				DrawBlockPixelsOneByOne(xIter*blockSize, (GlobalData.ROWS-1-yIter)*blockSize, wallWidth, wallWidth, newTexture, colorArrayWallCorner);
				break;
		}
	}
	
	/// <summary>
	/// Writes a width-by-height buffer one SetPixel at a time and skips entries equal to
	/// colorIgnore, so the pixels beneath keep earlier colours. This lets strips and corners lie
	/// over sprites without clearing them. The buffer is read bottom row first at index (y -
	/// yStart) * width + (x - xStart): in a 6-wide corner, pixel (xStart + 5, yStart + 2) is entry
	/// 2 * 6 + 5 = 17. The buffer must hold at least width * height entries.
	/// </summary>
	private void DrawBlockPixelsOneByOne(int xStart, int yStart, int width, int height, Texture2D newTexture, Color[] colorArray)
	{
		// Columns run in the outer loop and rows in the inner one. The order does not change the
		// result, because each pixel is written at most once per call.
		for(pX = xStart; pX < xStart + width; pX++)
		{
			for(pY = yStart; pY < yStart + height; pY++)
			{
				// An entry equal to colorIgnore is left unwritten, so the sentinel never reaches
				// the texture.
				if(colorArray[(pY-yStart)*width + (pX-xStart)] == colorIgnore)
				{
					continue;
				}
				
				// SetPixel changes only the CPU-side copy. The result becomes visible when
				// GetThumbnail calls Apply.
				newTexture.SetPixel(pX, pY, colorArray[(pY-yStart)*width + (pX-xStart)]);
			}
		}
	}
}
