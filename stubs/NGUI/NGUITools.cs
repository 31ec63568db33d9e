// Stand-in for NGUI's NGUITools: adding children (new or from a prefab), activation, random range.
using UnityEngine;

public static class NGUITools
{
	/// <summary>A new empty child of the parent, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent)
	{
		return Attach(new GameObject(), parent);
	}

	/// <summary>A copy of the prefab as a child of the parent: local position zero, no rotation, scale one, the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		return Attach(go, parent);
	}

	/// <summary>A new child holding a new component of the given type.</summary>
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	static GameObject Attach(GameObject go, GameObject parent)
	{
		if (parent != null) {
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
		}
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	/// <summary>A random integer from min to max, both included.</summary>
	public static int RandomRange(int min, int max)
	{
		if (min == max) return min;
		return Random.Range(min, max + 1);
	}
}
