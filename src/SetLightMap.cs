/*
 * On Awake, replaces the scene's lightmaps with a single entry whose far map is _lightmap, and
 * leaves them unchanged when it is null. The index overload does the same with an entry from
 * list_lightmap. It ignores an empty list or an index past its end.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetLightMap : MonoBehaviour {
	
	public List<Texture2D> list_lightmap;
	
	public int lightMapIdx;
	public Texture2D _lightmap;

	// Use this for initialization
	void Awake () {
        SetCurLightMap(_lightmap);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
    private void SetCurLightMap(int _idx)
    {
        if (list_lightmap == null || list_lightmap.Count <= 0 || _idx >= list_lightmap.Count)
        {
            return;
        }

        LightmapData[] lightMapDatas = new LightmapData[1];

        for (int i = 0; i < lightMapDatas.Length; i++)
        {
            LightmapData lightmapData = new LightmapData();
            lightmapData.lightmapFar = list_lightmap[_idx];
            lightMapDatas[i] = lightmapData;
        }

        // Assigning the array replaces every lightmap, so any beyond the first are dropped.
        LightmapSettings.lightmaps = lightMapDatas;
    }
    private void SetCurLightMap(Texture2D map)
    {
        if (map == null)
        {
            return;
        }

        LightmapData[] lightMapDatas = new LightmapData[1];

        for (int i = 0; i < lightMapDatas.Length; i++)
        {
            LightmapData lightmapData = new LightmapData();
            lightmapData.lightmapFar = map;
            lightMapDatas[i] = lightmapData;
        }

        LightmapSettings.lightmaps = lightMapDatas;
    }

}
