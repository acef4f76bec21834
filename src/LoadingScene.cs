/*
 * Waits just over 0.1 seconds of real time, then starts one asynchronous load of the scene id held
 * in GameHelper.NEXTSCENE at the end of a frame. Ids 1 and 2 also set the random-scene flag.
 * Time.timeScale is reset to 1 every frame, and the wait uses real time, so it does not depend on
 * timeScale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingScene : MonoBehaviour
{
    private bool loaded;
    private float timeStart;

    private IEnumerator Loading(int sceneId)
    {
        yield return new WaitForEndOfFrame();
        Application.LoadLevelAsync(sceneId);
        yield return null;
    }

    private void OnEnable()
    {
        timeStart = Time.realtimeSinceStartup;
    }
	private void Start()
	{
        loaded = false;
        timeStart = Time.realtimeSinceStartup;
	}
	
	private void Update()
	{
		Time.timeScale = 1f;

        float dt = Time.realtimeSinceStartup - timeStart;
        if (dt > 0.1f && !loaded)
        {
            loaded = true;
            if (GameHelper.NEXTSCENE == 2 || GameHelper.NEXTSCENE == 1)
            {
                SceneManager.is_random_scene = true;
            }
            StartCoroutine(Loading(GameHelper.NEXTSCENE));
        }
    }
}
