/*
 * Shows one inventory item in a grid cell: its title, and its image once the image is ready.
 * SetData looks the item up in the current story context and creates a web image helper if the
 * item has an image. The sprite is applied straight away if the helper is already ready; otherwise
 * Update keeps polling and applies it later.
 */
using UnityEngine;
using UnityEngine.UI;
using Selnetor.Scripts.Utility;
using TordaVik.StoryBuilder;

public class InventoryGridUiItem : MonoBehaviour
{
    public long InventoryItemID { get; private set; }
    WebImageHelper ImageHelper;

    public void SetData(long itemId)
    {
        InventoryItemID = itemId;

        var item = StoryContext.Current.GetItem(itemId);

        if (item != null)
        {
            var text = GetComponentInChildren<Text>();
            text.text = item.Title;

            if (!string.IsNullOrEmpty(item.Image))
            {
                ImageHelper = new WebImageHelper(item.Image);
                if (ImageHelper.IsReady)
                {
                    ImageHelper.SetSprite(GetComponent<Image>());
                }
            }
        }
    }


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // HasSet stops the sprite from being applied again on every frame after it has been set
        // once.
        if(ImageHelper != null && !ImageHelper.HasSet && ImageHelper.IsReady)
        {
            ImageHelper.SetSprite(GetComponent<Image>());
        }
    }
}
