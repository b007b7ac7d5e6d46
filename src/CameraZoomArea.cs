/*
 * Widens the camera to 1.2 times its start width while the camera's bottom edge is above this
 * object. A coroutine checks this once a second and switches between two states, one that holds
 * the zoom and one that does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31.StateKit;
using CalviLin;

public class CameraZoomArea : MonoBehaviour
{
	private class ActiveState : SKState <CameraZoomArea>
	{
		private float baseWidth;

		public override void begin()
		{
			// The start width, so areas never widen on one another and leaving restores it.
			baseWidth = Game.Camera.startWidth;
		}

		public override void update(float deltaTime)
		{
			// This runs every frame, but CameraSize.Width returns early on an unchanged value, so
			// CameraResized is posted only when the width actually changes.
			Game.Camera.Size.Width = baseWidth * 1.2f;
		}

		public override void end()
		{
			Game.Camera.Size.Width = baseWidth;
		}
	}

	private class EmptyState : SKState <CameraZoomArea>
	{
		public override void update(float deltaTime)
		{
			return;
		}
	}
	


	private SKStateMachine<CameraZoomArea> stateMachine;



	private void Start ()
	{
		//init
		stateMachine = new SKStateMachine<CameraZoomArea>(this, new EmptyState());
		stateMachine.addState(new ActiveState());
		StartCoroutine(CheckCameraPosition(1f));
	}

	private IEnumerator CheckCameraPosition (float interval)
	{
		WaitForSeconds wait = new WaitForSeconds(interval);
		while (true)
		{
			yield return wait;
			// A camera at y 10 with height 20 has its bottom at 0, so an area at y -1 has been
			// passed and the zoom turns on.
			float cameraBottom = Game.Camera.Rigidbody2D.position.y - (Game.Camera.Size.Height * 0.5f);
			bool higherThanZoom = cameraBottom > this.transform.position.y;
			if (higherThanZoom)
				stateMachine.changeState<ActiveState>();
			else
				stateMachine.changeState<EmptyState>();
		}
	}

	/// <summary>
	/// The area goes with its level, and the zoom ends with it.
	/// </summary>
	private void OnDestroy ()
	{
		stateMachine.changeState<EmptyState>();
	}

	private void Update ()
	{
		stateMachine.update(Time.deltaTime);
	}
}
