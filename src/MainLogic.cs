/*
 * Runs one game session. Each frame it adds height and distance from the scroll speed, checks
 * whether a challenge end point has been reached, schedules the marketing overlay, and turns taps
 * into lane changes that slide the player object toward the lane's x. Its static fields survive
 * scene reloads and are read and written by Poopy, LevelGenerator and the popup callbacks. Reset
 * decides whether height and level restart when the scene loads. Input is ignored while
 * BlockInputDuration counts down, which Poopy sets while dying. SaveScore records the results when
 * a run ends, called from WinGame or from Poopy.
 */
using UnityEngine;

public class MainLogic : BaseScreen {

    private const float WHEEL_MULT = 1.0f;
    private const float TOUCH_MULT = 0.02f;
    
    private const float TOUCH_EPS = 0.0001f;
    
    private const int STOP_DELAY = 5;
    
    private const float OVERLAY_DELAY = 2000f;

    /// <summary>
    /// Poopy's continue path clears this before reloading so height and level carry over. Start
    /// sets it back to true, so progress is kept for one load only.
    /// </summary>
    public static bool Reset = true;

	//Level
	public static bool TutorialMode = false;

    public static float CurrentHeight = 0;
    public static float MaxHeight = 0;
    public static float Score = 0;

    /// <summary>
    /// Number of frames for which Update skips input and movement. It counts down by one per frame.
    /// </summary>
    private static int BlockInputDuration = 0;

    public static bool WaitingForPayment = false;
    public static bool ShowSaveMe = false;

    public static bool TouchInProgress = false;

    public static bool IsFalling = false;

	public static Challenge ChallengeData = null;

    public static GameObject PoopyObject;

    /// <summary>
    /// Normalised frames until the first marketing overlay. Later intervals use OVERLAY_DELAY.
    /// </summary>
    float m_fOverlayCounter = 200f;
    
    int m_nTouchCounter = 0;

    bool m_bChallengeWon = false;
    
    float[] m_arrPreviousSwipes = new float[] { 0.1f, 0.2f };
    int m_nCurrentLane = 1;
    PurchaseOverlay m_purchaseOverlay;

    Vector3 m_vecTargetPosition;
    
    public void Start()
    {
        // The object is found by name and stored statically, because RotatingBackground sends it
        // Animate messages every frame.
        PoopyObject = GameObject.Find("Poopy");
        m_vecTargetPosition = PoopyObject.transform.position;
        IsFalling = false;

        GameObject goOverlay = OverlayManager.GetInstance().GetOverlay("PurchaseOverlay");
        m_purchaseOverlay = goOverlay.GetComponent<PurchaseOverlay>();

        OverlayManager.GetInstance().SetVisible(false, "ToolOverlay");

        Camera.main.backgroundColor= ConstantManager.BK_COLORS[0];
        
        UserManager.NewGame = true;
        UserManager.DistanceToAdd = true;
        WaitingForPayment = false;

        if (Reset)
        {
            CurrentHeight = 0;
        }
        // Makes the kept-progress state apply to a single scene load.
        Reset = true;

        m_purchaseOverlay.SetPauseButton(true);

		if (TutorialMode)
		{
			TutorialManager.GetInstance().StartTutorial();
		}
    }

    public void OnDestroy()
    {
        m_purchaseOverlay.SetPauseButton(false);
    }
    
    public void WinGame()
    {
        SoundManager.GetInstance().PlaySound("applause", false);

		string sTextsName = "AllTextsScreen";
        SaveScore();
        
		// Stays on AllTextsScreen when that is the current screen, and otherwise goes to
		// EndGameScreen.
		ScreenManager.GetInstance().Go(ScreenManager.GetInstance().GetScreenName() == sTextsName ? sTextsName : "EndGameScreen");
    }

    public void SaveScore()
    {
        UserManager.CoinsToAdd = true;
        UserManager.AddDistance(UserManager.LastDistance);
        UserManager.LastDistance = 0;
        // The local best score is overwritten only when this run beats it.
        int nStoredMSValue = PlayerPrefs.GetInt("MAX_SCORE", 0);
        if (nStoredMSValue < UserManager.LastScore)
        {
            PlayerPrefs.SetInt("MAX_SCORE", UserManager.LastScore);
        }
        AchievementManager.GetInstance().Track("GAMES_PLAYED", 1, AchievementManager.TargetType.Increment);
        
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(UserManager.LastScore, "YOUR_LEADERBOARD_ID", null);
        }

