/*
 * Turns the trail renderer on only for devices that pass the size, quality and memory checks. The
 * check runs in Awake and on every OnEnable. It only ever enables the renderer, so on other
 * devices its own setting stands.
 */
using UnityEngine;

public class TrailRenderEnabler : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        if (!GlobalDefine.IsSmallPhone() && GlobalDefine.IsGoodPhone() && Platform.GetMemoryInfo() >= Var.DISABLE_MEMORY)
        {
            this.GetComponent<TrailRenderer>().enabled = true;
        }
    }

    void OnEnable()
    {
        if (!GlobalDefine.IsSmallPhone() && GlobalDefine.IsGoodPhone() && Platform.GetMemoryInfo() >= Var.DISABLE_MEMORY)
        {
            this.GetComponent<TrailRenderer>().enabled = true;
        }
    }
}
