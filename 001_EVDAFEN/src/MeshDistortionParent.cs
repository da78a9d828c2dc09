using UnityEngine;

/// <summary>
/// Adds mesh distortion to all child meshes
/// </summary>
public class MeshDistortionParent : MonoBehaviour 
{
	/// <summary>
	/// Runs once in Start, so children added later get no distortion. Objects that already have one
	/// are not given a second.
	/// </summary>
	private void Start()
	{
		MeshRenderer[] lMeshes = GetComponentsInChildren<MeshRenderer>();
				
		foreach(MeshRenderer lMesh in lMeshes)
		{
			//Add mesh distortion
			if(lMesh.gameObject.GetComponent<MeshDistortion>() == null)
				lMesh.gameObject.AddComponent<MeshDistortion>();
		}
	}
}
