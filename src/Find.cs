/*
 * Finds scene transforms by name. FindByPath walks a slash-separated path that starts at a
 * parentless root object, FindChild resolves one step, FindAnyWay searches depth-first, and
 * FindParent climbs toward a named ancestor.
 */
using UnityEngine;

public class Find {
	public static Transform FindByPath(string path) {
		if (path == null) return null;

		Transform curr = null;
		while (true) {
			int index = path.IndexOf(@"/");
			if (index < 0) {
				break;
			} else {
				string name = path.Substring(0, index);
				// For "Canvas/Panel/Button", this splits off "Canvas" and leaves "Panel/Button";
				// the last segment is resolved after the loop.
				path = path.Substring(index + 1, path.Length - (index + 1));
				curr = FindChild(curr, name);
				if (curr == null) return null;
			}
		}

		// With no slash in the path, curr is still null, so the whole path is matched only against
		// root objects.
		return FindChild(curr, path);
	}
	public static Transform FindChild(Transform parent, string name) {
		if (parent == null) {
			foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject))) {
				if (go.transform.parent != null) continue;
				if (go.name == name) return go.transform;
			}
		} else {
			return parent.FindChild(name);
		}
		return null;
	}
	public static Transform FindAnyWay(Transform root, string name) {
		if (root == null) {
			foreach (GameObject go in Object.FindObjectsOfType(typeof(GameObject))) {
				if (go.transform.parent != null) continue;
				Transform t = FindAnyWay(go.transform, name);
				if (t) return t;
			}
		} else {
			if (root.name == name) {
				return root;
			} else {
				int childCount = root.childCount;
				for (int i = 0; i < childCount; i++) {
					Transform t = FindAnyWay(root.GetChild(i), name);
					if (t) return t;
				}
			}
		}
		return null;
	}
	public static Transform FindParent(Transform root, string name) {
		Transform curr = root;
		while(true) {
			Transform parent = curr.parent;
			if (parent == null) break;
			curr = parent;
			// The result is the first ancestor with a matching name, or the topmost ancestor if
			// none matches; a transform with no parent returns itself.
			if (parent.name == name) break;
		}
		return curr;
	}
}
