using UnityEngine;

/*
	Timer Class
	This class can be used to wait for a certain amount of time.
*/
public class Timer
{


    #region Variables

    private float time; //Defines the current time
    private float limit; //Defines the endtime (the maximum time)
    private bool start = false; //Should this timer count up
    private bool initialized = false;
    private float factor = 1.0f;

    #endregion Variables

    #region Constructors

    /*
		@param float _limit : The time to wait for
	*/
    public Timer(float _limit)
    {
        time = 0f;
        limit = _limit;
    }

    #endregion Constructors

    #region Properties

    public bool Initialized { get { return initialized; } }

    #endregion Properties

    #region Methods

    public void Initialize()
    {
        // Registers with the global timer system; counting only starts after this, since start is
        // false until then.
        GameManager.Instance.TimerSystem.AddTimer(this);
        start = true;
        initialized = true;
    }

    /// <summary>
    /// Same as Initialize but uses the given system, for when GameManager.Instance is not usable.
    /// </summary>
    public void HardInitialize(TimerSystem tSystem)
    {
        tSystem.AddTimer(this);
        start = true;
        initialized = true;
    }


    public void Update()
    {
        if (start == true)
        {
            // With factor 0.5 and a 0.02 s frame, time grows by 0.01 per frame.
            time += Time.deltaTime * factor; //Increase the time based on the time that passed in one frame
        }
    }

    public void SetFactor(float _factor)
    {
        factor = _factor;
    }

    public void ResetFactor()
    {
        factor = 1.0f;
    }

    /*
		@param bool resetTime: Should we reset the time if this value is equals or greater than the limit? 
		@return bool: Have we reached or passed the limit
	*/
    public bool ExceedsLimit(bool resetTime)
    {
        if (time >= limit)
        {
            if (resetTime == true)
                time = 0f; //Reset the time

            return true;
        }

        return false;
    }

    //Getters & Setters
    public float GetTime()
    {
        return time;
    }

    public void SetTime(float _time)
    {
        time = _time;
    }

    public float GetLimit()
    {
        return limit;
    }

    public void SetLimit(float _limit)
    {
        limit = _limit;
    }

    public float GetPercentage()
    {
        // With time 1.5 and limit 3 this gives 0.5; a zero limit divides by zero.
        return time / limit;
    }

    public bool GetStart()
    {
        return start;
    }

    public void SetStart(bool _start)
    {
        start = _start;
    }

    //Reset the time to zero
    public void Reset()
    {
        time = 0f;
    }

	//Removes the timer from the active timers
	public void Remove ()
	{
        // Cleared even when no GameManager exists to unregister from.
        initialized = false;
		if (GameManager.Instance != null)
        {
            GameManager.Instance.TimerSystem.RemoveTimer(this);
        }
	}

    #endregion Methods
}
