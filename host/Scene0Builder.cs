// Scene 0 (loading) for the host: the loading script and the objects that persist across scenes,
// wired as the scene would. Art is a blank placeholder.
using UnityEngine;

public static class Scene0Builder
{
	private const int SCENE_COUNT = 5;

	public static void Build()
	{
		new GameObject("LoadingScene").AddComponent<LoadingScene>();
		VersionManage versionManage = new GameObject("VersionManage").AddComponent<VersionManage>();
		versionManage.SceneName = new string[SCENE_COUNT];
		versionManage.taskAtlasname = new string[SCENE_COUNT];
		versionManage.SceneBigPicture = new Texture2D[SCENE_COUNT];
		versionManage.ScenepvpPicture = new Texture2D[SCENE_COUNT];
		versionManage.ScenePres = new GameObject[SCENE_COUNT];
		for (int i = 0; i < SCENE_COUNT; i++)
		{
			versionManage.SceneName[i] = "World " + (i + 1);
			versionManage.taskAtlasname[i] = "taskworld" + (i + 1);
			versionManage.SceneBigPicture[i] = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			versionManage.ScenepvpPicture[i] = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			versionManage.ScenePres[i] = ScenePrefab(i);
		}
		new GameObject("SceneManager").AddComponent<SceneManager>();
		GameObject music = new GameObject("MusicManager");
		music.AddComponent<AudioSource>();
		music.AddComponent<MusicManager>();
		new GameObject("Platform").AddComponent<Platform>();
		new GameObject("NetManager").AddComponent<NetManager>();
		new GameObject("HomeKey").AddComponent<HomeKey>();
	}

	/// <summary>
	/// A scene background: SceneManager.SetScene reads the sky's EffectCloud, and the cloud's
	/// EffectCloudX in the Christmas scene (index 4).
	/// </summary>
	private static GameObject ScenePrefab(int index)
	{
		GameObject scene = new GameObject("scene" + index);
		GameObject sky = new GameObject("sky");
		sky.transform.parent = scene.transform;
		sky.AddComponent<Renderer>();
		sky.AddComponent<EffectCloud>();
		if (index == 4)
		{
			GameObject cloud = new GameObject("cloud");
			cloud.transform.parent = scene.transform;
			cloud.AddComponent<EffectCloudX>();
		}
		return EngineHost.MakePrefab(scene);
	}
}
