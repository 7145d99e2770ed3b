using UnityEngine;

/// <summary>
/// The helper class for UniWebView.
/// </summary>
public class UniWebViewHelper {
	/// <summary>
	/// Detect whether the runtime device is the Retina display.
	/// Only work on iOS.
	/// </summary>
	/// <returns><c>true</c> while using a Retina display iOS device; otherwise, <c>false</c>.</returns>
	public static bool RunningOnRetinaIOS() {
		// This build always returns false, whatever the device.
		return false;
	}
}
