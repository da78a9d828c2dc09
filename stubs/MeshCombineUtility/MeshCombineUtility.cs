// Stands in for Unity's MeshCombineUtility (the script behind CombineChildren): joins several meshes,
// each moved by its own matrix, into one mesh whose vertices are the moved vertices and whose triangles
// are each instance's chosen submesh, renumbered to point into the joined vertex list.
using System.Collections.Generic;
using UnityEngine;

public static class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public static Mesh Combine(MeshInstance[] pCombines)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<int> triangles = new List<int>();
		foreach (MeshInstance combine in pCombines)
		{
			if (combine.mesh == null)
			{
				continue;
			}
			int firstVertex = vertices.Count;
			foreach (Vector3 vertex in combine.mesh.vertices)
			{
				vertices.Add(combine.transform.MultiplyPoint(vertex));
			}
			foreach (int index in combine.mesh.GetTriangles(combine.subMeshIndex))
			{
				triangles.Add(firstVertex + index);
			}
		}
		Mesh combined = new Mesh();
		combined.vertices = vertices.ToArray();
		combined.triangles = triangles.ToArray();
		return combined;
	}
}
