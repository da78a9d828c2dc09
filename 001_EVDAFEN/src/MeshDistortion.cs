using UnityEngine;

/// <summary>
/// Perlin distortion effect
/// Applied to all meshes with MeshDistortion attached
/// </summary>
public class MeshDistortion : MonoBehaviour 
{
	private MeshFilter _mesh;
	private Vector3[] _vertices;
	private Vector3[] _tmpVertices;
	private float _lastDistortion;
	
	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{
		//Cache vertices
		_mesh = GetComponent<MeshFilter>();		
		// Without a MeshFilter or a shared mesh the arrays stay null, and VerticesUpdate returns
		// at its _mesh check.
		if (_mesh == null || _mesh.sharedMesh == null) return;

		// The untouched vertices are kept as a base, so random offsets never build up from one
		// update to the next.
		_vertices = _mesh.sharedMesh.vertices;
		_tmpVertices = new Vector3[_vertices.Length];
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	private void OnDisable()
	{
		// Disabling, including through Release, drops the SignalUpdate subscription.
		World.SignalUpdate -= VerticesUpdate;
	}
	
	/// <summary>
	/// If mesh is in view - register to update event
	/// </summary>
	private void OnBecameVisible()
	{
		// Updates are subscribed only while some camera can see the renderer.
		World.SignalUpdate += VerticesUpdate;
	}
	
	/// <summary>
	/// Raises the became invisible event.
	/// </summary>
	private void OnBecameInvisible()
	{
		World.SignalUpdate -= VerticesUpdate;
	}
	
	/// <summary>
	/// Release - GameObject is static - nothing will change anymore ,we can release mesh data
	/// </summary>
	public void Release()
	{
		// Applies one last distortion so the mesh keeps its current look, then disables the
		// component.
		VerticesUpdate();
		
		_vertices = null;
		_mesh = null;
		enabled = false;
	}
	
	/// <summary>
	/// Verticeses the update - generates new mesh distortion based on perlin noise
	/// </summary>
	private void VerticesUpdate()
	{		
		if (_mesh == null || _mesh.sharedMesh == null || _vertices.Length == 0) return;
		
		float lDistortion = World.distortion;
		
		// Distortion below 0.1 counts as off. The originals are restored once, then updates return
		// early while _lastDistortion is 0.
		if(lDistortion < 0.1f)
		{
			if(_lastDistortion == 0) return;
			
			_lastDistortion = 0;
			// Writes to sharedMesh, so every object using this mesh asset changes too.
			_mesh.sharedMesh.vertices = _vertices;
		}
		else
		{			
			_lastDistortion = lDistortion;
			
			for (int i=0; i < _vertices.Length; i++)
			{
				// X and Z move by a random amount within ±distortion/2, and Y is kept. A
				// distortion of 0.4 moves each vertex up to 0.2 either way, with new values every
				// update.
				_tmpVertices[i].x = _vertices[i].x + (Random.value - 0.5f) * lDistortion;
				_tmpVertices[i].y = _vertices[i].y;
				_tmpVertices[i].z = _vertices[i].z + (Random.value - 0.5f) * lDistortion;
			}
			
			_mesh.sharedMesh.vertices = _tmpVertices;
		}
	}
}
