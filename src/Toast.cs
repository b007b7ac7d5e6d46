using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class Toast : MonoBehaviour
{
    private CanvasGroup canvasGroup;

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        gameObject.SetActive(false);
    }

    public void Show(float duration, float hideDuration)
    {
        Debug.Log("show toast");
        // Alpha is reset on every call because the last fade left it at 0.
        canvasGroup.alpha = 1f;
        gameObject.SetActive(true);
        // Earlier fades are killed, so an older tween cannot hide a toast that was shown again.
        canvasGroup.DOKill();
        canvasGroup.DOFade(0f, hideDuration).SetDelay(duration).OnComplete(() => gameObject.SetActive(false));
    }

    public void Hide()
    {
        Debug.Log("hide toast");
    }
}
