/*
 * Lists a talk part's lines; tapping one stores it as "talkline" and opens NarrationEdit, and a
 * deleted row reruns UiActivated to refresh the page.
 */
using Evlanix.StoryBuilder;
using Evlanix.StoryBuilder.StoryParts;

public class NarrationPage : DialogPageBase<NarrationPageDisplayItem>
{
    public override string EditPage
    {
        get
        {
            return "NarrationEdit";
        }
    }

    public override void ApplyBinding(NarrationPageDisplayItem ui, TalkLine data)
    {
        ui.Bind(data, TalkData);
        ui.Clicked = (line) =>
        {
            View.UI.SetViewData("talkline", line.Data);
            View.UI.SwitchToScreen(EditPage);
        };

        ui.OnItemDeleted = UiActivated;
    }
}
