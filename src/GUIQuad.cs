/*
 * Wraps a textured quad used as a menu element: the Init overloads name it, parent it, place it
 * and capture its material, depth and a hit-test Bounds, and later calls move, scale, tint,
 * highlight, show or hide it. MouseTouch answers clicks against that Bounds; SetPosition and
 * SetScale keep it in step, while SetPictureScale changes only the picture. Alpha and tint go
 * through the shader's _TintColor with alpha stored halved. Child objects added with
 * AddToggleChild are shown or hidden together through one shared flag. The alpha, colour and
 * highlight methods use the material field that Init fills.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIQuad : MonoBehaviour
{
    /// <summary>
    /// Hit area for MouseTouch; its size is the local scale times the tile width, e.g. a scale of
    /// (2,1,1) gives a box 2 tiles wide and 1 tile high and deep.
    /// </summary>
    Bounds bounds;
    Material material;
    Material highlightMaterial;
    bool highlighted;
    /// <summary>
    /// Alpha is kept at half the requested value: GetAlpha doubles it and SetAlpha halves it, so
    /// this default reads back as 1. The rgb part is sent with every _TintColor update.
    /// </summary>
    Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	/// <summary>
	/// z captured at Init; SetPosition forces every later position back to this z.
	/// </summary>
	float depth;
	int index;
	GameObject tempChild;
	/// <summary>
	/// Children added with AddToggleChild; they share the single toggle flag, so after a toggle
	/// call they are all shown or all hidden.
	/// </summary>
	List<GameObject> toggleChilds = new List<GameObject>();
	int toggleIterator;
	bool toggle;
	int childIterator;
    bool touchable = true;
    string soundEffect = string.Empty; 

	public GUIQuad()
	{	}

	public Material Material
	{ 
		get
		{
			// Fetches the renderer's material on first use when Init has not already stored it.
			if(material == null)
			{
				material = this.renderer.material;
			}
			return material; 
		}
		set{ material = value; }
	}

	public Material HighMaterial
	{
		get{ return highlightMaterial; }
		set{ highlightMaterial = value; }
	}
	
	public Texture2D HighlightMaterial
	{
		// Copies the material field, so this must run after Init or the Material getter has filled
		// it; the copy keeps the original's settings and swaps only the texture.
		set{ highlightMaterial = (Material)Instantiate(material);
			 highlightMaterial.mainTexture = value; }
	}

	public int Index
	{
		get{ return index; }
		set{ index = value;}
	}

    public bool Touchable
    {
        get { return touchable; }
        set { touchable = value; }
    }

    public string SoundEffect
    {
        get { return soundEffect; }
        set { soundEffect = value; }
    }

	// default init with highlight
	public void Init(Transform parent, string quadName, Material highlight, Vector3 position)
	{
        Init(parent, quadName, position);
        highlightMaterial = highlight;
	}

	public void Init(Transform parent, string quadName, Texture2D texture, Vector3 position)
	{
		Init(parent, quadName, position);
		// The texture goes on the material the base Init just fetched, so these two steps cannot
		// be swapped.
		material.mainTexture = texture;
	}

    // added it to the list @index
    public void Init(Transform parent, string quadName, Texture2D texture, Vector3 position, List<GUIQuad> objectList, int _index)
    {
        Init(parent, quadName, position);
        material.mainTexture = texture;
        // The index is stored as given, not taken from the quad's place in the list.
        objectList.Add(this);
        index = _index;
    }

	// no new material needed
	public void InitChild(Transform parent, string quadName, Texture2D texture, Vector3 position)
	{
		Init(parent, quadName, position);
		material.mainTexture = texture;
	}

    // default init
    public void Init(Transform parent, string quadName, Vector3 position)
    {
        base.gameObject.name = quadName;

        material = this.transform.renderer.material;

        // The parent is set before localPosition so the position is measured from the new parent.
        base.gameObject.transform.parent = parent;
        base.gameObject.transform.localPosition = position;

        // The bounds below read the current localScale, so a scale set before Init, as Stars does,
        // sizes the hit area.
        this.depth = position.z;

        // create bounds, default scale: 1x1
		bounds = new Bounds(position, base.gameObject.transform.localScale * GlobalData.INGAME_TILE_SIZE.x);
    }
    public void SetPosition(Vector3 position)
    {
		// The bounds are recentred on this position while keeping their size.
		position.z = this.depth; // stay @depth
        base.gameObject.transform.position = position;

        // update bounding volume
        UpdateBounds(position, bounds.size);
    }
    public void SetTexture(Texture2D texture)
    {
        if (material == null)
			material = this.transform.renderer.material;

        material.mainTexture = texture;
    }
    public void SetScale(Vector3 scale)
    {
        // Changes the picture and the hit area together; SetBoundsScale changes only the hit area
        // and SetPictureScale only the picture.
        base.gameObject.transform.localScale = scale;

        // update bounding volume
        UpdateBounds(bounds.center, scale * GlobalData.INGAME_TILE_SIZE.x);
    }
    public void SetBoundsScale(Vector3 scale)
    {
        UpdateBounds(bounds.center, scale * GlobalData.INGAME_TILE_SIZE.x);
    }
    public void SetPictureScale(Vector3 scale)
    {
        base.gameObject.transform.localScale = scale;
    }

    public GameObject AddChild(GameObject childPrefab, Texture2D texture, float scaleFactor)
    {
        // The prefab's own scale is multiplied by scaleFactor, and the local position is set after
        // parenting so it is measured from this quad. The child is returned and also left in
        // tempChild, which each AddChild call overwrites.
        tempChild = (GameObject)Instantiate(childPrefab);
        tempChild.transform.parent = transform;
        tempChild.transform.localScale *= scaleFactor;

        // set texture to child root
        tempChild.renderer.material.mainTexture = texture;

        // reset localPosition
        tempChild.transform.localPosition = Vector3.zero;

        return tempChild;
    }
    /// <summary>
    /// Also offsets the child along local z by depthOffset and adds rotation degrees about z to its
    /// world angles, which after parenting already include this quad's rotation.
    /// </summary>
    public GameObject AddChild(GameObject childPrefab, Texture2D texture, float scaleFactor, float depthOffset, float rotation)
    {
        tempChild = (GameObject)Instantiate(childPrefab);
        tempChild.transform.parent = transform;
        tempChild.transform.localScale *= scaleFactor;

        // set texture to child root
        tempChild.renderer.material.mainTexture = texture;

        // reset localPosition
        tempChild.transform.localPosition = new Vector3(0f, 0f, depthOffset);

        // set rotation
        tempChild.transform.eulerAngles += new Vector3(0f, 0f, rotation);

        return tempChild;
    }
	public GameObject AddChild(GameObject childPrefab, Texture2D texture, float scaleFactor, float depthOffset)
	{
		tempChild = (GameObject)Instantiate(childPrefab);
		tempChild.transform.parent = transform;
		tempChild.transform.localScale *= scaleFactor;
		
		// set texture to child root
		tempChild.renderer.material.mainTexture = texture;
		
		// reset localPosition
		tempChild.transform.localPosition = new Vector3(0f, 0f, depthOffset);

		return tempChild;
	}

    public GameObject AddChild(GameObject childPrefab, Texture2D texture, float scaleFactor, Vector3 offset)
    {
        tempChild = (GameObject)Instantiate(childPrefab);
        tempChild.transform.parent = transform;
        tempChild.transform.localScale *= scaleFactor;

        // set texture to child root
        tempChild.renderer.material.mainTexture = texture;

        // reset localPosition
        tempChild.transform.localPosition = offset;

        return tempChild;
    }


    public GUIQuad AddQuadChild(GameObject quadPrefab, Texture2D texture, float scaleFactor, Vector3 offset)
    {
        tempChild = (GameObject)Instantiate(quadPrefab);
		// The child runs the default Init with this quad as parent, so offset is local to this
		// quad; SetScale then multiplies its prefab scale and resizes its bounds to match.
		tempChild.GetComponent<GUIQuad>().Init(transform, "Status", texture, offset);
		tempChild.GetComponent<GUIQuad>().SetScale(tempChild.transform.localScale * scaleFactor);
		return tempChild.GetComponent<GUIQuad>();
    }

    public void AddToggleChild(GameObject childPrefab, Texture2D texture, float scaleFactor, Vector3 offset, bool active)
    {
        tempChild = (GameObject)Instantiate(childPrefab);
        tempChild.transform.parent = transform;
        tempChild.transform.localScale *= scaleFactor;

        // set texture to child root
        tempChild.renderer.material.mainTexture = texture;

        // reset localPosition
        tempChild.transform.localPosition = offset;
		tempChild.active = active;
		// The shared flag takes the value of the latest child added, so adding children with mixed
		// values leaves it matching only the last one until the next toggle call.
		toggle = active;

        toggleChilds.Add(tempChild);
    }

    public void ToggleChilds()
    {
		// Flips the shared flag and applies it to every toggle child, so children in mixed states
		// all end up equal.
		toggle = !toggle;
		for(toggleIterator = 0; toggleIterator < toggleChilds.Count; ++toggleIterator)
		{
			toggleChilds[toggleIterator].active = toggle;	
		}
    }

	public void UpdateToggle(bool _toggle)
	{
		toggle = _toggle;
		for(toggleIterator = 0; toggleIterator < toggleChilds.Count; ++toggleIterator)
		{
			toggleChilds[toggleIterator].active = _toggle;	
		}
	}

    public float GetAlpha()
    {
        return color.a * 2f;
    }

    public void SetAlpha(float alpha)
    {
		// Example: alpha 1 stores 0.5 and alpha 0 stores 0. The same colour, rgb included, goes to
		// the material of each direct child, not to deeper descendants.
		color.a = alpha * 0.5f;
        material.SetColor("_TintColor", color);

		for(childIterator = 0; childIterator < gameObject.transform.GetChildCount(); ++childIterator)
		{
			gameObject.transform.GetChild(childIterator).renderer.material.SetColor("_TintColor", color);
		}
    }
    
    public void SetQuadColor(Color _color)
    {
        // Sets the material's main colour, which is separate from the _TintColor used by SetColor
        // and SetAlpha.
        material.color = _color;
    }
    public void SetColor(Color _color)
    {
        // Only rgb is replaced, so the current alpha is kept.
        color.r = _color.r;
        color.g = _color.g;
        color.b = _color.b;
        material.SetColor("_TintColor", color);
    }

    public bool IsColor(Color _color)
    {
        // Exact float comparison of rgb only; alpha is ignored.
        if (color.r == _color.r && color.g == _color.g && color.b == _color.b)
        {
            return true;
        }
        return false;
    }

    public void UpdateBounds(Vector3 center, Vector3 size)
    {
        bounds.center = center;
        bounds.size = size;
    }

    // since we can't make this an editor script, create this value
	public float Depth
	{
		get
		{
			return depth;
		}
		set
		{
			depth = value;
			// Re-applying the current world position moves the quad to the new z and recentres the
			// bounds.
			this.SetPosition(base.transform.position);
		}
	}
	
	// check if mouse touches this quad
    public bool MouseTouch(Vector3 position)
    {
        // Returns false when input is off, the object is inactive, its renderer is hidden or it is
        // untouchable. A hit also plays soundEffect when one is set, so calling this has a side
        // effect. position must be in the same space as the bounds.
        if (!GameManager.Instance.InputSystem.InputEnabled)
        {
            return false;
        }

        if (this.gameObject.active && this.transform.renderer.enabled  && touchable && bounds.Contains(position))
        {
            if (soundEffect != string.Empty)
            {
                AudioManager.Instance.PlaySound(soundEffect);
            }
            return true;
        }
        return false;
    }
    public bool Enabled
    {
		get
		{
	        // Reflects only the renderer flag, not whether the game object is active.
	        return this.transform.renderer.enabled;
		}
    }
	public void Enable()
	{
        // Activating recursively also shows every toggle child, so the stored toggle state is
        // reapplied right after.
        base.gameObject.SetActiveRecursively(true);
		
		// set correct toggle childs
		UpdateToggle(toggle);
	}
	public void Disable()
	{
        base.gameObject.SetActiveRecursively(false);
	}

	//	highlight all childs
	public void HighlightChilds(bool highlight)
	{
		// Only direct children carrying a GUIQuad are highlighted, and Highlight does not recurse
		// further.
		for(childIterator = 0; childIterator < gameObject.transform.GetChildCount(); ++childIterator)
		{			
			// check if this child is also a GUIQuad, IF SO, highlight it
			if(gameObject.transform.GetChild(childIterator).GetComponent<GUIQuad>() != null)
			{
				gameObject.transform.GetChild(childIterator).GetComponent<GUIQuad>().Highlight(highlight);
			}
		}	
	}

    // if a highlighted material is provided, highlight
    public void Highlight(bool highlight)
    {
        // Without a highlight material nothing changes. The highlighted flag skips repeated swaps,
        // and unhighlighting restores the material field, the renderer's own copy fetched at Init.
        if (highlightMaterial != null)
        {
            if (highlight)
            {
                if (!highlighted)
                {
					this.renderer.sharedMaterial = highlightMaterial;
                    highlighted = true;
                }
            }
            else
            {
                if (highlighted)
                {
					this.renderer.sharedMaterial = material;
                    highlighted = false;
                }
            }
        }
    }
}
