/*
 * Holds the two line managers found in children and runs a timed freeze. Freeze sets
 * Time.timeScale to 0 and switches a small state machine to FreezeState. LateUpdate ticks that
 * state with unscaled time until the delay has passed, and the state then sets timeScale back to 1
 * and returns to the empty state.
 */
using UnityEngine;
using Prime31.StateKit;
using CalviLin;

public class EffectsManager : MonoBehaviour
{
    public BackgroundLinesManager BackgroundLines { get; private set; }

    public HeightLinesManager HeightLines { get; private set; }

	private SKStateMachine<EffectsManager> freezeStateMachine;

	private float freezeStartTime;

	private float freezeDelay;

	void Awake()
	{
		BackgroundLines = GetComponentInChildren<BackgroundLinesManager>();
        HeightLines = GetComponentInChildren<HeightLinesManager>();

		freezeStateMachine = new SKStateMachine<EffectsManager>(this, new EmptyState());
		freezeStateMachine.addState(new FreezeState());
	}

	void LateUpdate()
	{
		// Unscaled time is needed because the freeze sets timeScale to 0, which stops scaled time.
		freezeStateMachine.update(Time.unscaledDeltaTime);
	}

    public void Freeze(float delay)
	{
		// A zero or negative delay does nothing and leaves timeScale untouched.
		if (delay <= 0)
		{
			return;
		}

		Game.Level.CanActivateLevel();

		freezeDelay = delay;

		freezeStartTime = Time.unscaledTime;

        SetFreeze(true);

		freezeStateMachine.changeState<FreezeState>();
	}

	private void SetFreeze(bool freeze)
	{
		// Unfreezing always sets 1, not whatever scale was in use before the freeze.
		Time.timeScale = freeze ? 0 : 1;
	}

	class EmptyState : SKState<EffectsManager>
	{
		public override void update(float deltaTime)
		{

		}
	}

	class FreezeState : SKState<EffectsManager>
	{
		public override void update(float deltaTime)
		{
			if (Time.unscaledTime > _context.freezeStartTime + _context.freezeDelay)
			{
				_context.SetFreeze(false);

				_context.freezeStateMachine.changeState<EmptyState>();
			}
		}
	}
}
