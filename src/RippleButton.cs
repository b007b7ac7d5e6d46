using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Clicking shows a ripple image that grows and fades, then hides again; the ripple starts hidden
/// after Awake.
/// </summary>
[RequireComponent(typeof(Button))]
public class RippleButton : MonoBehaviour
{
    [SerializeField]
    protected Image ripple;

    protected Button button;
    [SerializeField]
    private float targetScale = 3;
    [SerializeField]
    private float scaleDuration = 0.3f;
    [SerializeField]
    private float fadeDuration = 0.28f;
    [SerializeField]
    private bool unscaledTime = true;

    protected virtual void Awake()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(ClickHandler);
        ripple.gameObject.SetActive(false);
    }

    private void ClickHandler()
    {
        ripple.gameObject.SetActive(true);
        ripple.transform.localScale = Vector3.one;
        // The ripple starts at the button image's current alpha, so a dimmed button gives a dimmed
        // ripple.
        ripple.color = ripple.color.SetA(button.image.color.a);
        // Only the scale tween resets the ripple on completion, so fadeDuration should not exceed
        // scaleDuration or the fade is cut short. A click before the last ripple ended kills its tweens.
        ripple.transform.DOKill();
        ripple.DOKill();
        ripple.transform.DOScale(new Vector3(targetScale, targetScale, targetScale), scaleDuration).SetEase(Ease.Linear).SetUpdate(UpdateType.Normal, unscaledTime).OnComplete(AnimationCompleteHandler);
        ripple.DOFade(0, fadeDuration).SetEase(Ease.OutSine).SetUpdate(UpdateType.Normal, unscaledTime);
    }

    private void AnimationCompleteHandler()
    {
        ripple.transform.localScale = Vector3.one;
        ripple.color = ripple.color.SetA(0);
        ripple.gameObject.SetActive(false);
    }
}
