// Stands in for the Facebook SDK for Unity (pre-7.x static FB class): a local sign-in and printed app requests.
using System;
using StandIn;

public static class FB
{
	static int logins;

	static FB() { Engine.Resetting += () => { IsLoggedIn = false; UserId = null; logins = 0; }; }

	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; }

	public static void Login(string scope, Action<bool> callback)
	{
		if (!IsLoggedIn)
		{
			IsLoggedIn = true;
			UserId = "fb-local-" + (++logins);
		}
		Engine.Output("FB: logged in as " + UserId);
		if (callback != null) callback(true);
	}

	public static void AppRequest(string message, string title, Action<bool> callback)
	{
		Engine.Output("FB: app request \"" + title + "\": " + message);
		if (callback != null) callback(true);
	}
}
