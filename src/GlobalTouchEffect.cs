/*
 * Persistent singleton on a camera. It moves a tap and a drag particle system to the first touch
 * point, starts their emission when a touch begins, and stops it once no touch or left mouse
 * button is held.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class GlobalTouchEffect : SingletonMonoBehaviour<GlobalTouchEffect>
{
    [SerializeField]
    private Transform root;
    [SerializeField]
    private ParticleSystem particleTap;
    [SerializeField]
    private ParticleSystem particleDrag;

    protected override void Awake() {
        if (CheckInstance()) {
            // 消えないように
            DontDestroyOnLoad(gameObject);
        }
	}

    void OnDestroy() {
        Destroy(this.gameObject);
    }

	void Start() {}

	void Update() {

		// Stops emission when nothing is pressed; holding only the mouse button keeps emission
		// running but does not move the effect.
		if (Input.touchCount == 0 && !Input.GetMouseButton(0)) {
            StopEmission();
			return;
		}
		
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
            SetPosition(touch.position);
			if (touch.phase == TouchPhase.Began) {
                StartEmission();
			}
		}

    }

    void StartEmission() {
        particleTap.Play();
        particleTap.enableEmission = true;
        particleDrag.Play();
        particleDrag.enableEmission = true;
    }

    /// <summary>
    /// Acts only while drag emission is on. It replays the tap burst and turns off drag emission.
    /// </summary>
    void StopEmission() {
        if (particleDrag.enableEmission) {
            particleTap.Play();
            particleDrag.enableEmission = false;
        }
    }

    void SetPosition(Vector2 screenPos) {
        // Converts the screen point with this object's camera.
        root.position = camera.ScreenToWorldPoint(screenPos);
    }
}
