// Stand-in for NGUI's UIEventListener (library not available here): turns the OnClick/OnPress/OnDrag/OnSubmit messages into delegates.
using UnityEngine;

/// <summary>
/// Unlike NGUI's, this stub lacks the static Get and hover, select, scroll delegates.
/// </summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public VoidDelegate onSubmit;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;

	public void OnClick() { if (enabled && onClick != null) onClick(gameObject); }
	public void OnSubmit() { if (enabled && onSubmit != null) onSubmit(gameObject); }
	public void OnPress(bool pressed) { if (enabled && onPress != null) onPress(gameObject, pressed); }
	public void OnDrag(Vector2 delta) { if (enabled && onDrag != null) onDrag(gameObject, delta); }
}
