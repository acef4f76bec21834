/*
 * Moves its object along x at speed units per second; speed is set through SetSpeed and is zero
 * until then. On small phones or below the SDK cutoff, the object deactivates itself in Awake.
 */
using UnityEngine;

public class EffectCloudX : MonoBehaviour {

    float speed = 0;
    void Awake () {
        if ( GlobalDefine.IsSmallPhone() || Platform.GetSDKLevel() < Var.DISABLE_ANDROID_SDK_LEVEL)
        {
            gameObject.SetActiveRecursively(false);
            return;
        }
    }

    public void SetSpeed(float speed)
    {
        this.speed = speed;
    }
    void Update()
    {
        transform.position = new Vector3(transform.position.x + speed * Time.deltaTime, transform.position.y, transform.position.z);
    }
}
