// Stands in for the push-notification service plugin: keeps the game's handler and delivers notifications to it.
using System.Collections.Generic;
using System.Text.Json;
using StandIn;

public static class PushService
{
	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

	static NotificationReceived handler;

	static PushService() { Engine.Resetting += () => handler = null; }

	public static void Init(string appKey, string senderId, NotificationReceived handler)
	{
		PushService.handler = handler;
		Engine.Output("push: registered " + appKey);
	}

	public static void Deliver(string json)
	{
		var data = new Dictionary<string, object>();
		string message = "";
		using (JsonDocument doc = JsonDocument.Parse(json))
		{
			foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				data[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
			if (data.TryGetValue("message", out object m)) message = (string)m;
		}
		Engine.Output("push: delivered");
		// The plug-in calls the game on Unity's loop, which logs what the handler throws.
		try { if (handler != null) handler(message, data, true); }
		catch (System.Exception e) { UnityEngine.Debug.LogException(e); }
	}
}
