// Stands in for the AdColony 2.x Unity plugin: configured zones always have a video, showing one prints a line.
using System.Collections.Generic;
using StandIn;

public class AdColony : UnityEngine.MonoBehaviour
{
	static readonly HashSet<string> zones = new HashSet<string>();

	static AdColony() { Engine.Resetting += () => zones.Clear(); }

	public static void Configure(string app_version, string app_id, params string[] zone_ids)
	{
		if (zone_ids != null) zones.UnionWith(zone_ids);
	}

	public static bool IsV4VCAvailable(string zone_id) => zone_id != null && zones.Contains(zone_id);

	public static bool ShowV4VC(bool popup_result, string zone_id)
	{
		if (!IsV4VCAvailable(zone_id))
		{
			Engine.Output("AdColony: no video ad for zone " + zone_id);
			return false;
		}
		Engine.Output("AdColony: video ad shown for zone " + zone_id);
		return true;
	}
}
