/*
 * Cycles this object's main texture through the textures array, one frame each time the
 * 0.15-second timer reports its limit exceeded, wrapping to frame 0 after the last.
 */
using System.Collections.Generic;
using UnityEngine;

public class Animate2D : MonoBehaviour {

	public Texture2D[] textures;
	
	private int currentFrame;
	private Timer frameTimer;
	private Material localMaterial;
	
	private void Awake()
	{
		currentFrame = 0;
		// Reading renderer.material gives this renderer its own material instance.
		localMaterial = gameObject.renderer.material;
		localMaterial.SetTexture("_MainTex", textures[currentFrame]);
	
		frameTimer = new Timer(0.15f);
		frameTimer.Initialize();
	}
	
	private void Update()
	{
		if (frameTimer.ExceedsLimit(true))
		{
			currentFrame += 1;
			if (currentFrame >= textures.Length)
			{
				currentFrame = 0;
			}
			localMaterial.SetTexture("_MainTex", textures[currentFrame]);
		}
	}
	
	private void OnDestroy ()
	{
		frameTimer.Remove();
	}
}
