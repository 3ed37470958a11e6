using UnityEngine;

/* Main in app purchase system */
public class InAppPurchaseSystem : MonoBehaviour 
{
	
	
	/**************************************
        functions
    **************************************/
    /* Public Properties */

    // waiting property
    public bool Waiting
    {
        get
        {
            return false;
        }        
    }
	
	
	
    /* Core */
    void Awake()
    {
    }


    /* Attempts to purchase a product at logged level */
    public bool RequestProductPurchase(string id)
    {
        switch (id)
        {
            // shared level unlock
            case "inapp_shared":

                // check unlocked already
                if (HandleData.SharedUnlocked)
                {
                    Debug.LogError("not allowed to purchase shared level unlock twice");
                    return false;
                }

                return true;

            // no ads when playing a single player level
            case "inapp_singleplayer":

                // check ads already disables for session
                if (GlobalData.AdsEnabled == false)
                {
                    Debug.LogError("not allowed to purchase ad disable twice");
                    return false;
                }

                // After passing the guard, this id still returns false.
                return false;

            // invalid purchase id inputted
            default:
                Debug.LogError("invalid product purchase id");
                return false;
        }
    }

    /* Attempts to ask for a restore purchase */
    public bool RequestRestoreTransactions()
    {
        return false;
    }




    /* Events */

    /* Finishes product purchase according to purchase id */
    public void CompleteProductPurchase(string id)
    {
        // Choose item to complete purchase
        switch (id)
        {
            // shared level unlock
            case "inapp_shared":
                HandleData.SharedUnlocked = true;
                // Each completed unlock adds 250 to the score, and nothing here checks whether it
                // was already unlocked, so a repeated completion adds the score again.
                HandleData.AddScore(250);
                MenuManager.Instance.CurrentMenu.UpdateScore();
                HandleData.SaveGame();
                break;

            // ads disabled
            case "inapp_singleplayer":
                // storage data controls ads on next load
                GlobalData.AdsEnabled = false;
                HandleData.GameUnlocked = true;

                // turn off the lite version
                GlobalData.isLiteVersion = false;
                // The asset count is taken before UpdateTextAssets runs, so UpdateArrays receives
                // the old level count and can size the new entries after it.
                int startLevels = LevelData.TextAssets.Length;
                LevelData.UpdateTextAssets();
                HandleData.UpdateArrays(startLevels);

                // save game...
                HandleData.SaveGame();

                // show successful purchase popup
                MenuManager.Instance.CurrentPopup = MenuManager.Instance.GetComponent<MessagePopup>();
                MenuManager.Instance.CurrentPopup.Enable();
                MenuManager.Instance.GetComponent<MessagePopup>().InitPurchaseSuccessful("Purchase successful!");
                break;

        }
    }

    /* Finishes purchase refund */
    public void CompleteRefundPurchase(string id)
    {
        // Choose item to complete purchase
        switch (id)
        {
            // shared level unlock
            case "inapp_shared":
                HandleData.SharedUnlocked = false;
                HandleData.SaveGame();
                break;

            // lose ads disabled
            case "inapp_singleplayer":
                // storage data controls ads on next load
                GlobalData.AdsEnabled = true;
                HandleData.GameUnlocked = false;

                // turn the lite version back on
                GlobalData.isLiteVersion = true;

                // save game...
                HandleData.SaveGame();
                break;

        }
    }
}
