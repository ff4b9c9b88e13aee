/*
 * Modal list for moving the hero back to an earlier recorded position. Activation fills the list
 * from the level context's per-minute positions. Tapping an entry moves the hero, closes the modal
 * and menus, and returns to gameplay mode.
 */
using System;
using BelveRio.Core;
using System.Collections.Generic;
using Evlanix.StoryBuilder;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine;
using UnityEngine.SceneManagement;
using Selnetor;

public class PlayerPositionRestore : MonoBehaviour
{
    public static Action<StoryPartType> OnSelected { get; set; }

    public ScrollableItemList scrollList;
    private bool hasInitialized;

    private LevelContext context { get; set; }
    private SelnetorUI View { get; set; }

    public PlayerPositionRestore()
    {
    }

    public void Start()
    {
        Init();
    }

    public void Init()
    {
        if (hasInitialized) { return; }
        hasInitialized = true;

        View = new SelnetorUI(this);
        context = LevelContext.Current;

        scrollList.BindableList.OnItemClicked = (BindableListItem item) =>
        {
            // The value is the 1-based entry number bound in LoadData, cast back from the item.
            int ix = (int)item.Value;

            PlayerUtility.Hero.transform.position = context.RestorePlayerPosition(ix);

            View.UI.CloseModalScreen("RestorePosition");
            View.UI.Mode = UIScreenManager.UiMode.GamePlay;
            View.UI.CloseAppMenu();
            View.UI.ClosePageRequirements();
        };
    }

    public void UiActivated()
    {
        Init();
        LoadData();
    }

    public void LoadData()
    {
        List<int> data = new List<int>();

        if (context.PlayerMinutePositions != null)
        {
            // Entry i becomes i + 1, so three stored positions give the rows "1 minute ago", "2
            // minutes ago" and "3 minutes ago".
            for (int i = 0; i < context.PlayerMinutePositions.Count; i++)
            {
                data.Add(i + 1);
            }
        }

        if (data.Count > 0)
        {
            scrollList.BindableList.BindList<int>(data, x => string.Format("{0} minute{1} ago", x, x > 1 ? "s" : string.Empty), x => x);
        }
        else
        {
            // With no stored positions, one "start position" row with value 1 is shown, so tapping
            // it still calls RestorePlayerPosition(1).
            scrollList.BindableList.BindList<int>(new List<int>() { 1 }, x => "start position", x => x);
        }
    }
}
