// Stands in for the Google Play Games plugin for Unity: the platform's real-time client answers the signed-in local player.
namespace GooglePlayGames
{
	using GooglePlayGames.BasicApi.Multiplayer;

	public class PlayGamesPlatform
	{
		static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

		public static PlayGamesPlatform Instance => instance;

		public IRealTimeMultiplayerClient RealTime { get; } = new LocalRealTimeClient();

		class LocalRealTimeClient : IRealTimeMultiplayerClient
		{
			public Participant GetSelf() => new Participant(UnityEngine.Social.localUser.userName);
		}
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public interface IRealTimeMultiplayerClient
	{
		Participant GetSelf();
	}

	public class Participant
	{
		internal Participant(string displayName) { DisplayName = displayName; }

		public string DisplayName { get; }
	}

	public class Invitation
	{
	}

	public class TurnBasedMatch
	{
	}
}
