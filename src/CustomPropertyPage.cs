/*
 * Lists the properties of a custom part and opens the edit screen for one of them or for a new
 * entry. UiActivated copies each StringKeyVal into a KeyVal for display, replacing a null Value
 * with an empty string, and binds the list. The editor learns which entry to change only from the
 * key placed in "custom-propname".
 */
using UnityEngine;
using System.Linq;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine.UI;
using Evlanix.StoryBuilder;
using System.Collections.Generic;

public class CustomPropertyPage : BindableListBase<CustomPropertyPageDisplayItem, KeyVal>
{
    private StoryExportPart Data;
    private CustomAction SpecificPart;

    /// <summary>
    /// If the UI has just initialized
    /// </summary>
    private bool hasInitialized;
    protected Selnetor.SelnetorUI View;

    // Use this for initialization
    public virtual void Start()
    {
        Init();
    }
    

    #region Init
    public virtual void Init()
    {
        // Early out if already initialized
        if (hasInitialized)
            return;

        hasInitialized = true;
        View = new Selnetor.SelnetorUI(this);
        View.SetClickHandler("add", () =>
        {
            // Null here tells the edit page to start blank and append a new property on save.
            View.UI.SetViewData("custom-propname", null);
            View.UI.SwitchToScreen("CustomPropertyEdit");
        });
    }
    #endregion

    #region Binding
    public override void ApplyBinding(CustomPropertyPageDisplayItem ui, KeyVal data)
    {
        ui.Bind(data);
        // Each bound row reports its own KeyVal, and that Key selects the entry the edit page will
        // change.
        ui.Clicked = (arg) =>
        {
            View.UI.SetViewData("custom-propname", arg.Data.Key);
            View.UI.SwitchToScreen("CustomPropertyEdit");
        };
    }
    #endregion

    #region UI Methods
    public virtual void UiActivated()
    {
        Init();

        List<KeyVal> props = new List<KeyVal>();

        Data = View.UI.GetViewData<StoryExportPart>("part");
        SpecificPart = Data.PartData as CustomAction;

        props = SpecificPart.Properties.Select(x => new KeyVal()
        {
            Key = x.Key,
            Value = x.Value == null ? string.Empty : x.Value
        }).ToList();

        BindList(props);
    }
    public virtual void UiDeactivated()
    {

    }
    #endregion
}
