/*
 * Declares request-style fields and methods whose bodies are all empty, so constructing it,
 * AddField, load and setToTexture do nothing, and isDone, text, error, width and height keep their
 * initial values of false, null, null, 0 and 0.
 */
using UnityEngine;

public class AsWWWBridge
{
	[UnityEngine.NotRenamedAttribute]
	public bool isDone = false;
	[UnityEngine.NotRenamedAttribute]
	public string text = null;
	[UnityEngine.NotRenamedAttribute]
	public string error = null;
	[UnityEngine.NotRenamedAttribute]
	public int width = 0;
	[UnityEngine.NotRenamedAttribute]
	public int height = 0;


	[UnityEngine.NotRenamedAttribute]
	public AsWWWBridge(string url)
	{
		
	}

	[UnityEngine.NotRenamedAttribute]
	public void AddField(string index, string value)
	{
		
	}
	[UnityEngine.NotRenamedAttribute]
	public void load()
	{
		
	}
	[UnityEngine.NotRenamedAttribute]
	public void setToTexture(Texture2D tex, int nativeId)
	{
		
	}
}