        // A zero-score run still counts as a game played and reports its score, but it skips the
        // score achievements and the multiplayer publish below.
        if (UserManager.LastScore == 0)
        {
            return;
        }

        AchievementManager.GetInstance().Track("SCORE_CURRENT", UserManager.LastScore, AchievementManager.TargetType.Overwrite);
        // This reads SCORE_HIGH before it is updated two lines down, so the consecutive counter
        // increments only when this run beats the previous best. Swapping the two calls would
        // break that.
        if (AchievementManager.GetInstance().Get("SCORE_HIGH") < UserManager.LastScore)
        {
            AchievementManager.GetInstance().Track("SCORE_CONSECUTIVE_HIGH", 1, AchievementManager.TargetType.Increment);
        }
        AchievementManager.GetInstance().Track("SCORE_HIGH", UserManager.LastScore, AchievementManager.TargetType.IfLarger);
        if (AchievementManager.GetInstance().Get("PW_BOUGHT_GAME") <= 0)
        {
            AchievementManager.GetInstance().Track("SCORE_HIGH_NOPOWERUPS", UserManager.LastScore, AchievementManager.TargetType.IfLarger);
        }
        
        MultiplayerManager.GetInstance().PublishScore();
    }
    
    public void Update()
    {
        if (PopupManager.IsShowing())
        {
            return;
        }
        if (!TutorialMode)
        {
            // Distance gains only whole units crossed. For example, a height change from 12.9 to
            // 13.4 adds 1, and from 13.4 to 13.9 adds 0.
            int nPreviousHeight = (int) CurrentHeight;
            CurrentHeight += Mathf.Clamp01(Time.smoothDeltaTime * 60) * Mathf.Abs(RotatingBackground.Speed.y);
            UserManager.LastDistance += (int) CurrentHeight - nPreviousHeight;
        }
        // m_bChallengeWon makes the reward pay out once. The reward is read before Complete runs
        // so it reflects the state before this completion.
        if (ChallengeData != null && !m_bChallengeWon && CurrentHeight >= ChallengeData.EndPoint)
        {
            m_bChallengeWon = true;
            int nReward = ChallengeData.Completed ? ChallengeData.CompletedReward : ChallengeData.Reward;
            ChallengeData.Complete(this);
            UserManager.AddCoins(nReward);
            UserManager.LastScore = (int) CurrentHeight;
            WinGame();
            return;
        }
        // The overlay countdown pauses while an overlay is already showing.
        if (!MarketingManager.GetInstance().IsOverlayShowing())
        {
            m_fOverlayCounter -= Mathf.Clamp01(Time.smoothDeltaTime * 60);
            
            if (m_fOverlayCounter < 0)
            {
                MarketingManager.GetInstance().ShowOverlay();
                m_fOverlayCounter = OVERLAY_DELAY;
            }
        }

        if (BlockInputDuration > 0)
        {
            BlockInputDuration--;
            return;
        }

        int nDestLane = m_nCurrentLane;
        if (Input.GetMouseButtonDown (0)) 
		{
            Vector2 vPosition = Input.mousePosition;
            // The screen is split into thirds: a tap in the left third picks lane 0, the middle
            // third lane 1 and the right third lane 2.
            float fBlockSize = Screen.width / 3;
            if (vPosition.x > fBlockSize && vPosition.x < fBlockSize * 2) 
			{
                nDestLane = 1;
            } 
			else if (vPosition.x > fBlockSize * 2) 
			{
                nDestLane = 2;
            } 
			else 
			{
                nDestLane = 0;
            }
        } 

        // TutorialManager can veto a change. Only the target position is set here, and the slide
        // happens below each frame.
        if (nDestLane != m_nCurrentLane && TutorialManager.GetInstance().CanChange(nDestLane))
        {
			TutorialManager.GetInstance().LaneChange(nDestLane);

            m_nCurrentLane = nDestLane;
			m_vecTargetPosition = new Vector3(LevelGenerator.Lanes[nDestLane], PoopyObject.transform.position.y, PoopyObject.transform.position.z);
        }

        // Moves at most 0.1 * (1 + level) units per frame. At level 3 that is 0.4, so lane
        // switches get quicker as the level rises.
        PoopyObject.transform.position = Vector3.MoveTowards(PoopyObject.transform.position, m_vecTargetPosition, 0.1f * (1 + (LevelGenerator.Score)));
    }

    public static void BlockInput(int duration)
    {
        BlockInputDuration = duration;
    }
}
