/*
 * Shows rows of option buttons, each row being the SimpleEventButtons under one Transform, and
 * writes each click straight into XmasGameOptions.Instance. Init gathers the rows once and
 * attaches a click handler to every button. BindSettings then highlights the button that matches
 * each current value, on Start and on every later Activate. Closing saves through
 * XmasSettingsLoader, pushes the difficulty to every difficulty-aware object if it was clicked,
 * and finally calls OnCloseRequest so the owner can switch pages.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using BelveRio.Core;

public class xmasOptionsPage : PointAndClickPage
{
    public Transform DifficultyButtons;
    public Transform InvertYButtons;
    public Transform LookSensitivityButtons;
    public Transform LookSmoothButtons;
    public Transform MusicButtons;
    public Transform SfxButtons;
    public SimpleEventButton ExitButton;

    private SimpleEventButton[] _difficultyButtons;
    private SimpleEventButton[] _invertYButtons;
    private SimpleEventButton[] _lookSensitivityButtons;
    private SimpleEventButton[] _lookSmoothButtons;
    private SimpleEventButton[] _musicButtons;
    private SimpleEventButton[] _sfxButtons;

    public System.Action OnCloseRequest { get; set; }

    private XmasSettingsLoader settingsLoader;
    private SharedSoundManager sharedSounds;
    /// <summary>
    /// Set by any difficulty click and cleared on close, so ApplyDifficulty runs at most once per
    /// visit to the page.
    /// </summary>
    private bool difficultyChanged = false;

	public xmasOptionsPage() {}

    public override void Activate()
    {
        base.Activate();
        // Before Init the button arrays are null, so in that case binding waits for Start.
        if (HasInit)
        {
            BindSettings();
        }
    }
    private void BindSettings()
    {
        // Difficulty is used directly as a button index, so it must be below the number of
        // difficulty buttons.
        SetIndex(_difficultyButtons, XmasGameOptions.Instance.Difficulty);

        // The first invert button stands for inverted.
        SetIndex(_invertYButtons, XmasGameOptions.Instance.InvertY ? 0 : 1);

        SetValue(_lookSensitivityButtons, XmasGameOptions.Instance.LookSensitivity);
        SetValue(_lookSmoothButtons, XmasGameOptions.Instance.LookSmoothing);
        SetValue(_musicButtons, XmasGameOptions.Instance.MusicVolume);
        SetValue(_sfxButtons, XmasGameOptions.Instance.SFXVolume);
    }

    public Color SelectionColor = Color.yellow;
    public Color NormalColor = Color.black;

    private void SetSelected(SimpleEventButton[] list, SimpleEventButton selected)
    {
        foreach (SimpleEventButton button in list)
        {
            // Buttons are compared by reference, so only the chosen button gets SelectionColor and
            // every other button in the row is reset to NormalColor.
            SetButtonColor(button, button == selected ? SelectionColor : NormalColor);
        }
    }
    private void SetButtonColor(SimpleEventButton b, Color color)
    {
        // Unity's GetComponentInChildren checks the button's own object before its children.
        Graphic gb = b.GetComponentInChildren<Graphic>();
        if (gb != null)
        {
            gb.color = color;
        }
        else
        {
            Graphic bt = b.GetComponent<Graphic>();
            if (bt != null)
            {
                bt.color = color;
            }
        }
    }

    void Start()
    {
        Init();
        // do any 'start-once' things here
        BindSettings();
    }

    void Update()
    {
    }

    public override void Init()
    {
        // Init is public and also called from Start; this guard keeps the buttons gathered and the
        // handlers attached only once.
        if (HasInit) return;
        base.Init();

        sharedSounds = SharedSoundManager.GetCurrent();

        // CloseSettings saves through this reference, so a XmasSettingsLoader must be in the scene
        // when Init runs.
        settingsLoader = FindObjectOfType<XmasSettingsLoader>();

        _difficultyButtons = GetButtons(DifficultyButtons);
        _invertYButtons = GetButtons(InvertYButtons);
        _lookSensitivityButtons = GetButtons(LookSensitivityButtons);
        _lookSmoothButtons = GetButtons(LookSmoothButtons);
        _musicButtons = GetButtons(MusicButtons);
        _sfxButtons = GetButtons(SfxButtons);

        // ClickHandler is assigned rather than added, so each button ends up with only the handler
        // set here.
        SubscribeToDifficulty(_difficultyButtons);
        SubscribeToInvert(_invertYButtons);
        SubscribeToRatioSetting(_lookSensitivityButtons, x =>
        {
            XmasGameOptions.Instance.LookSensitivity = x;
        });
        SubscribeToRatioSetting(_lookSmoothButtons, x =>
        {
            XmasGameOptions.Instance.LookSmoothing = x;
        });
        SubscribeToRatioSetting(_musicButtons, x =>
        {
            XmasGameOptions.Instance.MusicVolume = x;
        });
        SubscribeToRatioSetting(_sfxButtons, x =>
        {
            XmasGameOptions.Instance.SFXVolume = x;
        });

        ExitButton.ClickHandler = x =>
        {
            sharedSounds.Play("Button");
            CloseSettings();
        };
    }

    private void SetIndex(SimpleEventButton[] buttons, int index)
    {
        SetSelected(buttons, buttons[index]);
    }
    private void SetValue(SimpleEventButton[] buttons, float value)
    {
        // Example with 5 buttons: 0.5 gives 2.5 and so index 2, 1.0 gives 5 and is clamped to 4,
        // and 0 gives index 0.
        float pick = buttons.Length * value;
        int index = (int)pick;
        index = Mathf.Clamp(index, 0, buttons.Length - 1);

        SetSelected(buttons, buttons[index]);
    }

    private void CloseSettings()
    {
        //save current options
        settingsLoader.SaveSettings();

        // Options are saved before the difficulty is applied and before the owner is told to close
        // the page.
        if (difficultyChanged)
        {
            difficultyChanged = false;
            //set difficulty for all objects
            ApplyDifficulty();
        }

        if (OnCloseRequest != null)
        {
            OnCloseRequest();
        }
    }

    private void SubscribeToDifficulty(SimpleEventButton[] buttons)
    {
        foreach (SimpleEventButton b in buttons)
        {
            b.ClickHandler = (x) =>
            {
                // The button's position in its row becomes the difficulty value.
                XmasGameOptions.Instance.Difficulty = IndexOf(x, _difficultyButtons);
                Debug.Log(XmasGameOptions.Instance.Difficulty);
                SetSelected(_difficultyButtons, x);
                difficultyChanged = true;
                sharedSounds.Play("Button");
            };
        }
    }
    private void SubscribeToInvert(SimpleEventButton[] buttons)
    {
        foreach (SimpleEventButton b in buttons)
        {
            b.ClickHandler = (x) =>
            {
                XmasGameOptions.Instance.InvertY = IndexOf(x, _invertYButtons) == 0;
                Debug.Log(XmasGameOptions.Instance.InvertY);
                SetSelected(_invertYButtons, x);
                sharedSounds.Play("Button");
            };
        }
    }
    private void SubscribeToRatioSetting(SimpleEventButton[] buttons, Action<float> setter)
    {
        foreach (SimpleEventButton b in buttons)
        {
            b.ClickHandler = (x) =>
            {
                // Button i stores i divided by the row length, so with 5 buttons the values are 0,
                // 0.2, 0.4, 0.6 and 0.8, never 1; SetValue maps each of these back to the same
                // button.
                int index = IndexOf(x, buttons);
                if (index == 0)
                {
                    setter(0);
                }
                else
                {
                    setter(((float)index / (float)buttons.Length));
                }

                SetSelected(buttons, x);
                sharedSounds.Play("Button");
            };
        }
    }

    public void ApplyDifficulty()
    {
        int diff = XmasGameOptions.Instance.Difficulty;
        List<IDifficultySettable> Setters = new List<IDifficultySettable>();

        // FindObjectsOfType returns only active objects, so inactive NPCs keep their earlier
        // difficulty.
        NpcCore[] allNpcs = FindObjectsOfType<NpcCore>();
        HeroDifficultyHealthSetter hero = FindObjectOfType<HeroDifficultyHealthSetter>();
        fpsShooterHealth healthRegen = FindObjectOfType<fpsShooterHealth>();

        if (allNpcs != null && allNpcs.Length > 0)
        {
            // NpcCore is an IDifficultySettable, which lets the NPCs join the same list as the
            // hero and regen setters.
            Setters.AddRange(allNpcs);
        }
        if(hero != null)
        {
            Setters.Add(hero);
        }
        if(healthRegen != null)
        {
            Setters.Add(healthRegen);
        }

        if (Setters != null)
        {
            foreach (IDifficultySettable obj in Setters)
            {
                if (obj != null)
                {
                    // Every collected object receives the same difficulty index taken from the
                    // options.
                    obj.SetDifficulty(diff);
                }
            }
        }
    }
}
