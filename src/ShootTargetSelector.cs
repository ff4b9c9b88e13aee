/*
 * Fills a scrollable list with the fixed shoot-target names and reports the chosen target as a
 * number through the static OnItemSelected.
 */
using System;
using System.Collections.Generic;
using Evlanix.StoryBuilder;
using UnityEngine;
using UnityEngine.UI;

public class ShootTargetSelector : MonoBehaviour
{

    public ScrollableItemList scrollList;

    public static string[] ShootTargetNames = new[]
    {
         "Chemical Barrel", "Drone", "Gun Turret",
    };

    public static Action<int> OnItemSelected { get; set; }

    public void Start()
    {
        scrollList.BindableList.OnItemClicked = (item) =>
        {
            OnItemSelected((int)item.Value);
        };

        var list = new List<KeyVal>();

        for (int i = 0; i < ShootTargetNames.Length; i++)
        {
            list.Add(new KeyVal()
            {
                Key = ShootTargetNames[i],
                Value = i+1
            });
        }

        scrollList.BindableList.BindList(
            list,
            (x) => x.Key,
            (x) => int.Parse(x.Value.ToString())
        );

    }

    public void Update()
    {

    }
}
