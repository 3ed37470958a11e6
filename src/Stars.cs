/*
 * Draws a star rating as two quads side by side: a coloured quad tiled with one star per unit of
 * rating, and a mirrored grey quad covering the rest of the row. The Init methods create both
 * quads under this object, the Rating setter resizes, moves and retiles both for any value, and
 * MouseTouch maps a click's x across the row to a whole rating, playing a matching sound when it
 * changes. UpdateBounds must be called after the object is placed and scaled, because MouseTouch
 * tests against the bounds it builds.
 */
using System;
using UnityEngine;

public class Stars : MonoBehaviour
{
    private Bounds bounds;

    private GUIQuad greyStarsQuad;
    private GUIQuad ratingStarsQuad;
	private float rating;

	public float Rating
	{
		get
		{
			return rating;
		}
		set
		{
			// Example with five stars and a tile width of 1: rating 3 gives a rating quad 3 wide
			// at x 1 and a grey quad -2 wide at x 0.5, with textures tiled 3 and -2 times.
			rating = value;
			
			this.ratingStarsQuad.transform.localScale = new Vector3(rating, 1f, 1f);
			this.ratingStarsQuad.transform.localPosition = new Vector3((GlobalData.NUM_STARS - rating) * GlobalData.INGAME_TILE_SIZE.x * 0.5f , 0f, 0.5f);
			this.ratingStarsQuad.Material.mainTextureScale = new Vector2(rating, 1f);
			
			this.greyStarsQuad.transform.localScale = new Vector3((GlobalData.NUM_STARS - rating), 1f, 1f);
			// Negating x mirrors the grey quad, and the negative texture scale below keeps the
			// tiling count equal to the number of grey stars.
			this.greyStarsQuad.transform.localScale = new Vector3(this.greyStarsQuad.transform.localScale.x * -1f, this.greyStarsQuad.transform.localScale.y, this.greyStarsQuad.transform.localScale.z);
			this.greyStarsQuad.transform.localPosition = new Vector3((GlobalData.NUM_STARS - rating) * GlobalData.INGAME_TILE_SIZE.x * 0.5f - 0.5f, 0f, 0.5f);
			this.greyStarsQuad.Material.mainTextureScale = new Vector2((GlobalData.NUM_STARS - rating) * -1f, 1f);
		}
	}

    public void InitGreyStars()
    {
        // get a quad from the guiitem prefab
        greyStarsQuad = ((GameObject)Instantiate(GUIItem.QuadPrefab)).transform.GetComponent<GUIQuad>();
        // Scale is set before Init so the quad's own bounds use the full row width, and the
        // texture scale below repeats the star once per unit of width.
        greyStarsQuad.transform.localScale = new Vector3((float)GlobalData.NUM_STARS, 1f, 1f);
        greyStarsQuad.Init(this.transform, "GREY_STARS", (Texture2D)Resources.Load("Textures/Menu/star_grey"), Vector3.zero); // create texture path

        // set correct tiles in textures
        greyStarsQuad.Material.mainTextureScale = new Vector2((float)GlobalData.NUM_STARS, 1f);
    }
    public void InitRatingStars(int rating)
    {
        // get a quad from the guiitem prefab
        ratingStarsQuad = ((GameObject)Instantiate(GUIItem.QuadPrefab)).transform.GetComponent<GUIQuad>();
		// Same order as the grey stars: scale before Init, so the rating quad's bounds and tiling
		// match its width.
		ratingStarsQuad.transform.localScale = new Vector3((float)rating, 1f, 1f);
        ratingStarsQuad.Init(this.transform, "RATING_STARS", (Texture2D)Resources.Load("Textures/Menu/star"), new Vector3((GlobalData.NUM_STARS - rating) * GlobalData.INGAME_TILE_SIZE.x * 0.5f, 0f, 0.25f)); // create texture path

        // set correct tiles in textures
        ratingStarsQuad.Material.mainTextureScale = new Vector2((float)rating, 1f);
    }

    public float Depth
    {
        set
        {
            // The rating quad sits 0.25 further along z than the grey one.
            this.ratingStarsQuad.Depth = value + 0.25f;
            this.greyStarsQuad.Depth = value;
        }
    }

    public bool MouseTouch(Vector3 position)
    {
        // The bounds come only from UpdateBounds; before it runs they are an empty box at the
        // origin.
        if (bounds.Contains(position))
        {
            UpdateRating(position);
            return true;
        }
        return false;
    }

	int newRating;
    /// <summary>
    /// The click's fraction across the row, rounded up, gives the rating: with five stars a click
    /// 30% in gives ceil(1.5) = 2, anything above 80% gives 5, and the exact left edge gives 0,
    /// which falls to the default branch.
    /// </summary>
    private void UpdateRating(Vector3 position)
    {
		// map it to five values from left to right
		newRating = Mathf.CeilToInt(((position.x - this.bounds.min.x)/(this.bounds.max.x - this.bounds.min.x)) * GlobalData.NUM_STARS);

		// we have changed our rating
		if(newRating != rating)
		{
			// Sound plays only when the value changes, so repeated clicks on the same star are
			// silent.
			Rating = newRating;

            switch (newRating)
            {
                case 1: AudioManager.Instance.PlaySound("Rate1Star"); break;
                case 2: AudioManager.Instance.PlaySound("Rate2Star"); break;
                case 3: AudioManager.Instance.PlaySound("Rate3Star"); break;
                case 4: AudioManager.Instance.PlaySound("Rate4Star"); break;
                case 5: AudioManager.Instance.PlaySound("Rate5Star"); break;
				default: Debug.LogError("something went wrong, rating is: " + newRating); break;
            }
		}
    }

    /// <summary>
    /// Centred on the world position; the width is NUM_STARS tiles scaled by localScale.x, which
    /// also scales height and depth.
    /// </summary>
    public void UpdateBounds()
    {
        // All the stars, not the grey quad, whose width follows the rating and turns negative.
        bounds = new Bounds(transform.position, new Vector3((float)GlobalData.NUM_STARS, 1f, 1f) * transform.localScale.x * GlobalData.INGAME_TILE_SIZE.x);
    }

    public void Reset()
    {
        // Setting Rating directly plays no sound, unlike a touch.
        Rating = 3f;
    }
}
