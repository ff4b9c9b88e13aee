using UnityEngine;
using UnityEngine.UI;
using Selnetor;

public class MobileUIHeader : MonoBehaviour
{
    public Button BackButton;
    public Text Title;
    public RectTransform MenuButton;
    
    SelnetorUI View;
    void Start()
    {
        // SelnetorUI is built in Start, after Inspector fields are set, and is handed this header.
        View = new SelnetorUI(this);
    }

    void FixedUpdate() 
    {
        
    }

    // Update is called once per frame
    void Update () {
        
    }
}
