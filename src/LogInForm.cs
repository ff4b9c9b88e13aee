/*
 * Login form that passes the username and password inputs to StoryContext on click.
 */
using UnityEngine;
using Selnetor;

public class LogInForm : MonoBehaviour
{
	SelnetorUI View;

	// Use this for initialization
	void Start()
	{
		View = new SelnetorUI(this);


		View.SetClickHandler("login", () =>
		{
			string username = View.GetInputText("username");
			string password = View.GetInputText("password");
			StoryContext.Current.LogIn(username, password);
            // Runs right after LogIn returns, without checking its result.
            if (LogInCallback != null)
            {
                LogInCallback();
            }
		});
	}

    public System.Action LogInCallback { get; set; }
	
	// Update is called once per frame
	void Update()
	{

	}
}
