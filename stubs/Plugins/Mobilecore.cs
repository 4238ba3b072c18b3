// Stands in for the Mobilecore interstitial ad plugin: showing one prints a line.
using StandIn;

public static class Mobilecore
{
	public static void ShowInterstitial() => Engine.Output("Mobilecore: interstitial shown");
}
