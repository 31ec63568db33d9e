using UnityEngine;

public class SpriteBillboard : MonoBehaviour {
	public Camera targetCamera;

	// Use this for initialization
	void Start () {
		if (!targetCamera) {
			targetCamera = Camera.main;
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (targetCamera) {
			// Orthographic views have no eye point, so the sprite faces world +Z instead of the
			// camera position.
			if (targetCamera.orthographic) {
				transform.LookAt (new Vector3(transform.position.x, transform.position.y, transform.position.z+1));
			} else {
				transform.LookAt (targetCamera.transform);
			}
		}
	}
}
