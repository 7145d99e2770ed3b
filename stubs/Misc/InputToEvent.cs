// Stand-in for the Photon demos' InputToEvent (not available here): what the last tap pointed at; nothing taps the 3D scene here, so it stays empty.
using UnityEngine;

public class InputToEvent : MonoBehaviour
{
	public static GameObject goPointedAt;
	public static Vector3 inputHitPos;
}
