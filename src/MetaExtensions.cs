/*
 * Declares shared enums for dialog results, purchase channels, coin sizes, ad placement,
 * challenges and leaderboard scopes, together with the manager message interface and the event
 * delegates.
 */
#region

using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using MetaManager;

#endregion

public enum IOSDialogResult
{
   YES = 0,
   NO = 1,
   RATED = 2,
   REMIND = 3,
   DECLINED = 4
}

public enum PurchaseType
{
   FACEBOOK_CONNECT = 0,
   FACEBOOK_INVITE = 1,
   IAP_PURCHASE = 2,
   VIDEO_ADCOLONY = 3,
   COIN_PURCHASE = 4,
   ENDLESS = 5,
   IAP_9APP = 6
}

public interface ISingletonManager
{
   void OnReceive(ManagerMessage message);
}

/// <summary>
/// EndGameScreen asks for the Small coin texture.
/// </summary>
public enum CoinSize
{
   Small = 0,
   Medium,
   Large
}

// IAds
public enum iAdGravity
{
   TOP = 0,
   BOTTOM
}

public enum ChallengeType
{
   ReachScore = 0,
   ReachScoreInTime,
   None,
}

public enum GCCollectionType
{
   FRIENDS = 0,
   GLOBAL
}

public enum GCBoardTimeSpan
{
   TODAY = 0,
   WEEK,
   ALL_TIME
}

// Custom types
public delegate void DataEventHandlerFunction(CEvent e);

public delegate void EventHandlerFunction();
