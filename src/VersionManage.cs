/*
 * Holds scene names, atlas names, pictures and prefabs set in the inspector, and exposes one
 * instance that survives scene loads. Instance searches the scene if no object has awakened yet,
 * and Awake destroys any later duplicate.
 */
using UnityEngine;
public class VersionManage : MonoBehaviour {
	
	public string[] SceneName;

	public string[] taskAtlasname;

	public Texture2D[] SceneBigPicture;

	public Texture2D[] ScenepvpPicture;

	public GameObject[] ScenePres;

	public static VersionManage _instance;

	public static VersionManage Instance {
        get {
				if (_instance == null) {
						_instance = FindObjectOfType(typeof(VersionManage)) as VersionManage;
				}
				return _instance;
		}
    }

	void  Awake (){

        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
	}
}
