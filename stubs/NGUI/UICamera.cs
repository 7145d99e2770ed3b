// Stand-in for NGUI's UICamera (library not available here): the touch being handled and the camera's touch settings; the host's commands drive it.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 totalDelta;
	}

	// Set while an event is being sent (null otherwise).
	public static MouseOrTouch currentTouch;

	public bool allowMultiTouch = true;
	public float touchClickThreshold = 40f;
	public float touchDragThreshold = 40f;
}
