/*
 * Plays a sequence of text slides, showing one at a time for DelayBetweenSlides seconds each, then
 * loads the scene at build index 1. The timer callback moves to the next index and restarts the
 * same timer for the next slide. Update drives the timer.
 */
using UnityEngine;
using UnityEngine.UI;
using BelveRio.Core;

public class SelnetorIntroScreen : MonoBehaviour
{
    public const int GAME_SCREEN_INDEX = 1;

    ActionTimer ScreenTimer;
    public float DelayBetweenSlides = 3.0f;
    public Text[] Slides;
    int current = 0;
    void SetCurrentSlide()
    {
        foreach (var slide in Slides)
        {
            slide.gameObject.SetActive(false);
        }

        Slides[current].gameObject.SetActive(true);
    }

	void Start()
	{
	    current = 0;
        SetCurrentSlide();

	    ScreenTimer = new ActionTimer(DelayBetweenSlides, () =>
	    {
	        ++current;
	        // With 3 slides, the third timeout sets current to 3, which loads the game scene
	        // instead of showing a slide.
	        if (current >= Slides.Length)
	        {
	            Application.LoadLevel(GAME_SCREEN_INDEX);
	        }
	        else
	        {
                SetCurrentSlide();
                ScreenTimer.Reset();
                ScreenTimer.Start();
	        }

	       
	    });
	    ScreenTimer.Start();
	}

    void Update()
    {

        ScreenTimer.Update();
    }
}
