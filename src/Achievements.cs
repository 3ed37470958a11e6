/*
 * Reports player progress to Unity's Social API. Login authenticates the local user.
 * CheckAchievements compares HandleData's counters against fixed thresholds and reports each
 * threshold reached as a completed achievement. UpdateScore posts HandleData.Score to a
 * leaderboard. All three share the private socialPlatformEnabled flag and return after a warning
 * while it is false; within this class the flag is only ever assigned false, in Login, so as
 * written each call takes that early return.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static class Achievements
{
	#region Socials
	private static bool socialPlatformEnabled;
	public static string OpenFeint_LeaderboardID = "1161427";
	
	public static void Login()
	{
		socialPlatformEnabled = false;
		if(GlobalData.isLiteVersion)
		{
			socialPlatformEnabled = false; //disable for lite versions
		}
		
		if(!socialPlatformEnabled)
		{
			Debug.LogWarning("this platform does not support social features (or it has been disabled)");
			return;
		}
		
		// Authenticate runs the callback later with the outcome; success only logs the user's
		// name, id and underage flag, failure only logs, and neither branch changes the flag.
		Social.localUser.Authenticate (delegate(bool success) 
		{
			if(success)
			{
				Debug.Log("Authentication successful");
        			string userInfo = "Username: " + Social.localUser.userName + 
                    	         		"\nUser ID: " + Social.localUser.id + 
                      	         		"\nIsUnderage: " + Social.localUser.underage;
       		 		Debug.Log(userInfo);
			}
			else
      	 		{
				Debug.Log("Authentication failed");
			}
		});
	}
	
	public static void CheckAchievements()
	{
		if(!socialPlatformEnabled)
		{
			Debug.LogWarning("this platform does not support social features (or it has been disabled)");
			return;
		}
		
		// Each threshold is tested on its own rather than as else-if, so every lower tier is
		// reported again on each call: 30 levels played reports the 5, 10 and 25 achievements, and
		// each report plays the sound. LevelsPlayedCount recounts the medal array on every read
		// here.
		if(HandleData.LevelsPlayedCount >= 5)
		{
			AchievementComplete("Achievement_Levels_5");
		}
		if(HandleData.LevelsPlayedCount >= 10)
		{
			AchievementComplete("Achievement_Levels_10");
		}
		if(HandleData.LevelsPlayedCount >= 25)
		{
			AchievementComplete("Achievement_Levels_25");
		}
		if(HandleData.LevelsPlayedCount >= 50)
		{
			AchievementComplete("Achievement_Levels_50");
		}
		if(HandleData.LevelsPlayedCount >= 75)
		{
			AchievementComplete("Achievement_Levels_75");
		}
		if(HandleData.LevelsPlayedCount >= 100)
		{
			AchievementComplete("Achievement_Levels_100");
		}
		
		if(HandleData.Score >= 100)
		{
			AchievementComplete("Achievement_Score_100");
		}
		if(HandleData.Score >= 500)
		{
			AchievementComplete("Achievement_Score_500");
		}
		if(HandleData.Score >= 1000)
		{
			AchievementComplete("Achievement_Score_1000");
		}
		
		if(HandleData.TotalTaps >= 100)
		{
			AchievementComplete("Achievement_Taps_100");
		}
		if(HandleData.TotalTaps >= 500)
		{
			AchievementComplete("Achievement_Taps_500");
		}
		if(HandleData.TotalTaps >= 1000)
		{
			AchievementComplete("Achievement_Taps_1000");
		}
		
		if(HandleData.LevelsPublished >= 1)
		{
			AchievementComplete("Achievement_Published_1");
		}
		if(HandleData.LevelsPublished >= 5)
		{
			AchievementComplete("Achievement_Published_5");
		}
		if(HandleData.LevelsPublished >= 10)
		{
			AchievementComplete("Achievement_Published_10");
		}
		
		if(HandleData.TotalDownloads >= 10)
		{
			AchievementComplete("Achievement_Shared_10");
		}
		if(HandleData.TotalDownloads >= 100)
		{
			AchievementComplete("Achievement_Shared_100");
		}
	}
	
	public static void UpdateScore()
	{
		if(!socialPlatformEnabled)
		{
			Debug.LogWarning("this platform does not support social features (or it has been disabled)");
			return;
		}
		
		Social.ReportScore (HandleData.Score, "Leaderboard_Total_Points", (bool success) => 
		{
			Debug.Log (success ? "Reported score successfully" : "Failed to report score");
		});
	}
	
	private static void AchievementComplete(string id)
	{
		// A progress of 100 marks the achievement complete; the sound plays right away, before the
		// callback reports whether the submission succeeded.
		Social.ReportProgress(id, 100.0f, (bool success) => 
		{
			Debug.Log(success ? "Achievement reported successfully" : "Failed to report achievement");
		});
		
		AudioManager.Instance.PlaySound("Achievement");
	}
	#endregion
}
