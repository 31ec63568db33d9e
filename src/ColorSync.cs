using UnityEngine;

/// <summary>
/// The widget is required so Start can fall back to this object's own widget.
/// </summary>
[RequireComponent(typeof(UIWidget))]

public class ColorSync : MonoBehaviour {

	[SerializeField]
	private UIWidget	srcObj;
	[SerializeField]
	private UIWidget	dstObj;

	Color m_color = Color.white;

	// Use this for initialization
	void Start () {
		if (dstObj == null) dstObj = GetComponent<UIWidget>();
	}
	
	// Update is called once per frame
	void Update () {
		// Copies colour only on change; srcObj must be assigned or Update throws.
		if (m_color != srcObj.color) {
			m_color = srcObj.color;
			dstObj.color = m_color;
		}
	}
}
