/*
 * Keeps one persistent achievement tracker for the game. On start, if a connection exists, it
 * downloads a texture zip and then the achievement list, builds AchievementData entries, and
 * merges in completion flags and target counters stored in PlayerPrefs under "AC_" keys. Gameplay
 * calls Track to update a named counter, and any uncompleted achievement on that target whose
 * Value is reached is triggered: the reward is paid, a popup is shown, progress is saved and
 * reported to the social platform. Triggers that arrive while a popup is showing are queued and
 * replayed from Update.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class AchievementManager : MonoBehaviour
{

	/*+++++++++++++++++STATIC++++++++++++++++++*/
	private static AchievementManager instance;

	/*+++++++++++++++++MEMBERS++++++++++++++++*/
	private bool m_bSuspendAchievements = false;
	/// <summary>
	/// Set only after the achievement list has been parsed. The social-platform callback merges
	/// server state only once this is true.
	/// </summary>
	private bool m_bLoaded = false;
	/// <summary>
	/// True from the start of a download until SyncAchievements finishes or the request returns
	/// null. AchievementScreenCallback checks it so it does not start a second download.
	/// </summary>
	private bool m_bLoadingInProgress = false;

	/// <summary>
	/// Target for the parameterless Track. A second DelayedTrack within 5 seconds overwrites it, so
	/// both pending invokes track the later target.
	/// </summary>
	private string m_strDelayedTarget;

	/// <summary>
	/// Current counter per target name, shared by every achievement with that target. It is seeded
	/// from PlayerPrefs, updated by Track and written back by SaveAchievements.
	/// </summary>
	private Dictionary<string, int> m_arrTargets;
	/// <summary>
	/// Keyed by file name including ".png", because entries are looked up by their image name plus
	/// ".png".
	/// </summary>
	private Dictionary<string, Texture2D> m_arrStoredTextures;

	/// <summary>
	/// Holds the last platform result only until SyncServerAchievements consumes it and sets it to
	/// null.
	/// </summary>
	private UnityEngine.SocialPlatforms.IAchievement[] m_arrServerAchievements;
	/// <summary>
	/// Achievements that reached their value while a popup was showing. Update replays them one per
	/// frame, newest first.
	/// </summary>
	private List<AchievementData> m_arrQueuedAchievements;
	private List<AchievementData> m_arrAchievements;
	
	/*++++++++++++++++UNITY+++++++++++++++++*/
	/// <summary>
	/// Returns the active instance.
	/// </summary>
	public static AchievementManager GetInstance(){
		return instance;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		//There can be only... 1
		if (instance != null){
			// Destroys only this component, and the return skips initialisation so the existing
			// instance keeps its state.
			Object.DestroyImmediate(this);
			return;
		}
		
		//Set the instance here
		instance = this;

		//Make sure this object is made a root gameObject
		DontDestroyOnLoad(this);

		//Initiate private members
		m_arrTargets = new Dictionary<string, int>();
		m_arrStoredTextures = new Dictionary<string, Texture2D>();
		m_arrAchievements = new List<AchievementData>();
		m_arrQueuedAchievements = new List<AchievementData>();

		// The texture zip must finish before the list is requested, so that sprites can be matched
		// while parsing. Without a connection, AchievementScreenCallback can start the load later.
		if (ConnectionManager.HasConnection()){
			m_bLoadingInProgress = true;
			ConnectionManager.GetInstance().GetTexturesFromZip("https://config.example/config/dodger/achievements/achievements.zip", m_arrStoredTextures, delegate {
				ConnectionManager.GetInstance().GetFile("https://config.example/config/dodger/getachievements.php", RequestAchievementsCallback, null);
			});
		}
		
	}

	/// <summary>
	/// Handles the achievement definitions returned by the server.
	/// </summary>
	/// <param name='webRequest'>
	/// The finished request.
	/// </param>
	/// <param name='callback'>
	/// Called once the achievements have been synced.
	/// </param>
	private void RequestAchievementsCallback(WWW webRequest, Util.GenericCallback callback) {
		// A null request ends loading without setting m_bLoaded, so a later
		// AchievementScreenCallback retries the download.
		if (webRequest == null) {
			m_bLoadingInProgress = false;
			return;
		}
		
		string strResult = webRequest.text;
		JSONNode arrJson = JSON.Parse(strResult);
		
		//Fetch achievements from the returned list
		foreach (JSONNode item in arrJson.AsArray) {
			string strTarget = item["target"].Value;
			int iValue = item["value"].AsInt;
			string strSku = item["sku"].Value;
			string strName = item["name"].Value;
			string strDescription = item["description"].Value;
            string strGooglePlayId = item["googlePlayId"].Value;
			string strImage = item["image"].Value;
			
			int iReward = item["reward"].AsInt;
			
			// Entries start uncompleted, and SyncAchievements restores their saved state. For
			// example, image "star" uses texture "star.png", cut as a full-size sprite with a
			// centred pivot.
			AchievementData achievement = new AchievementData(strSku, strName, strDescription, strTarget, iValue);
			achievement.Completed = false;
			achievement.Reward = iReward;
			achievement.GooglePlayId = strGooglePlayId;
			
			if (strImage != "" && m_arrStoredTextures.ContainsKey(strImage+".png")) {
				Texture2D texture = m_arrStoredTextures[strImage+".png"];
				achievement.Sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one*0.5f);
			}

			m_arrAchievements.Add(achievement);
			
		}

		m_bLoaded = true;
		SyncAchievements(callback);
	}

	/// <summary>
	/// Polls once per frame until the loading flag clears, then opens the carousel screen.
	/// </summary>
	System.Collections.IEnumerator LaunchAfterLoad() {
		while(m_bLoadingInProgress) {
			yield return null;
		}

		ScreenManager.GetInstance().Go("AchievementCarousel");
	}

	public bool IsLoaded() {
		return m_bLoaded;
	}

	/// <summary>
	/// A nonzero "AC_"+sku marks an achievement completed, and "AC_"+target gives the counter.
	/// Counters already in m_arrTargets are kept, so a value tracked before loading wins over the
	/// saved one.
	/// </summary>
	public void SyncAchievements(Util.GenericCallback callback) {
		//Fetch all achievements and check them against local data
		foreach(AchievementData achievement in m_arrAchievements) {
			//Get whether this achievement has been completed
			int iCompleted = PlayerPrefs.GetInt("AC_" + achievement.Sku, 0);
			achievement.Completed = iCompleted > 0;
			//Set the values of targets
			int iTargetValue = PlayerPrefs.GetInt("AC_" + achievement.Target, 0);
			if (!m_arrTargets.ContainsKey(achievement.Target)) {
				m_arrTargets.Add(achievement.Target, iTargetValue);
			}
		}
		
		//Sync the achievements if logged in
		if (Social.localUser.authenticated) {
			// LoadAchievements is asynchronous, so its callback may run after the callback and
			// flag reset below have already happened.
			Social.LoadAchievements(
				delegate(UnityEngine.SocialPlatforms.IAchievement[] achievements) {
					m_arrServerAchievements = achievements;
					if (m_bLoaded) {
						SyncServerAchievements();
					}
				}
			);
		}

		if (callback != null) {
			callback();
		}
		
		m_bLoadingInProgress = false;
	}
	
	/// <summary>
	/// Completion is only promoted, never cleared. A server-completed achievement with a matching
	/// GooglePlayId becomes completed locally, and a local-only completion is reported to the
	/// server at 100.
	/// </summary>
	private void SyncServerAchievements() {
		//Compare the different achievements and update the current status based on the server
		foreach(AchievementData achievement in m_arrAchievements) {
			bool bServerComplete = false;
			foreach(UnityEngine.SocialPlatforms.IAchievement achServer in m_arrServerAchievements) {
				if (achServer.completed && achievement.GooglePlayId == achServer.id) {
					achievement.Completed = true;
					bServerComplete = true;
				}
			}
			
			//If serverside completion doesnt exist, and locally it is complete, register the unlocked stage
			if (achievement.Completed && !bServerComplete) {
				Social.ReportProgress(achievement.GooglePlayId, 100, null);
			}
		}

		m_arrServerAchievements = null;
	}

	/// <summary>
	/// Completion is only ever written as 1. Any achievement with progress or completion is also
	/// published again on each save.
	/// </summary>
	public void SaveAchievements() {
		foreach (AchievementData achievement in m_arrAchievements) {
			if (achievement.Completed) {
				PlayerPrefs.SetInt("AC_" + achievement.Sku, 1);
			}

			PlayerPrefs.SetInt("AC_" + achievement.Target, m_arrTargets[achievement.Target]);

			if (achievement.Progress != 0 || achievement.Completed) {
				FacebookManager.GetInstance().PublishAchievement(achievement);
			}
		}

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Skips saving on a duplicate instance, whose Start returned before the lists were created.
	/// </summary>
	public void OnDestroy() {
		if (m_arrAchievements != null) {
			SaveAchievements();
		}
	}

	public void NewGame() {
	}

	/// <summary>
	/// Progress is refreshed from the current counters on each call, and a target with no counter
	/// gives 0. The array is new but holds the same AchievementData objects.
	/// </summary>
	public AchievementData[] GetAchievements() {
		foreach(AchievementData achievement in m_arrAchievements) {
			achievement.Progress = 0;
			if (m_arrTargets.ContainsKey(achievement.Target)) {
				achievement.Progress = m_arrTargets[achievement.Target];
			}
		}
		return m_arrAchievements.ToArray();
	}

	/// <summary>
	/// Returns -1 for an unknown target, distinct from a counter of 0.
	/// </summary>
	public int Get(string target) {
		if (m_arrTargets.ContainsKey(target)) {
			return m_arrTargets[target];
		}
		return -1;
	}

	/// <summary>
	/// After 5 seconds, Invoke calls the parameterless Track by name, which overwrites the target's
	/// counter with 1.
	/// </summary>
	public void DelayedTrack(string target) {
		m_strDelayedTarget = target;
		Invoke("Track", 5f);
	}

	private void Track() {
		Track(m_strDelayedTarget, 1, TargetType.Overwrite);
	}
	
	/// <summary>
	/// Track the specified target, setting value to the specified amount, depending on the target type
	/// </summary>
	/// <param name='target'>
	/// Target.
	/// </param>
	/// <param name='value'>
	/// Value.
	/// </param>
	/// <param name='targetType'>
	/// How the value is applied to the target.
	/// </param>
	public void Track(string target, int value, TargetType targetType) {
		// While suspended, calls are dropped rather than deferred.
		if (m_bSuspendAchievements) {
			return;
		}
		
		// With a counter of 3 and value 2: Increment gives 5, IfLarger keeps 3, IfSmaller gives 2,
		// Overwrite gives 2. The first call for an unknown target stores the value whatever the
		// type.
		if (m_arrTargets.ContainsKey(target)) {
			switch(targetType) {
				case TargetType.Increment:
					m_arrTargets[target] += value;
					break;
				case TargetType.IfLarger:
					if (value >= m_arrTargets[target]) {
						m_arrTargets[target] = value;
					}
					break;
				case TargetType.IfSmaller:
					if (value <= m_arrTargets[target]) {
						m_arrTargets[target] = value;
					}
					break;
				case TargetType.Overwrite:
					m_arrTargets[target] = value;
					break;
			}
		}else {
			//Add the first entry
			m_arrTargets.Add(target, value);
		}
		
		
		//Parse whether this value has triggered any requirements
		foreach(AchievementData achievement in m_arrAchievements) {
			// Every uncompleted threshold at or below the counter fires in the same call. For
			// example, thresholds 5 and 10 both fire when the counter jumps to 12.
			if(achievement.Target == target && achievement.Value <= m_arrTargets[target] && !achievement.Completed) {
				TriggerAchievement(achievement);
			}
		}
	}

	void Update() {
		// Skips already-completed entries, so duplicates queued before a trigger do not fire
		// twice.
		if (m_arrQueuedAchievements.Count > 0 && !PopupManager.IsShowing()) {
			AchievementData achievement = m_arrQueuedAchievements[m_arrQueuedAchievements.Count-1];
			m_arrQueuedAchievements.Remove(achievement);

			if (!achievement.Completed) {
				TriggerAchievement(achievement);
			}
		}
	}

	public void SuspendAchievements(bool suspend) {
		m_bSuspendAchievements = suspend;
	}
	
	private void TriggerAchievement(AchievementData a) {
		if (!PopupManager.IsShowing()) {
			FacebookManager.GetInstance().PublishAchievement(a);
			
			// Suspending around AddCoins drops any Track calls made while the reward is paid, then
			// resets the flag to false.
			m_bSuspendAchievements = true;
			UserManager.AddCoins(a.Reward);
			m_bSuspendAchievements = false;

			PopupManager.Show(
				"TXT_TITLE_POPUP_ACHIEVEMENT", 
				new object[] {
					a.Sprite != null ? (object)a.Sprite.texture : PopupManager.IconType.AchievementIcon, 
					("c|" + a.Reward).NL(), 
					a.Description.NL() 
				}, 
				UserManager.NewGame ? new string[] {
						"OK"
				} : new string[] {
						"OK"
				},
				UserManager.NewGame ? new PopupManager.PopupCallback[1] {
					delegate {
					}
				} : new PopupManager.PopupCallback[1] {
					delegate { 
					}
				},
				1,
				PopupManager.PopupType.ACHIEVEMENT
			);
			
			// Marked and saved after the popup, so later Track calls skip this achievement.
			a.Completed = true;
			SaveAchievements();
			
			TrackingManager.GetInstance().Track(TrackingManager.TrackingType.Achievement, new string[]{"Completed", a.Sku});
			
			if (Social.localUser.authenticated) {
				// Reports 0 for the first uncompleted achievement sharing the target, in list
				// order.
				foreach(AchievementData achievement in m_arrAchievements) {
					if (!achievement.Completed && achievement.Target == a.Target) {
						Social.ReportProgress(achievement.GooglePlayId, 0, null);
						break;
					}
				}
			}
			
			if (Social.localUser.authenticated) {
				Social.ReportProgress(a.GooglePlayId, 100, null);
			}

		}else{
			m_arrQueuedAchievements.Add(a);
		}
		
		
	}


	/// <summary>
	/// The checks run in order: platform UI if authenticated, then Google login if in-house
	/// achievements are disabled by the skin, then the carousel if the list is loaded or loading.
	/// Otherwise it restarts the download with cleared textures and opens the carousel once the zip
	/// arrives, before the list is parsed.
	/// </summary>
	public static void AchievementScreenCallback() {
		if (!ConnectionManager.CheckConnectionWithPopup()) {
			return;
		}

		if (Social.localUser.authenticated) {
			Social.ShowAchievementsUI();
		}else if(SkinManager.HasVar("InhouseAchievements") && SkinManager.GetVar("InhouseAchievements") == "disabled") {
			GoogleManager.GetInstance().Login();
		}else if (instance.IsLoaded()) {
				ScreenManager.GetInstance().Go("AchievementCarousel");
		} else if (instance.m_bLoadingInProgress) {
			ScreenManager.GetInstance().Go("AchievementCarousel");
		}else{
			//Attempt to load the achievements
			instance.m_bLoadingInProgress = true;
			instance.m_arrStoredTextures.Clear();
			ConnectionManager.GetInstance().GetTexturesFromZip("https://config.example/config/dodger/achievements/achievements.zip", instance.m_arrStoredTextures, delegate {
				ConnectionManager.GetInstance().GetFile("https://config.example/config/dodger/getachievements.php", instance.RequestAchievementsCallback, null);
				ScreenManager.GetInstance().Go("AchievementCarousel");
			});

		}
	}
	
	
	public enum TargetType {
		IfLarger,
		IfSmaller,
		Overwrite,
		Increment
	}
	
}
