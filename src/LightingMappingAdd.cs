using UnityEngine;


/// <summary>
/// Also runs in the editor. It replaces all scene lightmaps with one far map from Resources.
/// </summary>
[ExecuteInEditMode]
public class LightingMappingAdd : MonoBehaviour {
 
	void Awake () 
	{
        LightmapData[] a = new LightmapData[] { new LightmapData() };
		LightmapData tLightmap = a[0];
		tLightmap.lightmapFar = Resources.Load("LightmapFar-0") as Texture2D;
		
		a[0] = tLightmap;
        LightmapSettings.lightmaps = a;
	}
	
}
