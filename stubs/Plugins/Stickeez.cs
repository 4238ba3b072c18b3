// Stands in for the Stickeez overlay ad network plugin: showing and hiding the overlay print a line.
using StandIn;

public static class Stickeez
{
	static Stickeez() { Engine.Resetting += () => IsShowing = false; }

	public static bool IsShowing { get; private set; }

	public static void ShowOverlay()
	{
		IsShowing = true;
		Engine.Output("Stickeez: overlay shown");
	}

	public static void HideOverlay()
	{
		IsShowing = false;
		Engine.Output("Stickeez: overlay hidden");
	}
}
