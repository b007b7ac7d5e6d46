/*
 * Registers itself as the global Game.GUI while alive and starts game preparation in Start.
 * Callers can show the curtain as a waitable coroutine or hide it.
 */
using System.Collections;
using CalviLin;
using UnityEngine;

public class GameUI : MonoBehaviour
{
    public Curtain curtain;

    private void Awake()
    {
        Game.GUI = this;
    }

    private void Start()
    {
        Game.Controller.PrepareGame();        
    }

    private void OnDestroy()
    {
        // Clears the global only if it still points here, so another instance that registered
        // itself is not wiped.
        if (Game.GUI == this)
        {
            Game.GUI = null;
        }
    }

    public IEnumerator ShowCurtain()
    {
        yield return StartCoroutine(curtain.Show());
    }

    public void HideCurtain()
    {
        curtain.Hide();
    }
}
