// Stand-in for NGUI's UICamera: the event layers of each interface camera and the input statics the
// scripts read. Nothing is ray-cast: whoever plays the host (the example, a test) delivers the NGUI
// events to an object through the host's calls below (Click, Press, Drag).
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	/// <summary>The layers whose objects get events through this camera.</summary>
	public LayerMask eventReceiverMask = -1;

	/// <summary>Gets the events that hit nothing (Click, Press and Drag with a null object).</summary>
	public static GameObject fallThrough = null;
	/// <summary>The world point of the last touch; the host may set it, or pass it to Click and Press.</summary>
	public static Vector3 lastWorldPosition = Vector3.zero;
	/// <summary>True while OnDrag is being delivered.</summary>
	public static bool isDragging = false;
	static List<GameObject> pressedObjects = new List<GameObject>();

	/// <summary>How many objects are held pressed (Press(go, true) without its release).</summary>
	public static int touchCount
	{
		get { pressedObjects.RemoveAll(go => go == null); return pressedObjects.Count; }
	}

	public static bool IsPressed(GameObject go) { return go != null && pressedObjects.Contains(go); }

	/// <summary>Sends an NGUI message to the object, if it is active.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Whether the object would get events: it is active and its layer is in the mask of an enabled UICamera (any object does when no UICamera is active).</summary>
	public static bool CanReceive(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		UICamera[] cameras = FindObjectsOfType<UICamera>();
		if (cameras.Length == 0) return true;
		foreach (UICamera c in cameras)
			if (c.enabled && (c.eventReceiverMask & (1 << go.layer)) != 0) return true;
		return false;
	}

	// ---- the host's calls ----

	/// <summary>A tap on the object: OnPress(true), OnPress(false), OnClick; returns whether it was delivered.</summary>
	public static bool Click(GameObject go)
	{
		if (go == null) go = fallThrough;
		if (!CanReceive(go)) return false;
		pressedObjects.Add(go);
		Notify(go, "OnPress", true);
		pressedObjects.Remove(go);
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
		return true;
	}
	public static bool Click(GameObject go, Vector3 worldPosition)
	{
		lastWorldPosition = worldPosition;
		return Click(go);
	}

	/// <summary>A finger goes down on the object (true) or is lifted (false): OnPress; returns whether it was delivered.</summary>
	public static bool Press(GameObject go, bool pressed)
	{
		if (go == null) go = fallThrough;
		if (!pressed) pressedObjects.Remove(go);
		if (!CanReceive(go)) return false;
		if (pressed && !pressedObjects.Contains(go)) pressedObjects.Add(go);
		Notify(go, "OnPress", pressed);
		return true;
	}
	public static bool Press(GameObject go, bool pressed, Vector3 worldPosition)
	{
		lastWorldPosition = worldPosition;
		return Press(go, pressed);
	}

	/// <summary>A finger moves by delta screen pixels on the object: OnDrag(delta); returns whether it was delivered.</summary>
	public static bool Drag(GameObject go, Vector2 delta)
	{
		if (go == null) go = fallThrough;
		if (!CanReceive(go)) return false;
		isDragging = true;
		try { Notify(go, "OnDrag", delta); }
		finally { isDragging = false; }
		return true;
	}
}
