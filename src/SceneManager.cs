/*
 * Persistent singleton that keeps one environment instantiated from VersionManage's ScenePres
 * prefabs. SetScene disposes of the previous environment through its SceneNotDispose, instantiates
 * the new one and places it. It also grabs the sky EffectCloud and toggles the _Lighting object
 * from Var.is_scene_has_light. OnEnable finds the lighting again on each enable. On level 1 it
 * picks a scene when none exists or is_random_scene is set.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour
{
	private static SceneManager _instance = null;
	
	void Awake()
	{
		// The first instance wins and survives scene loads; later copies destroy their own object.
		if(_instance == null)
		{
			_instance = this;

			GameObject.DontDestroyOnLoad(this.gameObject);
		}
		else
		{
			GameObject.Destroy(this.gameObject);
			// A later copy goes without its OnEnable.
			enabled = false;
		}
		
		// This runs for destroyed copies too, before the object is gone.
		scenePrefabs = VersionManage.Instance.ScenePres;
	}
	
	private SceneNotDispose sceneNotDispose;
	
	public GameObject sceneCurrent;
	
	private GameObject[] scenePrefabs;

	public GameObject sceneLighting;
	
	private EffectCloud effectCloud;
	
	public static bool is_random_scene = false;
	
	public EffectCloud GetEffectCloud()
	{
		return effectCloud;
	}

	public EffectCloudX GetEffectCloudX()
	{
		// Only the Christmas scene is searched, and it is searched for a cloud child; otherwise
		// the result is null.
		if (sceneCurrentIndex == Var.SCENE_CHRISTMAS_INDEX)
		{
			Transform sceneCloudTransform = sceneCurrent.transform.FindChild("cloud");
			if (sceneCloudTransform != null)
			{
				return sceneCloudTransform.GetComponent<EffectCloudX>();
			}	
		}
		
		return null;
	}
	
	public int GetSceneIndex()
	{
		return sceneCurrentIndex;
	}
	
	public static SceneManager Instance()
	{
		return _instance;
	}
	
	public void OnApplicationQuit()
	{
		GameObject.Destroy(this.gameObject);
		_instance = null;
	}
	
	void  OnEnable()
	{
		sceneLighting = GameObject.Find("_Lighting");
		
		if (Application.loadedLevel == 1)
		{
			// 可以是随机数
			if (sceneCurrent == null || is_random_scene)
			{
				is_random_scene = false;
				
				RandomScene();
			}
		}
		
		ShowLightOrNot(sceneCurrentIndex);
	}
	
	private void RandomScene()
	{
		// A Christmas festival forces that scene and level 1 uses index 0. Only on other levels is
		// the index random.
		if (GameHelper.GetFestivalType() == Festivals.Christmas)
		{	
			// 设置圣诞朱题
			SetScene(Var.SCENE_CHRISTMAS_INDEX);
		} 
		else if (Application.loadedLevel == 1)
		{
			SetScene(0);
		}
		else
		{
			// The integer Range excludes its upper bound, so the index runs from 0 to Length - 1.
			int index = Random.Range(0, scenePrefabs.Length);
			
			SetScene(index);
		}
	}
	
	public void FirstSceneSet()
	{
		RandomScene();
	}
	
	/// <summary>
	/// The start value of -1 lets the first valid SetScene pass the change test.
	/// </summary>
	private int sceneCurrentIndex = -1;
	
	// 可以选择情景
	public void SetScene(int index)
	{
		// 如果不是当前的并且不越界
		if(sceneCurrentIndex != index && index >= 0 && index < scenePrefabs.Length)
		{
			// 每次都要删除上次保存的
			if(sceneNotDispose != null)
			{
				sceneNotDispose.Dispose();
				
				// Unloading after Dispose frees assets that only the old scene used.
				Resources.UnloadUnusedAssets();
			}
			
			// 重设置场景索引
			sceneCurrentIndex = index;
		    // 创建场景
			sceneCurrent = GameObject.Instantiate(scenePrefabs[index]) as GameObject;
			sceneCurrent.transform.position = Vector3.zero;
			sceneCurrent.transform.rotation = Quaternion.identity;
			
			if (Application.loadedLevel == 1)
			{
				// Level 1 offsets the environment; other levels centre it at the origin.
				sceneCurrent.transform.localPosition = new Vector3(1.5f, 0, 3.5f);
			}
			else
			{
				sceneCurrent.transform.localPosition = Vector3.zero;
			}
			
			sceneCurrent.transform.localEulerAngles = Vector3.zero;
			
			sceneCurrent.transform.localScale = Vector3.one;
			
			// 给自己加个标签，促进删除
			sceneNotDispose = sceneCurrent.AddComponent<SceneNotDispose>();
			
			// 主界面背景动画
			effectCloud = sceneCurrent.transform.FindChild("sky").GetComponent<EffectCloud>();
			
			effectCloud.speed = 2;
			
			ShowLightOrNot(sceneCurrentIndex);
		}
		// 重设坐标
		else if (sceneCurrent != null)
		{
			if (Application.loadedLevel == 1)
			{
				sceneCurrent.transform.localPosition = new Vector3(1.5f, 0, 3.5f);
			}
			else
			{
				sceneCurrent.transform.localPosition = Vector3.zero;
			}
		}
	}
	
	public void ShowLightOrNot(int scene_index)
	{
		// An index outside 0 to MAX_SCENE_COUNT - 1, including the initial -1, leaves the lighting
		// as it is.
		if (scene_index >= 0 && scene_index < Var.MAX_SCENE_COUNT)
		{
			if (sceneLighting != null)
			{
				if (Var.is_scene_has_light[scene_index])
				{
					sceneLighting.SetActiveRecursively(true);
				}
				else
				{
					sceneLighting.SetActiveRecursively(false);
				}
			}
		}
	}
}
