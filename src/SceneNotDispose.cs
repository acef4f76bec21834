/*
 * Keeps its object alive across scene loads until Dispose or quit destroys it.
 */
using UnityEngine;

public class SceneNotDispose : MonoBehaviour {
	
	private void Awake()
	{
		GameObject.DontDestroyOnLoad(this.gameObject);
	}
	
	public void Dispose()
	{
		GameObject.Destroy(this.gameObject);
	}
	
	public void OnApplicationQuit()
	{
		GameObject.Destroy(this.gameObject);
	}
}
