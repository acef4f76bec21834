/*
 * Keeps a single instance alive across scene loads, destroying later copies, and may show an ad
 * two seconds after the app resumes. A set handAd flag is only cleared on resume. Otherwise homeAd
 * alternates, so an ad follows every second such resume.
 */
using UnityEngine;
using System.Collections;

public class HomeKey : MonoBehaviour {
	public static HomeKey _instance;
	private bool homeAd= false;
	public static bool handAd = false;
	void Awake()
	{
		if(_instance!=null)
		{
			Destroy(gameObject);
		}
		else
		{
			_instance=this;
			DontDestroyOnLoad(this);
		}	
	}
	
	void OnApplicationPause(bool pause)
	{
		if(!pause)
		{
			if(handAd){
				handAd = false;
			}
			else if(homeAd){
				homeAd = false;
			}
			else{
				homeAd = true;
				StartCoroutine(WaitSecond());	
			}
		}
	}
	
	IEnumerator WaitSecond(){
		yield return new WaitForSeconds(2);
		RiseSdk.Instance.ShowAd("custom");
		handAd = true;
	}

	void Update () {
		if (Application.platform == RuntimePlatform.Android && !Input.GetKeyDown(KeyCode.Home) && Input.GetKeyDown(KeyCode.Menu)) 
		{
		}
	}
}
