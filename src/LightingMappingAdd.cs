/*
 * On Awake, in the editor as well, replaces the scene's lightmaps with a single entry whose far
 * map is loaded from Resources.
 */
using UnityEngine;


[ExecuteInEditMode]
public class LightingMappingAdd : MonoBehaviour {
 
	void Awake () 
	{
        LightmapData[] lightmaps = new LightmapData[] { new LightmapData() };
		LightmapData tLightmap = lightmaps[0];
		tLightmap.lightmapFar = Resources.Load("LightmapFar-0") as Texture2D;
		
		lightmaps[0] = tLightmap;
        LightmapSettings.lightmaps = lightmaps;
	}
	
}
