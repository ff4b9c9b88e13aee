/*
 * Side app menu that slides MenuScreen in from the left and back out, animated by an ActionTimer
 * lasting MenuAnimationSpeed. Open and close requests are ignored while a slide runs. Update ticks
 * the timer and lerps the position by its Ratio. The completion callback snaps to the end, ends
 * the transition, and deactivates the object after a close. Init wires the "load" button to
 * refresh the List screen's ShoppingListPage from the web, and the backing button to close the
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;
using Selnetor;
using Selnetor.StoryBuilder.Views;
using BelveRio.Core;
using System.Collections.Generic;

public class ShoppingListAppMenu : MonoBehaviour
{
    public RectTransform StoryBuilderOptions;
    public RectTransform GameOptions;
    public Button MenuBacking;
    private bool hasInitialized = false;
    public Image Background;

    private SelnetorUI View;
    public RectTransform MenuScreen;
    ActionTimer MenuAnimationTimer;
    public float MenuAnimationSpeed = 2f;

    private Vector2 menuStartPos = new Vector2(0,0);
    private Vector2 menuEndPos = new Vector2(0, 0);

    private void Start()
    {
            Init();
    }

    void Update()
    {
        UpdateMenuAnimation();
    }

    public void Init()
    {
        if (hasInitialized)
        {
            return;
        }
        hasInitialized = true;
        View = new SelnetorUI(this);

        // The duration is captured here, so changing MenuAnimationSpeed after Init has no effect.
        MenuAnimationTimer = new ActionTimer(this.MenuAnimationSpeed, OnMenuAnimationComplete);
        MenuAnimationTimer.AccurateMode = true;

        View.SetClickHandler("load", true, () =>
            {
                var page = View.UI.GetScreenByName("List").GetComponent<ShoppingListPage>();
                page.LoadData();
                View.UI.CloseAppMenu();
            });

        MenuBacking.onClick.AddListener(() =>
        {
            CloseAppMenu();
        });
    }


    public void UiActivated()
    {
        Init();
    }

    public void UiDeactivated()
    {

    }


    public bool IsMenuTransitioning { get; private set; }
    public bool IsMenuTransitionOpen { get; private set; }

    private void StartMenuTimer()
    {
        this.MenuAnimationTimer.Reset();
        MenuAnimationTimer.Start();
        this.IsMenuTransitioning = true;
    }

    public void OpenAppMenu()
    {
        if (this.IsMenuTransitioning)
        {
            return;
        }
        this.gameObject.SetActive(true);
        this.UiActivated();
        this.IsMenuTransitionOpen = true;
        // Starts one MenuScreen width to the left so the panel slides in to 0.
        this.menuStartPos = new Vector2(-this.MenuScreen.rect.width, 0);
        this.menuEndPos = new Vector2(0, 0);
        this.MenuScreen.anchoredPosition = this.menuStartPos;
        StartMenuTimer();
        this.Background.gameObject.SetActive(true);
    }



    public void CloseAppMenu()
    {
        if (this.IsMenuTransitioning)
        {
            return;
        }

        StartMenuTimer();
        this.IsMenuTransitionOpen = false;
        this.menuStartPos = new Vector2(0, 0);
        this.menuEndPos = new Vector2(-this.MenuScreen.rect.width, 0);
        this.MenuScreen.anchoredPosition = this.menuStartPos;
        // The background hides immediately while the panel is still sliding out.
        this.Background.gameObject.SetActive(false);
    }

    void UpdateMenuAnimation()
    {
        this.MenuAnimationTimer.Update();
        if (this.IsMenuTransitioning)
        {
            // Vector2.Lerp clamps its factor to 0..1.
            this.MenuScreen.anchoredPosition = Vector2.Lerp(menuStartPos, menuEndPos, this.MenuAnimationTimer.Ratio);
        }
    }

    private void OnMenuAnimationComplete()
    {
        if(!this.IsMenuTransitionOpen)
        {
            // Only a close deactivates the menu; an open leaves it active.
            this.gameObject.SetActive(false);
        }
        this.MenuScreen.anchoredPosition = this.menuEndPos;
        this.IsMenuTransitioning = false;
    }
}
