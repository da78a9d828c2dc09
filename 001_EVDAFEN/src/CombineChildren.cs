/*
 * Merges each enabled renderer that has a mesh under this object into one mesh per shared material
 * at Start. Each filter's mesh is grouped by material with a transform relative to this object,
 * and the source renderers are disabled. Each group is then combined through MeshCombineUtility,
 * onto this object when only one material exists, or otherwise onto a new "Combined mesh" child
 * per material.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu ("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour {

	void Start () {
		Component[] filters = GetComponentsInChildren (typeof(MeshFilter));
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		Hashtable materialToMesh = new Hashtable();

		for (int i=0;i<filters.Length;i++)
		{
			MeshFilter filter = (MeshFilter)filters[i];
			Renderer curRenderer = filters[i].renderer;
			MeshCombineUtility.MeshInstance instance;
            instance = new MeshCombineUtility.MeshInstance ();
            instance.mesh = filter.sharedMesh;
			
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null) {
				// Maps the child into this object's local space, so the combined mesh lines up
				// when drawn under this transform.
				instance.transform = myTransform * filter.transform.localToWorldMatrix;

				Material[] materials = curRenderer.sharedMaterials;
				for (int m=0;m<materials.Length;m++) {
					// A renderer with more materials than submeshes reuses the last submesh, e.g.
					// three materials on a two-submesh mesh use indices 0, 1, 1.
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
				
				// Hidden so the originals are not drawn on top of the combined copy.
				curRenderer.enabled = false;
			}
		}
		
		foreach (DictionaryEntry de in materialToMesh) {
			ArrayList elements = (ArrayList)de.Value;
            MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])
			                                              elements.ToArray(typeof(MeshCombineUtility.MeshInstance));

			if (materialToMesh.Count == 1) {
				if (GetComponent(typeof(MeshFilter)) == null)
					gameObject.AddComponent(typeof(MeshFilter));
				if (!GetComponent("MeshRenderer")) {
					gameObject.AddComponent("MeshRenderer");
				}

				MeshFilter filter = (MeshFilter)GetComponent (typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances);
				renderer.material = (Material)de.Key;
				renderer.enabled = true;
			}
			else {
				GameObject go = new GameObject("Combined mesh");
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent("MeshRenderer");
				go.renderer.material = (Material)de.Key;
				MeshFilter filter = (MeshFilter)go.GetComponent (typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances);
			}
		}		
	}
}
