using System.Collections.Generic;
using UnityEngine;
// manages transition between menu pages

// current page: 
// will fadeout the quads and put the enable to false one by one diagonally

// next page: 
// set all to true first and then fade in

public class ThumbnailTransition : MonoBehaviour
{
    /// <summary>
    /// Fades the current page out and the next page in, one diagonal of quads at a time.
    /// </summary>
    private int currentPage;
    private int nextPage;
    private int quadsPerPage = 0;
    private int startX = 0;
	private int horizontal, vertical;
	private int curHorizontal, curVertical;

    private bool pageDisabled = false;
    private bool pageEnabled = false;

	private int y;
	private int x;
	private int currentQuad;
	private Menu menu;

    private List<GUIQuad> quads = new List<GUIQuad>();
    private float currentAlpha;

    // timer
    private Timer updateTimer = new Timer(0.025f);

    public void InitTransition(Menu _menu, int _currentPage, int _nextPage, List<GUIQuad> _quads, int _horizontal, int _vertical)
    {
		menu = _menu;

        // instantiate values
        currentPage = _currentPage;
        nextPage = _nextPage;
        quads = _quads;
        horizontal = _horizontal;
        vertical = _vertical;
        // Quads are stored page after page, so quad q of page p is at index p * quadsPerPage + q.
        quadsPerPage = horizontal * vertical;

        startX = 0;

        pageEnabled = false;
        pageDisabled = false;
        // Each fade-out starts from full alpha.
        currentAlpha = 1f;

        Reset();

        // Moving forward starts the sweep from the right column and goes left; otherwise it starts
        // at column 0.
        if (nextPage > currentPage)
        {
            startX = horizontal - 1;
            curHorizontal = startX;
        }

        // initialize timer
        if (!updateTimer.Initialized)
        {
            updateTimer.Initialize();
        }

        // start updating
        updateTimer.Reset();
        updateTimer.SetStart(true);
		
		// set the properties on the little indicator
		menu.TransitionActive = true;
	}

    /// <summary>
    /// Every tick moves alpha by 0.5, so each diagonal takes two ticks of 0.025 s.
    /// </summary>
    void Update()
    {
        // okay, here we go...
        if (updateTimer.ExceedsLimit(true))
        {
            // take the old page and fade it
            if (!pageDisabled)
            {
                DisableCurrent();
            }
            // fade in the updated page
            else if (!pageEnabled)
            {
                EnableCurrent();
            }
        }
    }

