// Stand-in for NGUI's widgets (UIWidget, UILabel): they keep the state the scripts set.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}
