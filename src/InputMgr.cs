/*
 * Narrows and restores the layers every UICamera in the scene sends events to, keeping each
 * camera's original mask so it can be put back. The cameras and their masks are captured again on
 * Start and after each level load.
 */
using UnityEngine;

public class InputMgr : SingletonMonoBehaviour<InputMgr>
{
	// UICameraを取得してレイヤーを変更する
	UICamera[] uiCameras;
	/// <summary>
	/// Stored in parallel with uiCameras, one mask per camera at the same index.
	/// </summary>
	LayerMask[] defaultLayerMask;

    // 入力が可能かどうか
    public bool isEnable { get; private set; }

    void Start() {
        Initialize();
    }

    void OnLevelWasLoaded(int level) {
		Initialize();
    }

	void Initialize() {
		uiCameras = FindObjectsOfType<UICamera>();
		defaultLayerMask = new LayerMask[uiCameras.Length];
		for (int i = 0; i < uiCameras.Length; i++) {
			defaultLayerMask[i] = uiCameras[i].eventReceiverMask;
		}
        // Capturing new cameras also resets isEnable to true, even if input was disabled in the
        // previous scene.
        isEnable = true;
	}

    public void SetForMyself(int layer) {
		for (int i = 0; i < uiCameras.Length; i++) {
			UICamera uiCamera = uiCameras[i];
			// The shift binds before &, so only this layer's bit of the current mask is kept. For
			// example, a mask with layers 0 and 5 becomes layer 0 only, and a mask without layer 0
			// becomes empty.
			uiCamera.eventReceiverMask = (uiCamera.eventReceiverMask & 1 << layer);
		}
	}

	public void SetForDefault() {
		for (int i = 0; i < uiCameras.Length; i++) {
			uiCameras[i].eventReceiverMask = defaultLayerMask[i];
		}
	}

    internal void SetEnable(bool enable) {
        isEnable = enable;
        if (isEnable) {
            SetForDefault();
        }
        else {
            SetForMyself(0);
        }
    }
}
