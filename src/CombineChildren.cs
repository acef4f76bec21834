/*
 * Merges the meshes of enabled child renderers into one mesh per shared material when the object
 * starts. Start groups mesh instances by material in a hashtable, hides each source renderer, then
 * has MeshCombineUtility combine each group. With a single material the result goes on this
 * object's own filter and renderer. With several materials, each one gets a new child object at
 * identity local transform.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour {

	public bool generateTriangleStrips = true;
	
	void Start ()
	{
		MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		Hashtable materialToMesh = new Hashtable();
		
		for (int i=0;i<filters.Length;i++) {
			MeshFilter filter = filters[i];
			Renderer curRenderer = filters[i].renderer;
			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance ();
			instance.mesh = filter.sharedMesh;
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null) {
				// Multiplying the child's world matrix by this object's world-to-local matrix puts
				// its vertices in this object's local space. The combined mesh therefore lines up
				// whether it sits here or on a child at identity.
				instance.transform = myTransform * filter.transform.localToWorldMatrix;				
				Material[] materials = curRenderer.sharedMaterials;
				for (int m=0;m<materials.Length;m++) {
					// Clamps the submesh index. For example, a renderer with three materials on a
					// one-submesh mesh uses submesh 0 for materials 1 and 2.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);					
					
					ArrayList objects = (ArrayList)materialToMesh[materials[m]];
					if (objects != null) {
						objects.Add(instance);
					}
					else {
						objects = new ArrayList ();
						objects.Add(instance);
						materialToMesh.Add(materials[m], objects);
					}		
				}
				
				// Hides the source renderer so it is not drawn alongside the combined mesh.
				curRenderer.enabled = false;
            }
        }
		
        foreach (DictionaryEntry de in materialToMesh )
        {
            ArrayList elements = (ArrayList)de.Value;
            MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));
            if (materialToMesh.Count == 1)
            {
                if (GetComponent(typeof(MeshFilter)) == null)
                    gameObject.AddComponent(typeof(MeshFilter));
                if (GetComponent("MeshRenderer") == null)
                    gameObject.AddComponent("MeshRenderer");

                MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
                filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
                renderer.material = (Material)de.Key;
                renderer.enabled = true;
            }
            else
            {
                GameObject go = new GameObject("Combined mesh");
                go.transform.parent = transform;
                go.transform.localScale = Vector3.one;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localPosition = Vector3.zero;
                go.AddComponent(typeof(MeshFilter));
                go.AddComponent("MeshRenderer");
                go.renderer.material = (Material)de.Key;
                MeshFilter filter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
                filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
            }
        }
	}
}
