/*
 * Toast that writes a flower count into its text before the base Toast shows it and fades it out.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlowersReceivedToast : Toast
{
    [SerializeField]
    private Text flowersText;

    public void Show(int flowers, float duration, float hideDuration)
    {
        flowersText.text = string.Empty + flowers;
        Show(duration, hideDuration);
    }
}
