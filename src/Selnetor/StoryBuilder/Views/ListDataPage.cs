/*
 * Base for scroll-list pages that show key/value rows and open StoryDetail on a tap. Start finds
 * the list on the same GameObject and either binds placeholder rows or starts a web request.
 * Update binds the request's result when it resolves. Subclasses change the data source by
 * overriding GetRequestUrl and the tap by overriding OnItemClicked.
 */
using System.Collections.Generic;

using Evlanix.StoryBuilder;
using UnityEngine;
using UnityEngine.SceneManagement;
using Selnetor;

namespace Selnetor.StoryBuilder.Views
{
    public class ListDataPage : MonoBehaviour
    {
        protected ScrollableItemList scrollList;
        /// <summary>
        /// True by default, so a page shows placeholder rows and makes no request unless this is
        /// turned off.
        /// </summary>
        public bool JunkDataEnabled = true;
        public string JunkDataName = "junk";

        protected UnityXmlService<List<KeyVal>> WebRequest { get; set; }
        protected WWW www;

        public ListDataPage()
        {
            this.WebRequest = new UnityXmlService<List<KeyVal>>();
        }

        public virtual void Start()
        {
            scrollList = this.GetComponent<ScrollableItemList>();
            scrollList.BindableList.OnItemClicked = OnItemClicked;

            if (JunkDataEnabled)
            {
                // With JunkDataName set to "junk", the rows read "junk 1", "junk 2" and "junk 3".
                var junk = new List<KeyVal>()
                {
                    new KeyVal() { Key = string.Format("{0} 1", JunkDataName), Value = "12" },
                    new KeyVal() { Key = string.Format("{0} 2", JunkDataName), Value = "32" },
                    new KeyVal() { Key = string.Format("{0} 3", JunkDataName), Value = "42" }
                };

                scrollList.BindableList.BindList<KeyVal>(junk, x => x.Key, x => x.Value);
            }
            else
            {
                ReloadData();
            }
        }

        public virtual void ReloadData()
        {
            WebRequest.StartRequest(GetRequestUrl());
        }

        public virtual void Update()
        {
            if (WebRequest != null && WebRequest.AttemptResolveReesponse())
            {
                scrollList.BindableList.BindList<KeyVal>(WebRequest.Result, x => x.Key, x => x.Value);
            }
        }

        public virtual string GetRequestUrl()
        {
            return ServiceUrl.Get("/api/story/forplayer");
        }

        protected virtual void OnItemClicked(BindableListItem item)
        {
            // The tapped row's Value is passed on as "storyid".
            MobileUIManager.Current.Manager.SetViewData("storyid", item.Value);
            MobileUIManager.Current.Manager.SwitchToScreen("StoryDetail");
        }
    }
}
