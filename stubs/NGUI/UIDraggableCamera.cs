// Stand-in for NGUI's drag helpers, viewport and spring (library not available here): dragging an item moves the list camera.
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
	public enum DragEffect { Momentum = 1, MomentumAndSpring }
}

// On a list item: forwards its press and drag to the list's camera.
public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;

	public void OnPress(bool pressed) { if (enabled && draggableCamera != null) draggableCamera.Press(pressed); }
	public void OnDrag(Vector2 delta) { if (enabled && draggableCamera != null) draggableCamera.Drag(delta); }
}

// Moves its camera against the drag, scaled per axis (a zero axis does not scroll).
public class UIDraggableCamera : MonoBehaviour
{
	public Transform rootForBounds;
	public Vector2 scale = Vector2.one;
	public UIDragObject.DragEffect dragEffect = UIDragObject.DragEffect.MomentumAndSpring;
	public bool smoothDragStart = true;
	public float momentumAmount = 35f;
	public Vector2 currentMomentum = Vector2.zero;

	public void Press(bool pressed)
	{
		if (!enabled) return;
		if (pressed) currentMomentum = Vector2.zero;
		SpringPosition sp = GetComponent<SpringPosition>();
		if (sp != null) sp.enabled = false;
	}

	public void Drag(Vector2 delta)
	{
		if (!enabled) return;
		Vector2 offset = new Vector2(-delta.x * scale.x, -delta.y * scale.y);
		transform.localPosition += new Vector3(offset.x, offset.y, 0f);
		currentMomentum = offset;
	}
}

// Fits its camera to the screen rectangle between two markers seen by the source camera.
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	public void LateUpdate()
	{
		Camera cam = GetComponent<Camera>();
		if (cam == null || sourceCamera == null || topLeft == null || bottomRight == null || Screen.width <= 0 || Screen.height <= 0) return;
		Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
		Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
		Rect r = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
		if (cam.rect != r) cam.rect = r;
		float size = fullSize * r.height;
		if (cam.orthographicSize != size) cam.orthographicSize = size;
	}
}

// Eases its object's local position to a target, then switches itself off.
public class SpringPosition : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	public void Update()
	{
		Vector3 pos = transform.localPosition;
		float t = Mathf.Clamp01(strength * Time.deltaTime);
		pos += (target - pos) * t;
		if ((target - pos).magnitude < 0.01f) { pos = target; enabled = false; }
		transform.localPosition = pos;
	}
}
