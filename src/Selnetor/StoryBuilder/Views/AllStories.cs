/*
 * Lists the stories returned by the forauthor request and starts a new request on every
 * activation. Update polls the request each frame. Once it resolves, Update binds each entry's Key
 * as the label and its Value, parsed as a long, as the item value, and shows EmptyDataLine when no
 * stories came back. A click stores that value as "storyid" and opens StoryDetail.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Evlanix.StoryBuilder;

using UnityEngine;
using UnityEngine.UI;
using Selnetor;

namespace Selnetor.StoryBuilder.Views
{
    public class AllStories : MonoBehaviour
    {
        SelnetorUI View;
        public RectTransform EmptyDataLine;

        public ScrollableItemList scrollList;

        UnityXmlService<List<KeyVal>> AllStoriesRequest = new UnityXmlService<List<KeyVal>>();

        public void Start()
        {
            View = new SelnetorUI(this);

            scrollList.BindableList.OnItemClicked = item =>
            {
                MobileUIManager.Current.Manager.SetViewData("storyid", item.Value);
                MobileUIManager.Current.Manager.SwitchToScreen("StoryDetail");
            };

            View.SetClickHandler("add", () => View.UI.SwitchToScreen("wizard1"));
        }

        public void LoadStoriesForAuthor()
        {
            AllStoriesRequest.StartRequest(ServiceUrl.Get("/api/story/forauthor"));
        }

        public void Update()
        {
            if (AllStoriesRequest.AttemptResolveReesponse())
            {
                // long.Parse throws if a value's string form is not a whole number.
                scrollList.BindableList.BindList(AllStoriesRequest.Result, x => x.Key, x => long.Parse(x.Value.ToString()));

                EmptyDataLine.gameObject.SetActive(AllStoriesRequest.Result.Count < 1);
            }
        }

        public void UiActivated()
        {
            LoadStoriesForAuthor();
        }
    }
}
