/*
 * Keeps one persistent instance that sends the player's score to a web endpoint and fetches
 * leaderboard rows from it. TriggerGetScore clears the ready flag and requests rows.
 * ConnectionManager later hands the response to GetScoreCallback, which rebuilds the shared list
 * and sets the flag that IsDataReady reports. Callers poll IsDataReady after triggering, then read
 * GetScore.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiplayerManager : MonoBehaviour {
	public enum MultiplayerMode {
		QuickMatch,
		PlayFriend,
		PlayBot,
		None
	}
	
	private static MultiplayerManager instance;
	
	private bool m_bMultiplayer;
	private bool m_bRetrievalDone;
	private string m_strTime = string.Empty;
	
	public class LeaderboardData {
		public string Name;
		public int Index;
		public int Score;
		public bool OwnPlayer;
		
		public LeaderboardData(string name, int index, int score, int ownPlayer) {
			Name = name;
			Index = index;
			Score = score;
			OwnPlayer = (ownPlayer == 1);
		}
	}
	
	private List<LeaderboardData> m_arrLeaderboardData;
	
	public static MultiplayerManager GetInstance() {
		return instance;
	}
	
	/// <summary>
	/// Registration happens in Start, so GetInstance returns null until the first instance's Start
	/// has run. A later copy just returns and stays alive.
	/// </summary>
	private void Start() {
		if(instance == null) {
			instance = this;
		} else {
			return;
		}
		
		m_arrLeaderboardData = new List<LeaderboardData>();
		
		DontDestroyOnLoad(this);
	}
	
	public void PublishScore() {
		// Random.Range with ints excludes the upper bound, so the fallback name ends in 0 to 99. A
		// signed-in Play Games user's display name replaces it, and any exception there keeps the
		// stored name.
		string strName = PlayerPrefs.GetString("ONLINE_NAME", "Scroller" + Random.Range(0,100));
		
		try {
		if(Social.localUser.authenticated) {
			strName = GooglePlayGames.PlayGamesPlatform.Instance.RealTime.GetSelf().DisplayName;
		}
		} catch { }
		
		int nScore = UserManager.LastScore;
		
		int nWin = PlayerPrefs.GetInt("WINS");
		
		string strURL = "https://swipey.alneno.example/config/dodger/publishscore20.php?name=" + WWW.EscapeURL(strName)
			+ "&score=" + nScore + "&id="
			+ PlayerPrefs.GetString("UNIQUE_ID")
			+ "&mpScore=" + nWin;
		
		ConnectionManager.GetInstance().GetFile(strURL, null);
	}
	
	public List<LeaderboardData> GetScore() {
		return m_arrLeaderboardData;
	}
	
	public void TriggerGetScore(bool multiplayer, string time) {
		m_bMultiplayer = multiplayer;
		m_strTime = time;
		m_bRetrievalDone = false;
		
		string strUrl = "https://swipey.alneno.example/config/dodger/getscore20.php?" + "id="
			+ PlayerPrefs.GetString("UNIQUE_ID") + "&multiplayer=" + m_bMultiplayer
			+ "&time=" + m_strTime;
			
		ConnectionManager.GetInstance().GetFile(strUrl, GetScoreCallback);
	}
	
	private void GetScoreCallback(WWW webRequest) {
		m_bRetrievalDone = false;
		m_arrLeaderboardData.Clear();
		
		if(webRequest == null) {
			m_bRetrievalDone = true;
			return;
		}
		
		try {
			string[] arrLeaderboardInfo = webRequest.text.Split(new string[]{"</br>"}, System.StringSplitOptions.None);
			
			foreach(string strLeaderboardInfo in arrLeaderboardInfo) {
				string[] arrData = strLeaderboardInfo.Split('\t');
				
					if(arrData.Length != 4) continue;
				
				int index = 0;
				int score = 0;
				int own = 0;
				string name = string.Empty;
				
				// A bad number stops parsing at that field and leaves the rest at their defaults.
				// For the fields 1, x, Bob and 50 separated by tabs, this gives own 1, index 0, an
				// empty name and score 0, and the row is still added.
				try {
				own = int.Parse(arrData[0]);
				index = int.Parse(arrData[1]);
				name = arrData[2];
				score = int.Parse(arrData[3]);
				} catch { 
				}
				
				m_arrLeaderboardData.Add(new LeaderboardData(name, index, score, own));
			}
		} catch(UnityException) {
		}
		
		m_bRetrievalDone = true;
	}
	
	public bool IsDataReady() {
		return m_bRetrievalDone;
	}
}
