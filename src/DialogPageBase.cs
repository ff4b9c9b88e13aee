/*
 * Base for pages that list the lines of a talk part; a subclass picks the row type T and the
 * EditPage screen name. UiActivated reads the Talk from the "part" view data, creates a missing
 * Lines list, numbers each line by its position and binds the list. "add" sends a new blank line
 * to the edit screen through the "talkline" view data.
 */
using UnityEngine;
using System.Linq;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine.UI;
using Evlanix.StoryBuilder;

public abstract class DialogPageBase<T> : BindableListBase<T, TalkLine> 
    where T : MonoBehaviour
{
    public RectTransform EmptyDataLine;

    /// <summary>
    /// If the UI has just initialized
    /// </summary>
    private bool hasInitialized;
    protected Selnetor.SelnetorUI View;

    public abstract string EditPage { get; }
    public Talk TalkData { get; private set; }
    public StoryExportPart Data { get; private set; }
    
    // Use this for initialization
    public virtual void Start()
    {
        Init();
    }

    // Update is called once per frame
    public virtual void Update()
    {
    }

    #region Init
    public virtual void Init()
    {
        // Early out if already initialized
        if (hasInitialized)
            return;

        hasInitialized = true;
        View = new Selnetor.SelnetorUI(this);
        View.SetClickHandler("add", OnAddLineButtonClicked);
    }
    protected virtual void OnAddLineButtonClicked()
    {
        // A new line starts with TransportIndex -1, outside the 0..Count-1 range that
        // AssignIndicies gives listed lines. It also gets a placeholder name and EmotionID 1.
        TalkLine line = new TalkLine()
        {
            TransportIndex = -1,
            Text = string.Empty,
            CharacterName = "select character",
            EmotionID = 1
        };

        View.UI.SetViewData("talkline", line);
        View.UI.SwitchToScreen(EditPage);
    }
    #endregion

    #region UI Methods
    public virtual void UiActivated()
    {
        Init();
        Data = View.UI.GetViewData<StoryExportPart>("part");
        TalkData = Data.PartData as Talk;
        if (TalkData != null && TalkData.Lines == null) TalkData.Lines = new System.Collections.Generic.List<TalkLine>();
        AssignIndicies();
        BindList(TalkData.Lines);

        EmptyDataLine.gameObject.SetActive(TalkData.Lines.Count < 1);
    }

    public virtual void AssignIndicies()
    {
        if (TalkData != null)
        {
            // With three lines the indices become 0, 1 and 2. They are rebuilt on every
            // activation, so they follow the current order.
            for (int i = 0; i < TalkData.Lines.Count; i++)
            {
                TalkData.Lines[i].TransportIndex = i;
            }
        }
    }
    public virtual void UiDeactivated()
    {

    }
    #endregion
}
