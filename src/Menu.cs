/*
 * Base for menus. It runs an action after a delay and can optionally raise the animating flag
 * meanwhile, so subclasses ignore input until the action has run.
 */
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour
{
	protected delegate void Action();
	
	protected bool animating;
	
	protected void InvokeDelayed(float delay, Action action, bool updateAnimating = true)
	{
		StartCoroutine(InvokeDelayedCoroutine(delay, action, updateAnimating));
	}

	protected IEnumerator InvokeDelayedCoroutine(float delay, Action action, bool updateAnimating = true)
	{
		if (updateAnimating)
		{
			animating = true;
		}

		// Unscaled time keeps the delay counting while Time.timeScale is zero. A delay of 0 runs
		// the action without waiting a frame.
		float invokeTime = Time.unscaledTime + delay;
		WaitForEndOfFrame endFrame = new WaitForEndOfFrame();
		
		while (Time.unscaledTime < invokeTime)
		{
			yield return endFrame;
		}
		
		action();
		
		if (updateAnimating)
		{
			animating = false;
		}
	}
}
