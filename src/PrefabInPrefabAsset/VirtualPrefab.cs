/*
 * Removes itself unless its object's name starts with >PrefabInPrefab; otherwise, in play mode,
 * destroys the whole object.
 */
using UnityEngine;

namespace PrefabInPrefabAsset
{
	[ExecuteInEditMode]
	public class VirtualPrefab : MonoBehaviour
	{

		void Awake()
		{
			if (!name.StartsWith(">PrefabInPrefab"))
			{
				Debug.LogError("This is dummy script.");
				DestroyImmediate(this);
				return;
			}

			if (Application.isPlaying)
			{
				Destroy(gameObject);
			}
		}

	}
}
