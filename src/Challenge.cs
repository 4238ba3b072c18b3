/*
 * Represents one challenge level and its saved state. Buy and Complete set the Unlocked or
 * Completed flag, store it in PlayerPrefs under "CH_" plus Id, publish it through UserManager and
 * send a tracking event. Play hands this object to MainLogic and opens the level screen. Complete
 * also moves the carousel selection to the next challenge and unlocks it. That step finds the next
 * challenge by Index, so Index must match this challenge's position in ChallengeManager's ordered
 * collection.
 */
using UnityEngine;
using System.Collections.Specialized;

public class Challenge
{
	public string File = "level";
	
	public string Id = string.Empty;
	
	public int StartingPoint;
	public int EndPoint;
	
	public int DefaultColor;
	public int BackgroundColor;
	
	public int PrevColor;
	public int NextColor;
	
	public string Title;
	public string Description;
	public string Popup;
	public int Index;
	public int Price;
	public int Reward;
	public int CompletedReward;
	public bool Unlocked;
	public bool Completed;
	
	public Texture2D Image;
	
	public int Difficulty;
	
	public Challenge()
	{
		
	}
	
	public void Buy(MonoBehaviour parent)
	{
		// Charges and saves only when the challenge is neither unlocked nor completed, so a second
		// call costs nothing; publishing and tracking still run on every call.
		if(!Unlocked && !Completed)
		{
			Unlocked = true;
			
			PlayerPrefs.SetString("CH_" + Id, "BOUGHT");
			
			UserManager.Buy(Price);
		}
		
		UserManager.PublishChallenge(Id, parent, Completed);
		
		TrackingManager.GetInstance().Track(TrackingManager.TrackingType.Challenge, "Unlocked", Id);		
	}
	
	public void Complete(MonoBehaviour parent)
	{
		if(ChallengeCarousel.SelectedId == Id)
		{
			OrderedDictionary challenges = ChallengeManager.GetInstance().GetChallenges();
				
			// A next challenge exists only when Count exceeds Index+1; for the last one, for
			// example Index 4 of 5, the selection stays where it is.
			if(challenges.Count > (Index + 1))
			{
				ChallengeCarousel.SelectedId = (challenges[Index+1] as Challenge).Id;
				
				(challenges[Index+1] as Challenge).Unlocked = true;
			}
		}
		
		if(Index == 0)
		{
			PlayerPrefs.SetInt("PLAYED_TUTORIAL", 1);
		}
		
		Completed = true;
		
		PlayerPrefs.SetString("CH_" + Id, "COMPLETED");
		
		UserManager.PublishChallenge(Id, parent, Completed);
		
		TrackingManager.GetInstance().Track(TrackingManager.TrackingType.Challenge, "Completed", Id);
	}
	
	public void Play()
	{
		ChallengeCarousel.SelectedId = Id;
		
		MainLogic.ChallengeData = this;
		
		ScreenManager.GetInstance().Go("InfiniteLevel");
	}
	
	public override string ToString()
	{
		return "CHALLENGE("+Id+", "+Title+", "+Index+", "+Completed+")";
	}
	
	public static bool operator < (Challenge a, Challenge b)
	{
		return a.Index < b.Index;
	}
	
	public static bool operator > (Challenge a, Challenge b)
	{
		return a.Index > b.Index;
	}
}
