using UnityEngine;

/// <summary>
/// This script allows items to be attached to specific points on characters.
/// For example, a hand point can be specified that would attach a weapon to the character's hand, and so on.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	public GameObject Attach (GameObject prefab)
	{
		// Passing the same prefab again keeps the current child instead of creating a new one.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			// Any previous child is removed first, so passing null just detaches the current item.
			if (mChild != null) Destroy(mChild);

			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;

				// Add this object to the hierarchy without altering its relative position(s)
				Transform c = mChild.transform;
				c.parent = t;
				// Resetting the local values snaps the child onto the point, regardless of the
				// prefab's own offsets.
				c.localPosition = Vector3.zero;
				c.localRotation = Quaternion.identity;
				c.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
