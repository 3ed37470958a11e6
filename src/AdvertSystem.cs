using UnityEngine;

/* Main system for managing advertisements */
public class AdvertSystem : MonoBehaviour
{
    /* Members */

    // Tracked banner values
    private bool bannerVisible = false;
    private bool isTablet = false;
    private bool bannerAdLoaded = false;


    /**************************************
        functions
    **************************************/

    /* Public properties */
    public bool IsTablet
    {
        get
        {
            return isTablet;
        }
    }



    /* Core */

    // Called on start up
    void Awake()
    {
        // Check for a tablet
        if (Screen.width > 728)
        {
            isTablet = true;
        }

        // Init intstitial ads
        LoadInterstitial();
    }



    /* Interstitial Management */

    // Preps up an interstitial
    public void LoadInterstitial()
    {
    }

    // Shows interstitial
    public void ShowInterstitial()
    {
    }



    /* Banner Management */

    // Called to show banner
    public void ShowBanner()
    {
        // Set tracked values
        bannerVisible = true;
        // Showing a banner marks the ad as not loaded, so a new load is expected each time.
        bannerAdLoaded = false;
    }

    // Called to hide banner
    public void HideBanner()
    {
        // Set tracked values
        bannerVisible = false;
    }



    /* Banner Events */

    // Called every frame
    void Update()
    {
    }
}
