// Stand-in for NGUI's RealTime: unscaled time on the stand-in engine's frame clock.
using UnityEngine;

public class RealTime : MonoBehaviour
{
	public static float time { get { return Time.realtimeSinceStartup; } }
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
