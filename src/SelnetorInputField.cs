using UnityEngine;
using UnityEngine.UI;
public class SelnetorInputField : MonoBehaviour  {

    public InputField Input;

    public void SetValue(string val)
    {
        this.Input.text = val;
    }

    public string GetValue()
    {
        return this.Input.text;
    }

    public int GetValueInt()
    {
        // Empty or non-numeric text and values outside int range all give 0, so "12a" returns 0.
        int i = 0;
        int.TryParse(Input.text, out i);
        return i;
    }

	// Use this for initialization
	void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
        
	}
}
