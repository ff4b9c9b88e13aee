/*
 * A story part that shows its TalkItem children one at a time. AddTalk spawns hidden items under
 * this object; ActivateStoryPart collects them, including inactive ones, and shows the first.
 * Pressing V advances, and after the last item the part hides itself and reports completion.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using Evlanix.StoryBuilder.Data.StoryParts;
using System;
using TordaVik.StoryBuilder;
using UnityEngine.UI;
using System.Linq;

public class StoryTalk : MonoBehaviour, IGameStoryPart
{

    public Action<IGameStoryPart> OnStoryPartComplete { get; set; }

    public Transform TalkPrefab;
    private DateTime lastChange;

    /// <summary>
    /// The item is parented without keeping its world position, then moved to local x 20 and hidden
    /// until ActivateStoryPart shows it.
    /// </summary>
    public Transform AddTalk(string characterName, string text, string imagePath)
    {
        Transform spawned = Instantiate(TalkPrefab) as Transform;

        TalkItem item = spawned.gameObject.GetComponent<TalkItem>();
        item.SetTalk(characterName, text, imagePath);
        spawned.SetParent(this.transform, false);

        spawned.name = GetSafeTalkName(characterName, text);
        spawned.gameObject.SetActive(false);
        spawned.localPosition = new Vector3(20f, 0f, 0f);
        return spawned;
    }

    private string GetSafeTalkName(string characterName, string text)
    {
        return string.Format("{0} says {1}",StripSpecial(characterName), StripSpecial(text));
    }

    /// <summary>
    /// Keeps only letters and digits from the first 32 characters, since the loop stops after index
    /// 31. Null or empty input becomes "emptytalk", and "Hi, Bob!" becomes "HiBob".
    /// </summary>
    private string StripSpecial(string source)
    {
        StringBuilder sb = new StringBuilder();

        if (string.IsNullOrEmpty(source))
        {
            source = "empty talk";
        }

        for (int i = 0; i < source.Length; i++)
        {
            if (char.IsLetterOrDigit(source[i]))
            {
                sb.Append(source[i]);
            }
            if (i > 30)
            {
                break;
            }
        }
        return sb.ToString();
    }

    public int CurrentIndex;

    void Start()
    {

    }
    List<TalkItem> children;


    double maxChangeInterval = .5;
    /// <summary>
    /// Update does not run while this object is inactive, so V only advances an active talk.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.V))
        {
            lastChange = DateTime.Now;
            NextTalk();
        }
    }

    public void Reset()
    {

    }

    /// <summary>
    /// Rebuilds the child list on each activation, in hierarchy order. With no items, the part
    /// completes immediately.
    /// </summary>
    public void ActivateStoryPart(StoryExport story)
    {
        CurrentIndex = 0;
        this.children = new List<TalkItem>(this.gameObject.GetComponentsInChildren<TalkItem>(true));

        Debug.Log(string.Format("trimmed total talks : {0}", this.children.Count));
        foreach (var o in this.children)
        {
            o.gameObject.SetActive(false);
        }

        if (this.children.Count < 1)
        {
            this.gameObject.SetActive(false);
            OnStoryPartComplete(this);
        }
        else
        {
            this.gameObject.SetActive(true);
            children[CurrentIndex].gameObject.SetActive(true);

            Debug.Log(string.Format("set active talks : {0}", children[CurrentIndex].gameObject.name));
        }
    }

    /// <summary>
    /// Example with three items: item 0 is shown, two presses show items 1 and 2, and a third press
    /// makes the index 3, which completes the part.
    /// </summary>
    public void NextTalk()
    {
        CurrentIndex++;

        if (CurrentIndex >= children.Count)
        {
            this.gameObject.SetActive(false);
            OnStoryPartComplete(this);
        }
        else
        {
            children[CurrentIndex - 1].gameObject.SetActive(false);
            children[CurrentIndex].gameObject.SetActive(true);
        }
    }
}
