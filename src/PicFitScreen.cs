/*
 * Scales this object's GUI texture inset by the global screen scale once on start, first
 * initializing the global definitions if no instance has done so yet; for example, an inset x of
 * 100 with scale.x 1.5 becomes 150.
 */
using UnityEngine;

public class PicFitScreen : MonoBehaviour
{
    public static bool isGlobalDefineInited = false;
    // Use this for initialization
    void Start()
    {
        if (!isGlobalDefineInited)
            GlobalDefine.init();
        isGlobalDefineInited = true;
        float _x = guiTexture.pixelInset.x * GlobalDefine.screenScale.x;
        float _y = guiTexture.pixelInset.y * GlobalDefine.screenScale.y;
        float _w = guiTexture.pixelInset.width * GlobalDefine.screenScale.x;
        float _h = guiTexture.pixelInset.height * GlobalDefine.screenScale.y;
        guiTexture.pixelInset = new Rect(_x, _y, _w, _h);
    }
}
