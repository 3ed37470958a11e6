/*
 * Animates a score gain on two text labels. UpdateScore reads the current and previous totals from
 * HandleData, and a nonzero difference shows "+difference" on the gain label while the score label
 * is hidden. FixedUpdate then runs three timers in turn: after the first, the gain label is hidden
 * and the score label counts up from the previous total one step per count tick, and once the
 * total is reached the last timer plays a closing sound. StopCounting halts every timer at any
 * point. Both labels must be assigned before UpdateScore.
 */
using UnityEngine;

public class ScoreAnimation : MonoBehaviour
{
    int score = 0;
    int previousScore = 0;
    int scoreDifference = 0;
    int scoreCount = 0;
    int scoreStep = 1;

    GUITextQuad textQuad;
    GUITextQuad animationQuad;

    Timer animateTimer = new Timer(1.5f);
    Timer countTimer = new Timer(0.115f);
    Timer delayTimer = new Timer(0.1f);
    
    public GUITextQuad TextQuad
    {
        set { textQuad = value; }
    }
    public GUITextQuad AnimationQuad
    {
        get { return animationQuad; }
        set { animationQuad = value; }
    }

    public void UpdateScore()
    {   
        score = HandleData.Score;
        previousScore = HandleData.PreviousScore;
        // Storing the new total as previous below makes the next call animate only what was gained
        // since this one.
        scoreDifference = HandleData.Score - HandleData.PreviousScore;
        scoreCount = 0;

        textQuad.SetAlpha(1f);
        animationQuad.SetAlpha(1f);

        if (scoreDifference != 0)
        {
            AnimateScore();
        }
        else
        {
            // With no gain, the score label stays visible and the gain label is hidden.
            animationQuad.Disable();
        }

        // update previous score
        HandleData.PreviousScore = score;
    }

    void AnimateScore()
    {
        textQuad.SetAlpha(0f);
        animationQuad.SetAlpha(1f);
        animationQuad.Enable();
        animationQuad.UpdateText("+" + scoreDifference);

        // The timers are initialised only once, on the first animation.
        if (!animateTimer.Initialized)
        {
            animateTimer.Initialize();
            countTimer.Initialize();
            delayTimer.Initialize();
        }

        CalculateScoreStep();

        // Only the display timer starts here; the count and delay timers start in turn from
        // FixedUpdate.
        animateTimer.SetStart(true);
        countTimer.SetStart(false);
        delayTimer.SetStart(false);
    }

    void CalculateScoreStep()
    {
        // Splits the gain into about 20 ticks, rounding up: a gain of 45 gives a step of 3 and 15
        // ticks, a gain of 7 gives 1 and 7 ticks.
        scoreStep = Mathf.CeilToInt(scoreDifference / 20f);
    }

    void FixedUpdate()
    {
        // aniate timer is done
        if (animateTimer.ExceedsLimit(true))
        {
            animateTimer.SetStart(false);
            countTimer.SetStart(true);
            animateTimer.Reset();
            countTimer.Reset();

            animationQuad.SetAlpha(0f);
            textQuad.SetAlpha(1f);

            AudioManager.Instance.PlaySound("IchiPointsCountSlow");
        }
        
        // count timer is done
        if (countTimer.ExceedsLimit(true))
        {
            // For a negative difference the first tick already passes the check below, e.g. -30
            // gives a step of -1 and -1 >= -30, so the label jumps straight to the final total.
            scoreCount += scoreStep;

            // okay, hardcap this max
            if (scoreCount >= scoreDifference)
            {
                scoreCount = scoreDifference;
                countTimer.SetStart(false);
                delayTimer.SetStart(true);

                AudioManager.Instance.StopSound("IchiPointsCountSlow");
            }

            // Writes the running total on each tick, including the capped last one.
            textQuad.UpdateText((previousScore + scoreCount).ToString());
        }

        // delay timer is done
        if (delayTimer.ExceedsLimit(true))
        {
            delayTimer.SetStart(false);

            AudioManager.Instance.PlaySound("IchiPointReceived");
        }
    }

    public void StopCounting()
    {
        scoreCount = scoreDifference;

        // reset and stop the timers
        animateTimer.Reset();
        countTimer.Reset();
        delayTimer.Reset();

        animateTimer.SetStart(false);
        countTimer.SetStart(false);
        delayTimer.SetStart(false);

        // Stopping mid-count still plays the closing cue, since the delay timer that would
        // normally play it is stopped above.
        if (AudioManager.Instance.SoundIsPlaying("IchiPointsCountSlow"))
        {
            AudioManager.Instance.PlaySound("IchiPointReceived");
        }

        AudioManager.Instance.StopSound("IchiPointsCountSlow");
    }
}
