using UnityEngine;

/// <summary>
/// A TextMesh label that draws with the chalk font when one exists for the requested size.
/// </summary>
public class GUITextQuad
{
    private GameObject textQuad;
    private TextMesh textComponent;
    private Material material = null;
    private Vector3 position = Vector3.zero;
    private Vector3 depthOffset = new Vector3(0f,0f,0.25f);
    private string id = string.Empty;

    public GUITextQuad(string _id, string _text, Vector3 _position, float _fontSize, GameObject _textPrefab, Color _color)
    {
        id = _id;
        position = _position;
        
        // instantiate text quad
        textQuad = (GameObject)GameObject.Instantiate(_textPrefab);
        textQuad.name = _id;

        // get text mesh
        textComponent = textQuad.GetComponent<TextMesh>();
        textComponent.text = _text;

        // if global Font is suitable
		if(FontHandler.RequestChalkduster((int)_fontSize) != null)
		{
			// apply true type font to textmesh
			textComponent.font = (Font)GameObject.Instantiate(FontHandler.RequestChalkduster((int)_fontSize));
			// The font and its material are cloned so that colour and alpha changes on this label
			// do not reach other labels using the same font.
			textComponent.font.material = (Material)GameObject.Instantiate(textComponent.font.material);
			material = textComponent.font.material;
			material.color = _color;
			material.mainTexture.filterMode = FilterMode.Bilinear;
			material.mainTexture.wrapMode = TextureWrapMode.Clamp;
			material.shader = Shader.Find("GUI/3D Text Shader");
			textComponent.renderer.material = material;
		}

		// Goes through the setter so the depth offset is applied to the first position too.
		Position = position;

		// set scale
		// scale to even out bugged dimensions from the original font file, scale to font size as well
        textComponent.transform.localScale *= 0.7f;
        textComponent.transform.localScale *= _fontSize / 56f;
    }
    public Vector3 Position
    {
        get
        {
            return position;
        }
        set
        {
			// Pulls the label 0.25 toward the camera on z so it draws in front of quads at the
			// same depth.
			position = value;
            textComponent.transform.position = position - depthOffset;
        }
    }

    public string ID
    {
        get { return id; }
    }
    
    // return the text mesh part of the textQuad
    public GameObject TextQuad
    {
        get{ return textQuad; }
    }

    public TextMesh TextComponent
    {
        get{ return textComponent; }
    }

    public Color Color
    {
        set
        {
            // Without a chalk font the label has no material of its own; its renderer's copy keeps
            // the shared font material unchanged.
            if (material != null)
                material.color = value;
            else
                textComponent.renderer.material.color = value;
        }
    }

    // update the current text value
    public void UpdateText(string _text)
    {
        textComponent.text = _text;
    }

    public void SetRotation(Vector3 eularAngles)
    {
        textQuad.transform.eulerAngles = eularAngles;
    }

	public void UpdateText(string _text, Vector3 _position)
	{
		textComponent.text = _text;
		position = _position; 
		Position = position;
	}
	public void UpdateText(Vector3 _position)
	{
		position = _position; 
		Position = position;
	}

	/// <summary>
	/// Returns 0 when no chalk font was found, since then no material is kept.
	/// </summary>
	public float GetAlpha()
	{
		if(material != null)
			return material.GetColor("_Color").a;
		else
			return 0;
	}

    /// <summary>
    /// The input is clamped to 0..1, and only alpha changes; with no material this does nothing.
    /// </summary>
    public void SetAlpha(float percentage)
    {
        // correct input value
        if (percentage > 1f)
            percentage = 1f;

        if (percentage < 0f)
            percentage = 0f;
        
       if (material != null)
       {
            Color tempColor = material.GetColor("_Color");
            material.SetColor("_Color", new Color(tempColor.r, tempColor.g, tempColor.b, percentage));
       }
    }

    public void Disable()
    {
        textComponent.gameObject.active = false;
    }

    public void Enable()
    {
        textComponent.gameObject.active = true;
    }
}
