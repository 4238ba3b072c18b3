/*
 * A singleton that loads the challenge list from a bundled XML resource during Awake and keeps it
 * in an OrderedDictionary keyed by Id, in sorted order. ParseXml builds each Challenge and works
 * out its completed and unlocked state from saved preferences and file order. It then sorts the
 * list and stores each challenge's neighbours' background colors on it. RetrieveChallenges later
 * overlays unlock and completion state from a remote response. RefreshHeights scales start and end
 * points by a skin multiplier.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System;
using SimpleJSON;
using System.Collections.Specialized;

public class ChallengeManager : MonoBehaviour
{
	// Static Variables
	private static ChallengeManager instance;

	// Private Variables
	private bool m_bRetrieveCalled = false;
	private bool m_bInitialized = false;

	// Collections
	private OrderedDictionary m_arrChallenges;

    public static ChallengeManager GetInstance()
    {
        return instance;
    }

    private void Awake()
    {
        if(instance != null)
        {
            // Destroys only this duplicate component, not its GameObject, leaving the first
            // instance as the singleton.
            DestroyImmediate(this);
            return;
        }
        
        instance = this;
        DontDestroyOnLoad(this);

		m_arrChallenges = new OrderedDictionary();
        // Parsing happens inside Awake, so GetChallenges is filled as soon as this returns.
        ParseXml(Resources.Load<TextAsset>("challenges").text);
    }

    private void ParseXml(string text)
    {
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, external DTDs and entities referenced by the XML are not fetched.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(text);
        List<Challenge> unsortedChallenges = new List<Challenge>();

        bool unlockNext = false;

	    // Reads the children of the document's first node as challenge entries, skipping comments.
	    foreach (XmlNode childNode in xmlDoc.ChildNodes[0].ChildNodes)
	    {
		    if (childNode.NodeType == XmlNodeType.Comment)
		    {
			    continue;
		    }
			
		    Challenge challenge = new Challenge();
		    // Used when an entry has no texture element.
		    string texture = "default";

		    foreach(XmlNode challengeChild in childNode.ChildNodes)
		    {
			    if (challengeChild.Name == "title")
			    {
				    challenge.Title = challengeChild.InnerText;
			    }

			    if (challengeChild.Name == "description")
			    {
				    challenge.Description = challengeChild.InnerText;
			    }

			    if (challengeChild.Name == "popup")
			    {
				    challenge.Popup = challengeChild.InnerText;
			    }

			    if (challengeChild.Name == "texture")
			    {
				    texture = challengeChild.InnerText;
			    }

			    if (challengeChild.Name == "difficulty")
			    {
				    // int.Parse throws on non-numeric text, which aborts the whole parse and
				    // leaves the dictionary partly filled.
				    challenge.Difficulty = int.Parse(challengeChild.InnerText);
			    }

			    if (challengeChild.Name == "reward")
			    {
				    challenge.Reward = int.Parse(challengeChild.InnerText);
			    }

			    if (challengeChild.Name == "start")
			    {
				    challenge.StartingPoint = int.Parse(challengeChild.InnerText);
			    }

			    if (challengeChild.Name == "end")
			    {
				    challenge.EndPoint = int.Parse(challengeChild.InnerText);
			    }

			    if (challengeChild.Name == "file")
			    {
				    challenge.File = challengeChild.InnerText;
			    }

			    if (challengeChild.Name == "background_color")
			    {
				    challenge.BackgroundColor = int.Parse(challengeChild.InnerText);
			    }

			    if (challengeChild.Name == "default_color")
			    {
				    challenge.DefaultColor = int.Parse(challengeChild.InnerText);
			    }
				
			    if (challengeChild.Name == "price")
			    {
				    challenge.Price = int.Parse(challengeChild.InnerText);
			    }
				
			    if (challengeChild.Name == "id")
			    {
				    challenge.Id = challengeChild.InnerText;
			    }
				
			    if (challengeChild.Name == "index")
			    {
				    challenge.Index = int.Parse(challengeChild.InnerText);
			    }
		    }

		    string completed = PlayerPrefs.GetString("CH_" + challenge.Id, "NONE");

		    // Saved state lives under "CH_" plus the Id; the challenge with Index 0 always counts
		    // as completed.
		    challenge.Completed = completed == "COMPLETED" || challenge.Index == 0;
		    // Integer division, so any remainder of the reward is dropped.
		    challenge.CompletedReward = challenge.Reward / ConstantManager.CHALLENGE_COMPLETED_DIVIDER;

		    // Unlocks follow file order, not sorted order: if A is completed and B and C are not,
		    // A and B are unlocked and C stays locked.
		    challenge.Unlocked = unlockNext || challenge.Completed;
		    unlockNext = challenge.Completed;

		    challenge.Image = (Texture2D)Resources.Load("challenges/" + texture, typeof(Texture2D));

		    unsortedChallenges.Add(challenge);
	    }

	    unsortedChallenges.Sort(delegate(Challenge a, Challenge b) 
	    { 
		    // Ordering comes from Challenge's own > and < operators.
		    return a > b ? 1 : a < b ? -1 : 0;
	    });

	    foreach(Challenge challenge in unsortedChallenges)
	    {
		    if(challenge != null)
		    {
				// OrderedDictionary.Add throws on a duplicate Id, so Ids must be unique in the
				// XML.
				m_arrChallenges.Add(challenge.Id, challenge);
			}
	    }
        
        for(int i = 0; i < m_arrChallenges.Count; i ++)
        {
            // The first and last entries get 0 for their missing neighbour; with colors 3, 5, 7,
            // the middle one gets PrevColor 3 and NextColor 7.
            int nextColor = i == m_arrChallenges.Count - 1 ? 0 : (m_arrChallenges[i + 1] as Challenge).BackgroundColor;
            int prevColor = i == 0 ? 0 : (m_arrChallenges[i - 1] as Challenge).BackgroundColor;
            
            (m_arrChallenges[i] as Challenge).NextColor = nextColor;
            (m_arrChallenges[i] as Challenge).PrevColor = prevColor;
        }
    }

	public void Update()
	{
	}

	public bool IsInitialized()
	{
		return m_bInitialized;
	}

	public OrderedDictionary GetChallenges()
	{
		return m_arrChallenges;
	}

	public void RetrieveChallenges(Util.GenericCallback callback)
	{
		string url = "https://game.example/config/dodger/facebook/getchallenges.php?fbid=" + FB.UserId;

		// The caller's callback is handed to ConnectionManager along with
		// RetrieveChallengesCallback.
		ConnectionManager.GetInstance().GetFile(url, RetrieveChallengesCallback, callback);
	}

	private void RetrieveChallengesCallback(WWW webRequest, Util.GenericCallback callback)
	{
		var jsonNode = JSON.Parse(webRequest.text);

		// Ids not in the local list are ignored; each matched challenge is unlocked, and its
		// Completed flag is replaced, so a 0 here clears a locally completed state.
		foreach(JSONNode node in jsonNode.AsArray)
		{
			string challengeId = node["challengeid"].Value;

			if(m_arrChallenges.Contains(challengeId))
			{
				Challenge challenge = m_arrChallenges[challengeId] as Challenge;

				if(challenge != null)
				{
					challenge.Unlocked = true;
					challenge.Completed = node["completed"].AsInt == 1;
				}
			}
		}

		if(callback != null)
		{
			callback();
		}
	}
	
    public void RefreshHeights()
    {
        // Multiplies the current values, so each call compounds: two calls with 1.5 give 2.25
        // times the original, truncated to int each time.
        if(SkinManager.HasVar("HEIGHT_MULTIPLIER"))
        {
            float heightMult = float.Parse(SkinManager.GetVar("HEIGHT_MULTIPLIER"));
            
            foreach(Challenge challenge in m_arrChallenges.Values)
            {
                challenge.StartingPoint = (int)(challenge.StartingPoint * heightMult);
                challenge.EndPoint = (int)(challenge.EndPoint * heightMult);
            }
        }
    }
}
