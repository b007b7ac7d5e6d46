using UnityEngine;
using CalviLin;
using Prime31.MessageKit;

/// <summary>
/// Represets background stars, used when night background is selected
/// </summary>
public class BackgroundStars : Initializable
{
	#region Variables

	/// <summary>
	/// Normal stars prefab
	/// </summary>
	[SerializeField]
	private GameObject starsPrefab;
	/// <summary>
	/// Shooting stars prefab
	/// </summary>
	[SerializeField]
	private GameObject shootingStarsPrefab;

	/// <summary>
	/// ParticleSystem component of the normal stars
	/// </summary>
	private ParticleSystem starsParticles;
	/// <summary>
	/// ParticleSystem component of the shooting stars
	/// </summary>
	private ParticleSystem shootingStarsParticles;

	#endregion


	#region Methods

	#region Public

	/// <summary>
	/// Both prefabs are spawned as children so their local positions follow this transform.
	/// </summary>
	public override void Initialize ()
	{
		//instantiate prefabs
		GameObject starsGO = Instantiate (starsPrefab, transform);
		GameObject shootingStarsGO = Instantiate (shootingStarsPrefab, transform);
		//get references
		starsParticles = starsGO.GetComponent <ParticleSystem>();
		shootingStarsParticles = shootingStarsGO.GetComponent <ParticleSystem>();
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

	#endregion


	#region Private

	/// <summary>
	/// Handler for CameraResized message
	/// </summary>
	private void CameraResizedHandler ()
	{
		ResizeStars();
		ResizeShootingStars();
	}

	/// <summary>
	/// Sets the stars system dimensions
	/// </summary>
	private void ResizeStars ()
	{
		ParticleSystem.ShapeModule shape = starsParticles.shape;
		// Stars cover the full width and the top 85% of the height; the flat z scale keeps the
		// emitter a sheet.
		shape.scale = new Vector3 (Game.Camera.Size.Width, Game.Camera.Size.Height * 0.85f, 0.1f);
		// Raising by 7.5% of the height centers the 85% band at the top, e.g. height 20 gives a
		// band 17 tall centered 1.5 up, from -7 to 10.
		starsParticles.transform.localPosition = starsParticles.transform.localPosition.SetY (Game.Camera.Size.Height * 0.075f);
	}

	/// <summary>
	/// Sets the shooting stars system dimensions
	/// </summary>
	private void ResizeShootingStars ()
	{
		ParticleSystem.ShapeModule shape = shootingStarsParticles.shape;
		// Shooting stars use 75% of the width and 60% of the height.
		shape.scale = new Vector3 (Game.Camera.Size.Width * 0.75f, Game.Camera.Size.Height * 0.6f, 0.1f);
		// Shifted right by 12.5% of the width and up 30%, e.g. width 8 and height 20 give an x of
		// 1 and a y of 6, so the 6 by 12 area runs from -2 to 4 across and from 0 to 12 up.
		shootingStarsParticles.transform.localPosition = shootingStarsParticles.transform.localPosition.SetXY ((Game.Camera.Size.Width * 0.125f), Game.Camera.Size.Height * 0.3f);
	}

	#endregion

	#endregion
}
