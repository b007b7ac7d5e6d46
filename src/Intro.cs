/*
 * Drives the intro: StartAnimation fires the Animator's Start trigger, and the later steps bloom
 * and then collect the flower under slowed time before handing over to the intro menu.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class Intro : MonoBehaviour
{
    private const string START_TRIGGER = "Start";

    [SerializeField]
    protected Flower flower = null;

    [SerializeField]
    protected IntroMenu introMenu = null;

    public void StartAnimation()
    {
        GetComponent< Animator >().SetTrigger( START_TRIGGER );
    }

    public void BloomFlower()
    {
        Time.timeScale = 0.5f;
        flower.Bloom( false );
    }

    public void CollectFlower()
    {
        Time.timeScale = 0.75f;
        flower.AnimateCollect(false, false);
    }

    public void IntroEnded()
    {
        // Time.timeScale is global, so unless it is reset here the whole game keeps running at
        // 0.75 speed.
        Time.timeScale = 1f;
        introMenu.IntroEndedHandler();
    }
}
