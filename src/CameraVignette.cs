using System.Collections.Generic;
using UnityEngine;
using CalviLin;
using Prime31.MessageKit;

/// <summary>
/// Represents camera vignette gameObject
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class CameraVignette : MonoBehaviour
{
	#region Variables

	[SerializeField]
	public string sortingLayer;


	/// <summary>
	/// MeshFilter component of this game object
	/// </summary>
	private MeshFilter meshFilter;
	
	#endregion


	#region Methods

	/// <summary>
	/// The renderer is switched on here, so the vignette stays hidden until the mesh has been
	/// sized.
	/// </summary>
	private void Start ()
	{
		//enable mesh renderer
		GetComponent<MeshRenderer>().enabled = true;
		//get references
		meshFilter = GetComponent<MeshFilter>();
		//init
		OnCameraResized();
		//add observers
		MessageKit.addObserver
		(
			MessageType.CameraResized,
			OnCameraResized
		);
	}

	private void OnDestroy ()
	{
		//remove observers
		MessageKit.removeObserver
		(
			MessageType.CameraResized,
			OnCameraResized
		);
	}

	/// <summary>
	/// Handler for camera resize message
	/// </summary>
	private void OnCameraResized ()
	{
		//get half sizes
		float halfWidth = Game.Camera.Size.Width * 0.5f;
		float halfHeight = Game.Camera.Size.Height * 0.5f;
		//set mesh vertices
		List<Vector3> vertices = new List<Vector3>();
		vertices.Add (new Vector3( halfWidth, -halfHeight, 0f));
		vertices.Add (new Vector3( halfWidth,  halfHeight, 0f));
		vertices.Add (new Vector3(-halfWidth,  halfHeight, 0f));
		vertices.Add (new Vector3(-halfWidth, -halfHeight, 0f));
		// Changes the shared mesh, affecting every user of this mesh.
		meshFilter.sharedMesh.SetVertices (vertices);
	}

	/// <summary>
	/// Editor helper: applies the serialized layer name to the renderer.
	/// </summary>
	[ContextMenu("Set Sorting Layer")]
	public void SetSortingLayer ()
	{
		var meshRenderer = GetComponent<MeshRenderer>();
		meshRenderer.sortingLayerName = sortingLayer;
	}

	#endregion
}
