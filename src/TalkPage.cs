/*
 * Lists the lines of a talk part: clicking one stores it as "talkline" view data and opens
 * TalkEdit, and deleting one reruns UiActivated.
 */
using Evlanix.StoryBuilder.StoryParts;

public class TalkPage : DialogPageBase<TalkPageDisplayItem>
{

    public override string EditPage
    {
        get { return "TalkEdit"; }
    }

    public override void ApplyBinding(TalkPageDisplayItem ui, TalkLine data)
    {
        ui.Bind(data, TalkData);
        ui.Clicked = line =>
        {
            View.UI.SetViewData("talkline", line.Data);
            View.UI.SwitchToScreen("TalkEdit");
        };
        ui.OnItemDeleted = UiActivated;
    }
}
