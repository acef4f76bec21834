// Stand-in for NGUI's RealTime: the unscaled frame time (Time.timeScale does not change it).
using UnityEngine;

public class RealTime : MonoBehaviour
{
	static public float deltaTime { get { return EngineHost.frameStep; } }
}
