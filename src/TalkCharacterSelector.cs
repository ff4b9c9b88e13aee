/*
 * Fetches the character list from the service into a scrollable list. A clicked entry is reported
 * through the static OnCharacterSelected action as a KeyVal of its text and integer value.
 */
using UnityEngine;
using System;
using Evlanix.StoryBuilder;
using Selnetor;
using System.Collections.Generic;

public class TalkCharacterSelector : MonoBehaviour
{
    public static Action<KeyVal> OnCharacterSelected { get; set; }
    public ScrollableItemList scrollList;
    SelnetorUI View;
    UnityXmlService<List<KeyVal>> webService = new UnityXmlService<List<KeyVal>>();

    public void Start()
    {
        scrollList.BindableList.OnItemClicked = (item) =>
        {
            // The ToString of item.Value must parse as an int, otherwise int.Parse throws.
            OnCharacterSelected(new KeyVal { Key = item.ItemText, Value = int.Parse(item.Value.ToString()) });
        };

        LoadData();
    }

    public void LoadData()
    {
        webService.StartRequest(ServiceUrl.Get("/api/character/list"));
    }

    public void Update()
    {
        // Polled each frame. When it reports a resolved response, the result is bound with Key as
        // the text and Value parsed as a long.
        if (webService.AttemptResolveReesponse())
        {
            scrollList.BindableList.BindList(webService.Result, (x) => { return x.Key; }, (x) => { return long.Parse(x.Value.ToString()); });
        }
    }

    public enum SelectMode
    {
        Single,
        Multiple,
    }
}
