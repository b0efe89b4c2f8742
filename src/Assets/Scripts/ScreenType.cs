using UnityEngine;

// The device's natural orientation, as GameControl.Start asks it: 1 portrait, 2 landscape.
// Only the device's display rotation tells it; with no device here, the screen's shape stands in.
public class ScreenType
{
	public int GetDeviceDefaultOrientation()
	{
		// Equal sides count as portrait, so a square screen gives 1.
		if (Screen.width > Screen.height) return 2;
		return 1;
	}
}
