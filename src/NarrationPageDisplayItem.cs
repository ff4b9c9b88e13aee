/*
 * Shows one talk line as a list item with a context menu and a delete action. Bind stores the line
 * and the Talk part that owns it. Init runs once and wires the item click, the swipes and the menu
 * buttons. DeletePart starts a request built from the part id and the line's TransportIndex.
 * Update polls that request each frame and, once it resolves, removes the line from the local Talk
 * and raises OnItemDeleted. Bind must run before a delete, because DeletePart and RemoveFromLocal
 * read Data and _talk.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using Evlanix.StoryBuilder.StoryParts;

public class NarrationPageDisplayItem : MonoBehaviour, IPointerDownHandler, IPointerExitHandler
{
    public System.Action OnItemDeleted { get; set; }
    SwipeHelper swipe;
    public Text Talk;
    public RectTransform Menu;  
    public Button MenuButton;
    public Button MenuBackButton;
    public Button DeleteButton;
    /// <summary>
    /// Remembers whether Menu is shown so that MenuButton can toggle it; SetContextMenu keeps it in
    /// step.
    /// </summary>
    bool isMenuOpen = false;
    Evlanix.StoryBuilder.StoryParts.Talk _talk;


    UnityXmlService<bool> DeleteRequest = new UnityXmlService<bool>();
    MobileTouchManager tap = new MobileTouchManager();
    /// <summary>
    /// Start calls Init, and so may other code; this flag stops listeners from being added twice.
    /// </summary>
    bool hasInitialized = false;
    public void Bind(Evlanix.StoryBuilder.StoryParts.TalkLine data, Evlanix.StoryBuilder.StoryParts.Talk talkPart)
    {
        _talk = talkPart;
        this.StoryPartId = (int)talkPart.StoryPartID;
        Data = data;
        // A line whose text is Hello is shown as "Hello", with the quotes.
        Talk.text = string.Format("\"{0}\"", data.Text);
    }

    public Evlanix.StoryBuilder.StoryParts.TalkLine Data { get; private set; }
    public System.Action<NarrationPageDisplayItem> Clicked { get; set; }

    public int StoryPartId { get;private set; }

	// Use this for initialization
	void Start () 
    {
        Init();
	}

    void Update()
    {
        swipe.Update();
        // The local line is removed before OnItemDeleted runs, so handlers see the updated Lines.
        if (DeleteRequest.AttemptResolveReesponse())
        {
            RemoveFromLocal();      
            this.OnItemDeleted();      
        }
    }

    void RemoveFromLocal()
    {
        // TransportIndex is used here as the list position; every line after it moves down one
        // place.
        _talk.Lines.RemoveAt(this.Data.TransportIndex);
    }

    public void Init()
    {

        if (hasInitialized)
            return;

        hasInitialized = true;

        var button = GetComponent<Button>();
        if (button != null)
        {

            button.onClick.AddListener(() =>
                {
                    if (Clicked != null)
                        Clicked(this);

                });

        }

        swipe = new SwipeHelper();
        // A right swipe opens the menu and a left swipe closes it; other directions are ignored.
        swipe.OnSwipe = (direction) =>
        {
            switch (direction)
            {
                case SwipeDirection.Left:
                    SetContextMenu(false);
                    break;
                case SwipeDirection.Right:
                    SetContextMenu(true);
                    break;
                default:
                    break;
            }
        };


        this.MenuButton.onClick.AddListener(() =>
        {
            SetContextMenu(!isMenuOpen);
        });
        this.MenuBackButton.onClick.AddListener(() =>
        {
            SetContextMenu(false);
        });

        this.DeleteButton.onClick.AddListener(this.DeletePart);
    }







    public void OnPointerDown(PointerEventData eventData)
    {
        swipe.Down(eventData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        swipe.Exit();
    }



    void DeletePart()
    {
        DeleteRequest.StartRequest(ServiceUrl.Get("/api/story/part/{0}/talk/{1}/delete", this.StoryPartId, this.Data.TransportIndex));
    }
    public void SetContextMenu(bool active)
    {
        // The flag and the Menu's active state are set together so that the toggle never drifts.
        isMenuOpen = active;
        Menu.gameObject.SetActive(active);
    }
}
