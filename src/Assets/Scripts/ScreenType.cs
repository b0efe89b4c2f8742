using UnityEngine;

// The device's natural orientation, as GameControl.Start asks it: 1 portrait, 2 landscape.
public class ScreenType
{
	public int GetDeviceDefaultOrientation()
	{
		if (Screen.width > Screen.height) return 2;
		return 1;
	}
}
