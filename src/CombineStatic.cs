/*
 * On Awake, hands this object to Unity's StaticBatchingUtility.Combine, which merges its child
 * meshes for static batching.
 */
using UnityEngine;

public class CombineStatic : MonoBehaviour {

	void Awake(){
		
        StaticBatchingUtility.Combine(this.gameObject);

    }
}
