/*
 * Tracks time since the last reported player action. ReportAction stores the unscaled time and
 * arms the check. CheckIdle, started by StartCheck, tests every checkInterval seconds of unscaled
 * time and calls ResetByIdle once idleResetTime has passed since the last action. Each handler
 * method passes through to ReportAction.
 */
using System.Collections;
using UnityEngine;
using Prime31.MessageKit;

public class IdleManager : MonoBehaviour
{
    [SerializeField]
    private float idleResetTime;

    [SerializeField]
    private float checkInterval;

    private float lastActionTime;

    private bool checkActive;

    void Start()
    {
    }

    void OnDestroy()
    {
    }

    
    private void InputActionHandler(InputActionType inputActionType)
    {
        ReportAction();
    }

    private void PlayerActionHandler(PlayerActionType playerActionType)
    {
        ReportAction();
    }

    private void MenuActionHandler()
    {
        ReportAction();
    }

    private void PrepareGameHandler()
    {
		ReportAction();
    }

    private void StartCheck()
    {
        StartCoroutine(CheckIdle(checkInterval));
    }

    private IEnumerator CheckIdle(float interval)
    {
        WaitForEndOfFrame frameWait = new WaitForEndOfFrame();
        // Unscaled time keeps the idle count running while the game is paused at timeScale 0.
        float checkTime = Time.unscaledTime + interval;

        while (true)
        {
            if (Time.unscaledTime > checkTime)
            {
                checkTime = Time.unscaledTime + interval;

                // Nothing fires before the first ReportAction, since checkActive starts false.
                // Example: with idleResetTime 60 and a last action at 100 s, the first check after
                // 160 s calls ResetByIdle, and every later check calls it again until a new
                // action.
                if (checkActive && lastActionTime + idleResetTime < Time.unscaledTime)
                {
                    ResetByIdle();
                }
            }
            
			// Runs once per frame and never leaves the loop by itself.
			yield return frameWait;
		}
    }

    private void ResetByIdle()
    {
    }

    public void ReportAction()
    {
        lastActionTime = Time.unscaledTime;
        checkActive = true;
    }
}
