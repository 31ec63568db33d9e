/*
 * Hit-tests a world-space point against this object's CircleCollider2D, returning false if Start
 * found no collider; type and animStateName are public inspector settings.
 */
using UnityEngine;

public class HomeTouchCircleObj : MonoBehaviour {

	public enum eType {
		Normal,
		Happy,
		Bad,
		Critical,
		Angry,
	}
	public eType type;

	public string animStateName;
	
	CircleCollider2D circleCollider;

	void Start () {
		circleCollider = GetComponent<CircleCollider2D>();
	}

	public bool IsHit(Vector2 touchPos) {
		bool isHit = false;
		if (circleCollider) {
			if (circleCollider.OverlapPoint(touchPos)) {
				isHit = true;
				OnClick();
			}
		}
		return isHit;
	}

	void OnClick() {
	}
}
