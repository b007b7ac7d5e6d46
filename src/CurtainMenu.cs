/*
 * Base for menus that appear and leave behind a curtain. Awake activates the curtain, Start opens
 * it, and HideAndInvoke covers the screen before running a navigation action.
 */
using System.Collections;
using UnityEngine;

public class CurtainMenu : Menu
{
    [SerializeField]
    protected Curtain curtain;

    protected virtual void Awake()
    {
        curtain.gameObject.SetActive(true);
    }

    protected virtual void Start()
    {
        animating = false;
        curtain.Hide();
    }

    protected IEnumerator HideAndInvoke(Action action)
    {
        // The flag stays set until the curtain has fully closed, which blocks input in derived
        // menus that check it.
        animating = true;
        OnHiding();
        yield return curtain.Show();
        animating = false;
        OnHidden();
        action();
    }

    protected virtual void OnHidden()
    {
    }

    protected virtual void OnHiding()
    {
    }
}
