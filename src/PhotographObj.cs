/*
 * Captures this object's camera view into a 256-pixel square texture. PhotoObject starts a
 * coroutine that points the camera at a temporary render texture and waits two frames so it
 * renders. It then copies the pixels into curPhoto and releases the render texture. The static
 * instance holds the last object awakened.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PhotographObj : MonoBehaviour {

	protected static PhotographObj instance;
	public Texture2D curPhoto;
	private RenderTexture rt;
	public List<GameObject> list_obj;
	
	int size_photo = 256;
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	void Start () {
	
	}
	
	public void PhotoObject(int _idx)
    {
		StartCoroutine( PhotoGraphGladiatorCoroutine(null));
	}
	
	protected IEnumerator PhotoGraphGladiatorCoroutine(GameObject obj)
    {
        NewPhoto();
        // Each yield waits one frame; the yielded value has no effect.
        yield return 0;
        yield return 2;
        curPhoto = PhotoGraphGameObject();
	}
	
    protected void NewPhoto()
    {
        rt = RenderTexture.GetTemporary(size_photo, size_photo, 16, RenderTextureFormat.ARGB32);
        camera.targetTexture = rt;
    }

    protected void PutInPosition(GameObject obj)
    {
        Vector3 lastpos = obj.transform.position;
        obj.transform.parent = transform.FindChild("Child").transform;
        obj.transform.localRotation = Quaternion.Euler(0, 190, 0);
        obj.transform.localPosition = Vector3.zero;
    }
	
    protected Texture2D PhotoGraphGameObject()
    {
        // ReadPixels reads from the active render texture, so rt must be made active before the
        // copy and reset afterwards.
        RenderTexture.active = rt;

        Texture2D image = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
        image.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        image.Apply();

        RenderTexture.active = null;
        camera.targetTexture = null;
        rt.DiscardContents();
        RenderTexture.ReleaseTemporary(rt);

        return image;
    }

	public static PhotographObj GetInstance(){
		
		return instance;
	}

	// Update is called once per frame
	void Update () {
		
	}
}
