using UnityEngine;
using UnityEngine.UI;

public class TextGrower : MonoBehaviour
{
    private LayoutElement layoutElement;
    private RectTransform rt;
    private float width;
    public Text txt;
    public Vector2 Padding = new Vector2();
	// Use this for initialization
	void Start () 
    {
        rt = this.gameObject.GetComponent<RectTransform>();
        layoutElement = this.gameObject.GetComponent<LayoutElement>();
        width = rt.rect.width;
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Height follows the text's preferred height plus Padding.y, so 40 of text and 10 of
        // padding gives 50. Width is the starting width plus Padding.x.
        rt.sizeDelta = new Vector2(width + Padding.x, txt.preferredHeight + Padding.y);

        if(layoutElement != null)
        {
            // Copying the height into the LayoutElement makes a parent layout give this object the
            // same height.
            layoutElement.preferredHeight = rt.sizeDelta.y;
        }
	}
}
