/*
 * Adds or edits one key/value property of a custom part. The key to edit arrives in the
 * "custom-propname" view data, and BindData fills the inputs from the matching property or leaves
 * them blank. On save the matching entry is updated in place or a new one is appended, and the
 * whole part is posted. Update goes back when AttemptResolveReesponse returns true.
 */
using UnityEngine;
using System.Linq;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine.UI;
using Evlanix.StoryBuilder;

public class CustomPropertyEditPage : MonoBehaviour
{
    private string PropKey;
    private StoryExportPart Data;
    private CustomAction SpecificPart;

    /// <summary>
    /// If the UI has just initialized
    /// </summary>
    private bool hasInitialized;
    private Selnetor.SelnetorUI View;

    private UnityXmlService<bool> SaveRequest = new UnityXmlService<bool>();

    void Start()
    {
        Init();
    }


    #region Updating
    void Update()
    {
        if (SaveRequest.AttemptResolveReesponse())
            View.UI.Back();
    }
    #endregion

    #region Init
    public void Init()
    {
        // Early out if already initialized
        if (hasInitialized)
            return;

        hasInitialized = true;
        View = new Selnetor.SelnetorUI(this);
        View.SetClickHandler("save", SaveButtonClicked);
    }

    private void SaveButtonClicked()
    {
        StringKeyVal existing = GetExistingProp(PropKey);
        if (existing != null)
        {
            // Overwriting Key renames the property: editing "color" to "tint" leaves one entry
            // named "tint".
            existing.Key = View.GetInputText("key");
            existing.Value = View.GetInputText("value");
        }
        else
        {
            SpecificPart.Properties.Add(new StringKeyVal()
            {
                Key = View.GetInputText("key"),
                Value = View.GetInputText("value")
            });
        }
        SaveRequest.SetForm(SpecificPart);
        SaveRequest.StartRequest(ServiceUrl.Get("/api/story/part/{0}/{1}", Data.StoryPartID, "custom"));
    }
    #endregion

    #region UI Methods
    public void UiActivated()
    {
        Init();

        PropKey = View.UI.GetViewData<string>("custom-propname");
        // A null key from the add button becomes empty, which no stored property can match, so the
        // save appends a new entry.
        if (string.IsNullOrEmpty(PropKey))
            PropKey = string.Empty;

        Data = View.UI.GetViewData<StoryExportPart>("part");
        SpecificPart = Data.PartData as CustomAction;

        BindData();
    }
    public void UiDeactivated()
    {

    }
    #endregion

    private StringKeyVal GetExistingProp(string propName)
    {
        // Entries with a null or empty key are skipped, and the match ignores case, so a PropKey
        // of "Color" finds "color". When several entries match, the first one wins.
        return SpecificPart.Properties.Where(x => !string.IsNullOrEmpty(x.Key) && x.Key.Equals(PropKey, System.StringComparison.OrdinalIgnoreCase))
            .FirstOrDefault();
    }
    private void BindData()
    {
        StringKeyVal existing = GetExistingProp(PropKey);
        if (existing == null)
            existing = new StringKeyVal();

        View.SetInputText("key", existing.Key);
        View.SetInputText("value", existing.Value);
    }
}