    private void DisableCurrent()
    {
        currentAlpha -= 0.5f;

        if (startX == 0)
        {
            // Walks one diagonal from the top row down, with x clamped to the grid, so some quads
            // are visited again on later diagonals.
            for (y = curVertical; y >= 0; --y)
            {
                // go through the diagonal - going right up
                x = curHorizontal + y;                
                
                // only go up to the horizontal quantity
                if (x >= horizontal)
                    x = horizontal - 1;

                currentQuad = ((curVertical - y) * horizontal) + x;

                // Checking for an inactive quad skips quads already hidden by an earlier diagonal
                // and indexes past the end of a short last page.
                if (quads.Count > (currentPage * quadsPerPage) + currentQuad && quads[(currentPage * quadsPerPage) + currentQuad].gameObject.active)
                {
                    // disable
                    if (currentAlpha <= 0f)
                    {
						quads[(currentPage * quadsPerPage) + currentQuad].SetAlpha(0f);
                        quads[(currentPage * quadsPerPage) + currentQuad].Disable();
                    }
                    else
                    {
						quads[(currentPage * quadsPerPage) + currentQuad].SetAlpha(currentAlpha);
                    }
                }
            }

            // switch out the quads
            if (curVertical == vertical - 1 && curHorizontal == horizontal - 1)
            {
                if (currentAlpha <= 0f)
                {
                    currentAlpha = 0f;
                    Enable();
                }
            }
            else
            {
                // reset and set next in the right direction of the diagonal
                if (currentAlpha <= 0f)
                {
                    currentAlpha = 1f;
                    SetNext();
                }
            }
        }
        else
        {
			for (y = curVertical; y >= 0; --y)
            {
                // go through the diagonal - going left up
                x = curHorizontal - y;
                
                // only go down to 0
                if (x < 0)
                    x = 0;

                currentQuad = ((curVertical - y) * horizontal) + x;

                if (quads.Count > (currentPage * quadsPerPage) + currentQuad && quads[(currentPage * quadsPerPage) + currentQuad].gameObject.active)
                {
                    // disable
                    if (currentAlpha <= 0f)
                    {
						quads[(currentPage * quadsPerPage) + currentQuad].SetAlpha(0f);
                        quads[(currentPage * quadsPerPage) + currentQuad].Disable();
                    }
                    else
                    {
						quads[(currentPage * quadsPerPage) + currentQuad].SetAlpha(currentAlpha);
                    }
                }
            }

            // switch out the quads
            if (curVertical == vertical - 1 && curHorizontal == 0)
            {
                if (currentAlpha <= 0f)
                {
                    currentAlpha = 0f;
                    Enable();
                }
            }
            else
            {
                // reset and set next in the right direction of the diagonal
                if (currentAlpha <= 0f)
                {
                    currentAlpha = 1f;
                    SetNext();
                }
            }
        }
    }
    private void EnableCurrent()
    {
        currentAlpha += 0.5f;

        if (startX == 0)
        {
            for (y = curVertical; y >= 0; --y)
            {
                x = curHorizontal + y;
                
                if (x >= horizontal)
                    x = horizontal - 1;

                currentQuad = ((curVertical - y) * horizontal) + x;

				// The next page may be short, so indices past the list end are skipped.
				if(quads.Count > (nextPage * quadsPerPage) + currentQuad)
				{
	                // enable
	                if (!quads[(nextPage * quadsPerPage) + currentQuad].gameObject.active)
	                {
	                    quads[(nextPage * quadsPerPage) + currentQuad].Enable();
	                }

	                // fade in
	                if (quads[(nextPage * quadsPerPage) + currentQuad].GetAlpha() < 1f)
	                {
	                    if (currentAlpha >= 1f)
	                    {
	                        quads[(nextPage * quadsPerPage) + currentQuad].SetAlpha(1f);
	                    }
	                    else
	                    {
	                        quads[(nextPage * quadsPerPage) + currentQuad].SetAlpha(currentAlpha);
	                    }
	                }
				}
            }

            // switch out the quads
            if (curVertical == vertical - 1 && curHorizontal == horizontal - 1)
            {
                if (currentAlpha >= 1f)
                {
                    currentAlpha = 1f;
					Quit();
                }
            }
            else
            {
                // reset and set next in the right direction of the diagonal
                if (currentAlpha >= 1f)
                {
                    currentAlpha = 0f;
                    SetNext();
                }
            }
        }
        else
        {
            for (y = curVertical; y >= 0; --y)
            {
                x = curHorizontal - y;
                
                if (x < 0)
                    x = 0;

                currentQuad = (curVertical - y) * horizontal + x;

				if(quads.Count > (nextPage * quadsPerPage) + currentQuad)
				{
	                // enable
	                if (!quads[(nextPage * quadsPerPage) + currentQuad].gameObject.active)
	                {
	                    quads[(nextPage * quadsPerPage) + currentQuad].Enable();
	                }

	                // fade in
	                if (quads[(nextPage * quadsPerPage) + currentQuad].GetAlpha() < 1f)
	                {
	                    if (currentAlpha >= 1f)
	                    {
	                        quads[(nextPage * quadsPerPage) + currentQuad].SetAlpha(1f);
	                    }
	                    else
	                    {
	                        quads[(nextPage * quadsPerPage) + currentQuad].SetAlpha(currentAlpha);
	                    }
	                }
				}
            }

            // switch out the quads
            if (curVertical == vertical - 1 && curHorizontal == 0)
            {
                if (currentAlpha >= 1f)
                {
                    currentAlpha = 1f;
					Quit();
                }
            }
            else
            {
                // reset and set next in the right direction of the diagonal
                if (currentAlpha >= 1f)
                {
                    currentAlpha = 0f;
                    SetNext();
                }
            }
        }
    }

    /// <summary>
    /// Moves down one row per step; after the last row it shifts one column toward the far side,
    /// keeping the row at the bottom.
    /// </summary>
    private void SetNext()
    {
        curVertical++;

        if (curVertical >= vertical)
        {
            curVertical = vertical - 1;

            if (startX == 0)
            {
                curHorizontal++;
            }
            else
            {
                curHorizontal--;
            }

            if (curHorizontal >= horizontal)
            {
                curHorizontal = horizontal - 1;
            }
            else if (curHorizontal < 0)
            {
                curHorizontal = 0;
            }
        }
    }

    private void Reset()
    {
        curHorizontal = startX;
        curVertical = 0;
    }

    /// <summary>
    /// Rewinds the diagonal so the fade-in sweeps the same way as the fade-out.
    /// </summary>
    private void Enable()
    {
        Reset();
        pageDisabled = true;
		
		// keep this page rendered
		menu.UpdatePageIndicator();
    }

    private void Quit()
    {
        Reset();
        pageEnabled = true;
        updateTimer.SetStart(false);    // stop updating this

		// break the transition
		menu.TransitionActive = false;
    }
}
