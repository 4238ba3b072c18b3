// Stands in for the Vungle video ad plugin: every ad is shown and prints a line.
using StandIn;

public static class Vungle
{
	public static bool PlayAd()
	{
		Engine.Output("Vungle: video ad shown");
		return true;
	}
}
