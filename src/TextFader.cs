/*
 * Fades a Text in or out over half a second on unscaled time. It tracks one tween, so a new call
 * completes the running one first. Hiding deactivates the object when the fade ends, and Reset
 * makes the text fully opaque.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextFader : MonoBehaviour
{
    private Text text;
    private Tweener fadeTween;

    private void Awake()
    {
        text = GetComponent<Text>();
    }

    public void Reset()
    {
        if (fadeTween != null)
        {
            // Kill(true) completes the tween, so its end alpha and any OnComplete apply before the
            // reset.
            fadeTween.Kill(true);
            fadeTween = null;
        }
        text.color = text.color.SetA(1);
    }

    public void Show()
    {
        if (fadeTween != null)
        {
            // Completing a running hide fires HideCompleteHandler, which deactivates the object;
            // the SetActive below turns it back on.
            fadeTween.Kill(true);
            fadeTween = null;
        }
        gameObject.SetActive(true);
        fadeTween = text.DOFade(1f, 0.5f).SetUpdate(UpdateType.Normal, true);
    }

    public void Hide()
    {
        if (fadeTween != null)
        {
            fadeTween.Kill(true);
            fadeTween = null;
        }
        fadeTween = text.DOFade(0f, 0.5f).SetUpdate(UpdateType.Normal, true).OnComplete(HideCompleteHandler);
    }

    private void HideCompleteHandler()
    {
        fadeTween = null;
        gameObject.SetActive(false);
    }
}
