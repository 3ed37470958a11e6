/*
 * Animates one atlas texture by stepping the material's main-texture offset through the offsets
 * array on a 0.15-second timer, wrapping back to the first offset after the last.
 */
using System.Collections.Generic;
using UnityEngine;

public class Animate2DOffset : MonoBehaviour {

	public Vector2[] offsets;
	
	public Texture2D atlas;
	
	private int currentFrame;
	private Timer frameTimer;
	private Material localMaterial;
	
	private void Awake()
	{
		currentFrame = 0;
		localMaterial = gameObject.renderer.material;
		localMaterial.SetTexture("_MainTex", atlas);
		// Awake needs at least one offset; with an empty array this index throws.
		localMaterial.SetTextureOffset("_MainTex", offsets[currentFrame]);
	
		frameTimer = new Timer(0.15f);
		frameTimer.Initialize();
	}
	
	private void Update()
	{
		if (frameTimer.ExceedsLimit(true))
		{
			currentFrame += 1;
			if (currentFrame >= offsets.Length)
			{
				currentFrame = 0;
			}
			localMaterial.SetTextureOffset("_MainTex", offsets[currentFrame]);
		}
	}
	
	private void OnDestroy ()
	{
		frameTimer.Remove();
	}
}
