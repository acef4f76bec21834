/*
 * Holds seven preset positions in pos that can be changed per instance in the inspector. All are
 * equal except the second, whose y is 0.8 rather than about 0.68.
 */
using UnityEngine;

public class SetLineposition : MonoBehaviour {

	public Vector3[] pos = {new Vector3(0.001715F,0.6817945F,0.001484998F),new Vector3(0.001715F,0.8F,0.001484998F),
		new Vector3(0.001715F,0.6817945F,0.001484998F),new Vector3(0.001715F,0.6817945F,0.001484998F),new Vector3(0.001715F,0.6817945F,0.001484998F),
		new Vector3(0.001715F,0.6817945F,0.001484998F),new Vector3(0.001715F,0.6817945F,0.001484998F)};
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void setposition(int indexarrow){
	}
}
