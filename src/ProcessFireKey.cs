/*
 * Offers static helpers that add or remove an onClick delegate on a button through NGUI's
 * UIEventListener, skipping null buttons. StartFire forwards to the PlayerAiming singleton.
 */
using UnityEngine;

public class ProcessFireKey : MonoBehaviour {
	
	public GameObject btnFire;
	public GameObject btnFireVS;
	
	public static void RemoveBtnDelegateEvent(GameObject _btn,UIEventListener.VoidDelegate _btnDelegate)
	{
		if(_btn==null)
			return;
		
		// UIEventListener.Get attaches a listener when the object has none.
		UIEventListener listenerBtn = UIEventListener.Get (_btn);
		
		listenerBtn.onClick -= _btnDelegate ;
	}
	
	public static void AddBtnDelegateEvent(GameObject _btn,UIEventListener.VoidDelegate _btnDelegate)
	{
		if(_btn==null)
			return;
		
		UIEventListener btnListener = UIEventListener.Get(_btn);
		btnListener.onClick += _btnDelegate;
	}

	void Start () 
	{
	}
		 
	void OnDestroy()
	{

	}
	
	public void StartFire(GameObject obj)
	{
		// The clicked object is accepted only to fit UIEventListener.VoidDelegate, so this method
		// can be registered with AddBtnDelegateEvent.
		PlayerAiming.Instance().StartFire();
	}
	
	void Update()
	{

	}
}
