/*
 * Shows a splash image over a tiled background and hands over to the MainMenu after five seconds,
 * or sooner when the splash is clicked. Init leaves the timer stopped; Enable builds the quads and
 * restarts the timer, Update polls clicks and the timer only while it runs, and Disable destroys
 * the assets.
 */
using UnityEngine;

public class SplashMenu : Menu
{
	//Components
	
	private GUIQuad splash;
	private GameObject splashMenu;
	private Timer lifeTimer = new Timer(5.0f);
	
	public SplashMenu() : base()
	{

	}
	
	public override void Init(MenuManager _manager)
	{
		base.manager = _manager;	
		lifeTimer.Initialize();
		lifeTimer.SetStart(false);
		InitPrefabs();
	}
	
	public void InitAssets()
	{
		splashMenu = new GameObject();
		splashMenu.name = "splashMenu";
		splashMenu.transform.parent = manager.MenuHolder.transform;
		UpdateScreen();
		GUIQuads.Add(splash = ((GameObject)Object.Instantiate(quadPrefab)).transform.GetComponent<GUIQuad>());
		splash.SetScale(new Vector3(33.333336f, 25.0f, 1.0f));
	 	splash.Init(splashMenu.transform, "Splash", (Texture2D)Resources.Load("Textures/Menu/splash"), SetPositionMiddle(0.5f,0.5f,splash.transform.localScale.x,splash.transform.localScale.y, splash));

		InitBackground(splashMenu.transform, (Texture2D)Resources.Load("Textures/Menu/background_tile"));
		// Repeats the background texture once per four units of the quad's scale: a 40 by 20 quad
		// tiles it 10 by 5 times.
		bg.Material.mainTextureScale = new Vector2(bg.transform.localScale.x / 4.0f, bg.transform.localScale.y / 4.0f);
	}
	
	
	public override void Update()
	{
		if (lifeTimer.GetStart())
		{
			if (Input.GetMouseButtonUp(0))
			{
				if (splash.MouseTouch(GetPositionFromMouse(Input.mousePosition, menuItemDepth)))
				{
					// Stopping the timer first keeps later frames from starting a second
					// transition.
					lifeTimer.SetStart(false);
					manager.StartTransition(manager.GetComponent<MainMenu>());	
				}
			}
			else if (lifeTimer.ExceedsLimit(true))
			{
				lifeTimer.SetStart(false);
				manager.StartTransition(manager.GetComponent<MainMenu>());	
			}
		}
	}
	
	public override void Enable()
	{
		InitAssets();
		lifeTimer.Reset();
		lifeTimer.SetStart(true);
		this.enabled = true;
	}
	
	public override void Disable()
	{
		DestroyAssets(splashMenu);
		this.enabled = false;
	}
}
