using System.Collections.Generic;
using UnityEngine;
using CalviLin;
using Prime31.MessageKit;


/// <summary>
/// Represents background script
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class Background : Initializable
{
	#region Variables

	/// <summary>
	/// Sorting layer name applied only by the Set Sorting Layer context menu, not at runtime.
	/// </summary>
	[SerializeField]
	private string sortingLayer;

	/// <summary>
	/// MeshFilter component of the background
	/// </summary>
	private MeshFilter meshFilter;
	/// <summary>
	/// MeshRenderer component of the background
	/// </summary>
	private MeshRenderer meshRenderer;

	#endregion


	#region Properties

	public MeshRenderer MeshRenderer { get { return meshRenderer; } }

	#endregion
	
	
	#region Methods

	#region Unity methods

	/// <summary>
	/// The renderer is fetched in Awake so SetBackgroundColor works before Initialize; the mesh
	/// filter is fetched later in Initialize.
	/// </summary>
	private void Awake ()
	{
		//get references
		meshRenderer = GetComponent <MeshRenderer>();
	}

	#endregion


	#region Public

	/// <summary>
	/// Sizes the mesh once at once, then again on every CameraResized message; the observer is
	/// removed in OnDestroy.
	/// </summary>
	public override void Initialize ()
	{
		//get references
		meshFilter = GetComponent <MeshFilter>();
		//init
		CameraResizedHandler();
		//add observers
		MessageKit.addObserver
		(
			MessageType.CameraResized,
			CameraResizedHandler
		);
	}

	private void OnDestroy ()
	{
		//remove observers
		MessageKit.removeObserver
		(
			MessageType.CameraResized,
			CameraResizedHandler
		);
	}

	/// <summary>
	/// Assigning material makes a per-renderer material instance; the index goes straight to
	/// Game.Profile.GetCharacter.
	/// </summary>
	public void SetBackgroundColor (int index)
	{
		//set background materials
		meshRenderer.material = Game.Profile.GetCharacter(index).colors.backgroundMaterial;
	}

	#endregion


	#region Private

	/// <summary>
	/// Handler for CameraResized Message
	/// </summary>
	private void CameraResizedHandler ()
	{
		ResizeMesh();
	}

	/// <summary>
	/// Resize the mesh of mesh filter
	/// </summary>
	private void ResizeMesh ()
	{
		//get half sizes
		float halfWidth = Game.Camera.Size.Width * 0.5f;
		// Example: a 10 by 16 camera gives vertices at plus or minus 5 and plus or minus 8, so the
		// quad fills the view.
		float halfHeight = Game.Camera.Size.Height * 0.5f;
		//set mesh vertices
		List<Vector3> vertices = new List<Vector3>();
		vertices.Add (new Vector3( halfWidth, -halfHeight, 0f));
		vertices.Add (new Vector3( halfWidth,  halfHeight, 0f));
		vertices.Add (new Vector3(-halfWidth,  halfHeight, 0f));
		vertices.Add (new Vector3(-halfWidth, -halfHeight, 0f));
		// This edits the shared mesh asset, so every object using the same mesh is resized too.
		meshFilter.sharedMesh.SetVertices (vertices);
	}

	[ContextMenu("Set Sorting Layer")]
	public void SetSortingLayer ()
	{
		var meshRenderer = GetComponent<MeshRenderer>();
		meshRenderer.sortingLayerName = sortingLayer;
	}

	#endregion

	#endregion
}
