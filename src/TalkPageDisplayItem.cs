/*
 * Shows one talk line of a Talk story part as character, emotion and quoted text, with a context
 * menu opened by a swipe or the menu button. Deleting sends a request to the service. When Update
 * sees that request resolve, the line is removed from the local Talk and OnItemDeleted fires. Init
 * wires the handlers and runs at most once, called from Start or by an earlier caller.
 */
using UnityEngine;
using System;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class TalkPageDisplayItem : MonoBehaviour, IPointerDownHandler, IPointerExitHandler
{
    SwipeHelper swipe;
    public Action OnItemDeleted { get; set; }
    public TalkLine Data { get; private set; }
    public Action<TalkPageDisplayItem> Clicked { get; set; }
    public int StoryPartId { get; private set; }

    public Text Character;
    public Text Emotion;
    public Text Talk;
    public RectTransform Menu;
    public Button MenuButton;
    public Button MenuBackButton;
    public Button DeleteButton;

    private bool isMenuOpen;
    Talk _talk;
    bool hasInitialized = false;
    UnityXmlService<bool> DeleteRequest = new UnityXmlService<bool>();
    MobileTouchManager tap = new MobileTouchManager();

    public void Bind(TalkLine data, Talk talkPart)
    {
        _talk = talkPart;
        StoryPartId = (int)talkPart.StoryPartID;
        Data = data;
        Character.text = data.CharacterName;
        // EmotionID is cast to CharacterEmotions so the enum member's name is shown in
        // parentheses.
        Emotion.text = string.Format("({0})", ((CharacterEmotions)data.EmotionID).ToString());
        Talk.text = string.Format("\"{0}\"", data.Text);
    }

    void Start()
    {
        Init();
    }

    public void Init()
    {
        // Guards against duplicate listeners when a caller runs Init before Start does.
        if (this.hasInitialized)
            return;

        this.hasInitialized = true;

        var button = GetComponent<Button>();

        if (button != null)
            button.onClick.AddListener(() =>
            {
                if (Clicked != null)
                    Clicked(this);
            });

        swipe = new SwipeHelper();
        swipe.OnSwipe = (direction) =>
        {
            switch (direction)
            {
                case SwipeDirection.Left:
                    this.SetContextMenu(false);
                    break;
                case SwipeDirection.Right:
                    this.SetContextMenu(true);
                    break;
                default:
                    break;
            }
        };

        MenuButton.onClick.AddListener(() =>
        {
            this.SetContextMenu(!isMenuOpen);
        });

        MenuBackButton.onClick.AddListener(() =>
        {
            this.SetContextMenu(false);
        });

        DeleteButton.onClick.AddListener(new UnityAction(this.DeletePart));
    }

    private void Update()
    {
        // swipe is created in Init, which Start runs before the first Update.
        swipe.Update();

        if (DeleteRequest.AttemptResolveReesponse())
        {
            this.RemoveFromLocal();
            OnItemDeleted();
        }
    }

    private void RemoveFromLocal()
    {
        // TransportIndex is used as the line's position in the Talk's Lines list, both here and in
        // the delete URL.
        _talk.Lines.RemoveAt(Data.TransportIndex);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        swipe.Down(eventData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        swipe.Exit();
    }

    private void DeletePart()
    {
        DeleteRequest.StartRequest(ServiceUrl.Get("/api/story/part/{0}/talk/{1}/delete", this.StoryPartId, this.Data.TransportIndex));
    }

    public void SetContextMenu(bool active)
    {
        // The flag lets the menu button toggle between open and closed.
        isMenuOpen = active;
        Menu.gameObject.SetActive(active);
    }
}
