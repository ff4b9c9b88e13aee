/*
 * Shows a sliding prompt for a picked-up item. ShowPrompt places the container at its start
 * position, fills in the name and shows it, and the wait timer holds it for WaitDuration. The
 * slide timer then moves it to endPos over AnimationDuration and hides it. Init must run before
 * ShowPrompt, since Init creates both timers.
 */
using UnityEngine;
using BelveRio.Core;
using UnityEngine.UI;

public class ItemPickUpPrompt : MonoBehaviour
{
    private Vector2 startPos = Vector2.zero;
    private Vector2 endPos;

    public Text ItemText;
    public RectTransform PromptContainer;

    public float AnimationDuration = 0.4f;
    public float WaitDuration = 0.6f;

    private ActionTimer timer;
    private ActionTimer waitTimer;

    private bool hasInitialized;

    private void OnTimerFinished()
    {
        PromptContainer.anchoredPosition = endPos;
        PromptContainer.gameObject.SetActive(false);
    }

    private void OnWaitTimerFinished()
    {
        timer.Reset();
        timer.Start();
    }

    public void ShowPrompt(string itemName)
    {
        waitTimer.Reset();
        waitTimer.Start();
        // Stopping the slide timer keeps Update from moving the container during the wait, and a
        // repeat call restarts the whole sequence from the start position.
        timer.Reset();
        timer.Stop();

        PromptContainer.anchoredPosition = startPos;
        ItemText.text = itemName;
        PromptContainer.gameObject.SetActive(true);
    }

    /// <summary>
    /// Start is called once before the first execution of Update after the MonoBehaviour is created.
    /// </summary>
    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    private void Update()
    {
        timer.Update();
        waitTimer.Update();
        if (timer.Enabled)
        {
            PromptContainer.anchoredPosition = Vector2.Lerp(startPos, endPos, timer.Ratio);
        }
    }

    public void Init()
    {
        if (hasInitialized == true)
            return;

        hasInitialized = true;

        timer = new ActionTimer(AnimationDuration, OnTimerFinished);
        waitTimer = new ActionTimer(WaitDuration, OnWaitTimerFinished);

        // The end point lies one container width to the left, so a 300-wide container slides to
        // (-300, 0).
        endPos = new Vector2(-PromptContainer.rect.width, 0);
        PromptContainer.gameObject.SetActive(false);
    }
}
