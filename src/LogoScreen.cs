/*
 * Plays a one-time logo intro. The image scales from its authored scale to one over ZoomTime,
 * holds for HoldTime, then fades from white to clear over ZoomTime. After that the object
 * deactivates and OnFinished runs. A single ActionTimer serves all three phases: OnTimerFinished
 * moves the isZooming, isHolding and isFading flags forward and resets the timer's limit.
 */
using System;
using BelveRio.Core;
using UnityEngine;
using UnityEngine.UI;

public class LogoScreen : MonoBehaviour 
{
    public float ZoomTime = 4;
    public float HoldTime = 2;

    public RectTransform ImageToZoom;
    public RectTransform Background;
    public AudioSource ZoomFinishedSound;
    private bool isZooming;
    private bool isHolding;
    private bool isFading;

    private Graphic ImageGraphic;
    private ActionTimer timer;

    private Vector3 startScale;

    public Action OnFinished { get; set; }
    /// <summary>
    /// Static, so the value lasts across scene loads for the rest of the run. It is set only after
    /// the fade has finished.
    /// </summary>
    public static bool HasShown = false;


	// Use this for initialization
	void Start () 
    {
        startScale = ImageToZoom.localScale;
        ImageGraphic = ImageToZoom.GetComponent<Graphic>();

        timer = new ActionTimer(ZoomTime, OnTimerFinished);

        if (HasShown == false)
        {
            Background.gameObject.SetActive(true);
            ImageToZoom.gameObject.SetActive(true);

            timer.Start();
            isZooming = true;
        }
        else
        {
            // If the intro was already shown, the screen hides itself without starting the timer,
            // and OnFinished is not called.
            gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        timer.Update();

        if (timer.Enabled)
        {
            if (isZooming)
            {
                // At ratio 0.5 the image sits halfway between startScale and full scale.
                ImageToZoom.localScale = Vector3.Lerp(startScale, Vector3.one, timer.Ratio);
            }
            if (isFading)
            {
                ImageGraphic.color = Color.Lerp(Color.white, Color.clear, timer.Ratio);
            }
        }
	}

    private void OnTimerFinished()
    {

        if (isZooming)
        {
            timer.TimeLimit = HoldTime;
            timer.Reset();
            timer.Start();
            isZooming = false;
            isHolding = true;
            // Snaps to exactly full scale, which the last lerp frame may not have reached.
            ImageToZoom.localScale = Vector3.one;
            if (ZoomFinishedSound != null)
            {
                ZoomFinishedSound.Play();
            }
        }
        else if (isHolding)
        {
            timer.TimeLimit = ZoomTime;
            timer.Reset();
            timer.Start();
            isHolding = false;
            isFading = true;
        }
        else if (isFading)
        {
            gameObject.SetActive(false);
            HasShown = true;
            if (OnFinished != null)
            {
                OnFinished();
            }
        }
    }
}
