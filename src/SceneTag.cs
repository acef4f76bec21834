/*
 * Holds per-scene settings and a static Instance set in Start. SetTargetPos places a target by
 * depth, choosing one slot per 10 units of z and copying that slot's scale and local position.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneTag : MonoBehaviour {
	
	private static SceneTag _instance;
	
	public static SceneTag Instance
	{
		get
		{
			return _instance;
		}
	}
	
	public bool isTwoDScene;
	public Vector3 cameraRange;
	public List<Vector3> list_pos;
	public List<Vector3> list_scale;
	// Use this for initialization
	void Start () {
		_instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetTargetPos(GameObject _target , float z)
	{
		int i = 0;
		if( z <= 10)
		{
			i = 0;
		}
		else if( 10 < z && z <=20)
		{
			i = 1;
		}
		else if( 20 < z && z <= 30)
		{
			i = 2;
		}
		else if( 30 < z && z <= 40 )
		{
			i = 3;
		}
		else if( 40 < z && z <= 50)
		{
			i = 4;
		}
		else if( 50 < z && z <= 60)
		{
			i = 5;
		}
		
		// A z above 60 keeps slot 0, and a slot past either list leaves the target untouched. For
		// example, z 25 uses slot 2.
		if( i >= list_pos.Count ||i >= list_scale.Count)
		{
			return;
		}
		
		_target.transform.localScale = list_scale[i];
		_target.transform.localPosition = list_pos[i];
	}
}
