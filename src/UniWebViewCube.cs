/*
 * When this object collides with an object named "Target", it reports the seconds since Start to
 * the demo. Only the first such hit is flagged as first.
 */
using UnityEngine;

public class UniWebViewCube : MonoBehaviour {
	public UniWebDemo webViewDemo;

	private float startTime;
	private bool firstHit = true;

	void Start() {
		startTime = Time.time;
	}

	void OnCollisionEnter(Collision col) {
		if (col.gameObject.name == "Target") {
			webViewDemo.ShowAlertInWebview((Time.time - startTime), firstHit);
			firstHit = false;
		}
	}
}
