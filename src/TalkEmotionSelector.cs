/*
 * Lists every CharacterEmotions name in a scrollable list and reports the number of the clicked
 * one through the static OnEmotionSelected action.
 */
using UnityEngine;
using System;
using Evlanix.StoryBuilder;
using Evlanix.StoryBuilder.StoryParts;
using System.Collections.Generic;

public class TalkEmotionSelector : MonoBehaviour
{
    public static Action<int> OnEmotionSelected { get; set; }
    public ScrollableItemList scrollList;

    public void Start()
    {
        scrollList.BindableList.OnItemClicked = (item) =>
        {
            int emotion = 0;
            // An unparsable value leaves emotion at 0, so the first emotion is reported.
            int.TryParse(item.Value.ToString(), out emotion);
            OnEmotionSelected(emotion);
        };

        var emotions = new List<KeyVal>();
        var names = System.Enum.GetNames(typeof(CharacterEmotions));
        for (int i = 0; i < names.Length; i++)
        {
            // The value is the name's position in the enum. It matches the member's numeric value
            // only while the members keep default values counting from 0.
            emotions.Add( new KeyVal { Key = names[i], Value = i });
        }

        scrollList.BindableList.BindList(emotions, (x) => { return x.Key; }, (x) => { return long.Parse(x.Value.ToString()); });
    }

    public void Update()
    {

    }
}
