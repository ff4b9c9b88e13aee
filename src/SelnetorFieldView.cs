/*
 * Shows a string value in a Text through SetValue.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelnetorFieldView : MonoBehaviour
{
    public Text Input;

    public void SetValue(string val)
    {
        Input.text = val;
    }

    void Start () 
    {
	}
	
	void Update () 
    {
	}
}
