using UnityEngine;

public class Element : MonoBehaviour {
	//ElementManager에서 얻어옴.. 레이더에 물체 표현 때문에!
	public int id; //element id
	public float radius;
	public float x, y, vx, vy; //  속도 advance factor
	public float angle;
	public float deltaAngle;
	
	public void LateUpdate () {
		this.transform.localPosition = new Vector3( x, y, 0 );
		this.transform.localEulerAngles = new Vector3( 0, 0, angle );
	}
	
}
