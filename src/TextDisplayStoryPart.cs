/*
 * Plays a story part as a sequence of narration or dialog lines on the scene's
 * StoryDisplayController, advancing one line per tap. ActivateStoryPart starts at the first line,
 * and each display's tap callback calls OnNext. After the last line, EndPart hides everything,
 * restores the player camera and time scale, signals completion and exchanges inventory items. For
 * dialog, a talk camera can frame the speaking character while time is all but stopped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TordaVik.StoryBuilder;
using Evlanix.StoryBuilder.Data.StoryParts;

public class TextDisplayStoryPart : MonoBehaviour, IGameStoryPart
{
    /// <summary>
    /// True from ActivateStoryPart until EndPart, and shared by all instances.
    /// </summary>
    public static bool IsShowing { get; private set; }

    public StoryLoader Story { get; set; }
    public StoryPartInventoryHelper Inventory { get; set; }

    public bool IsNarration = false;

    public List<TextPartInfo> LoadedParts = new List<TextPartInfo>();

    int currentIndex = 0;
    public Camera PlayerCamera { get; private set; }

    public float CamDistanceFromHead = 3f;
    public float CamVerticalOffsetFromHead = 0.18f;

    public Camera TalkCam;

    private StoryDisplayController _instance;
    /// <summary>
    /// Finds the controller on first use and caches it. A new search runs only while the cached
    /// reference is null, which Unity's null check also reports for a destroyed object.
    /// </summary>
    StoryDisplayController StoryDisplay
    {
        get
        {
            if (_instance != null)
                return _instance;

            _instance = FindObjectOfType<StoryDisplayController>();

            return _instance;
        }
    }

    public void AddTalk(string characterName, string text, string imagePath, int emotion)
    {
        LoadedParts.Add(new TextPartInfo { CharacterImagePath = imagePath, CharacterName = characterName, Text = text, EmotionId = emotion });
    }

    public void OnNext()
    {
        currentIndex++;
        // With three lines, taps move the index from 0 to 1 to 2, and the third tap reaches 3 and
        // ends the part.
        if (currentIndex >= this.LoadedParts.Count)
        {
            this.EndPart();
        }
        else
        {
            SetDataForCurrentIndex();
        }
    }

    private void EndPart()
    {
        this.gameObject.SetActive(false);
        this.StoryDisplay.ClearDisplays();

        if (TalkCam != null)
        {
            TalkCam.gameObject.SetActive(false);
        }
        gameObject.SetActive(false);
        SetCameraActive(PlayerCamera);

        // Undoes the near-zero time scale that is set while lines are shown.
        Time.timeScale = 1f;
        TextDisplayStoryPart.IsShowing = false;

        this.OnStoryPartComplete(this);

        // Completion is signalled before the player's items are taken and given.
        bool itemsTaken;
        this.Inventory.TakeItemsFromPlayer(out itemsTaken);

        this.Inventory.GiveItemsToPlayer();
    }

    public void SetCameraActive(Camera cam)
    {
        // FindObjectsOfType returns only cameras on active objects, so inactive ones are left
        // untouched.
        Camera[] cams = FindObjectsOfType<Camera>();
        foreach (Camera c in cams)
        {
            c.enabled = false;
        }
        cam.enabled = true;
    }

    private Vector3 RandomVector(float mult)
    {
        // Each component is drawn from 0 to 1, so the offset is never negative: RandomVector(0.4f)
        // moves each axis by 0 to 0.4.
        return new Vector3(
              UnityEngine.Random.Range(0f, 1f),
              UnityEngine.Random.Range(0f, 1f),
              UnityEngine.Random.Range(0f, 1f)
            ) * mult;
    }

    private void SetDataForCurrentIndex()
    {
        if (IsNarration)
        {
            StoryDisplay.SetNarration(this.LoadedParts[currentIndex].Text);
            // Reassigned for every line, so each tap on the display advances through OnNext.
            StoryDisplay.NarrationTapped = this.OnNext;
        }
        else
        {
            StoryDisplay.SetDialog(LoadedParts[currentIndex].CharacterName, LoadedParts[currentIndex].Text);
            StoryDisplay.DialogTapped = this.OnNext;

            // The talk camera is used only when the story has a character with this name;
            // otherwise the player camera is active.
            if (TalkCam != null && Story != null && Story.HasCharacter(LoadedParts[currentIndex].CharacterName))
            {
                var character = Story.GetCharacter(LoadedParts[currentIndex].CharacterName);

                character.SetEmotion((Evlanix.StoryBuilder.StoryParts.CharacterEmotions)LoadedParts[currentIndex].EmotionId);

                // Get eyes base position and head position base
                var eyes = character.GetPart(Selnetor.BodyParts.Eyes);
                var head = character.GetHead();

                // Get direction of eyes, position the camera to look forward and outwards
                var forward = head.transform.forward;
                forward = -forward;
                // The camera sits CamDistanceFromHead units along the head's negative forward
                // axis, shifted by 0 to 0.4 on each axis.
                Vector3 camPos = character.GetHead().transform.position + forward * CamDistanceFromHead + RandomVector(.4f);
                Vector3 headPos = head.transform.position + RandomVector(0.2f);

                // Adjust all

                TalkCam.transform.position = camPos;
                TalkCam.transform.LookAt(headPos);
                TalkCam.gameObject.SetActive(true);

                if (eyes != null)
                {

                    var eyesInScreen = (Vector2)TalkCam.WorldToScreenPoint(eyes.transform.position);

                    // The target is 68% of the screen height, for example 734.4 pixels on a screen
                    // 1080 pixels high. Screen y grows upward from the bottom.
                    var height = Screen.height * .68f;
                    // Look down
                    if (eyesInScreen.y > height)
                    {
                        // Each pass pitches the camera 5 degrees about its local x axis and
                        // measures again, until the eyes are no longer above the target.
                        while (eyesInScreen.y > height)
                        {
                            TalkCam.transform.localRotation = TalkCam.transform.localRotation * Quaternion.Euler(new Vector3(-5, 0, 0));
                            eyesInScreen = (Vector2)TalkCam.WorldToScreenPoint(eyes.transform.position);
                            Write.Format("adjust {0}", TalkCam.transform.localRotation.eulerAngles);
                        }
                    }
                    else
                    {
                        // Look up
                        while (eyesInScreen.y < height)
                        {
                            TalkCam.transform.localRotation = TalkCam.transform.localRotation * Quaternion.Euler(new Vector3(5, 0, 0));
                            eyesInScreen = (Vector2)TalkCam.WorldToScreenPoint(eyes.transform.position);
                            Write.Format("adjust {0}", TalkCam.transform.localRotation.eulerAngles);
                        }
                    }
                }

                SetCameraActive(TalkCam);
            }
            else if (TalkCam != null)
            {
                SetCameraActive(PlayerCamera);
            }
        }

        // A near-zero time scale all but freezes time-based gameplay while the line is shown,
        // without setting it to exactly zero.
        Time.timeScale = 0.0000001f;

    }

    public void ActivateStoryPart(StoryExport story)
    {
        TextDisplayStoryPart.IsShowing = true;
        PlayerCamera = BelveRio.Core.PlayerUtility.Current.GetComponentInChildren<Camera>();
        this.gameObject.SetActive(true);
        this.currentIndex = 0;

        // With no lines the part ends at once, still firing completion and the inventory exchange.
        if (LoadedParts.Count < 1)
        {
            Debug.Log("less than one");
            this.EndPart();
            return;
        }

        SetDataForCurrentIndex();
    }

    public Action<IGameStoryPart> OnStoryPartComplete { get; set; }



    public void Reset()
    {
        this.currentIndex = 0;
    }


    public class TextPartInfo
    {
        public string Text { get; set; }
        public string CharacterName { get; set; }
        public string CharacterImagePath { get; set; }
        public int EmotionId { get; set; }
    }
}
