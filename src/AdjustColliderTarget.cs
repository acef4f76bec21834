/*
 * Multiplies the radius of every capsule collider on this object and its children by the target's
 * local X scale, once at startup.
 */
using UnityEngine;

public class AdjustColliderTarget : MonoBehaviour {

    public GameObject target;
    
    void Start()
    {
        CapsuleCollider[] cols = transform.GetComponentsInChildren<CapsuleCollider>();
        for (int i = 0; i < cols.Length; i++)
        {
            cols[i].radius *= target.transform.localScale.x;
        }
    }

    void Update()
    {

    }
}
