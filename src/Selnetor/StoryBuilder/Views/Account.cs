using System.Collections.Generic;
using Evlanix.StoryBuilder;
using UnityEngine;
using Selnetor;

namespace Selnetor.StoryBuilder.Views
{
	public class Account : MonoBehaviour
	{
		SelnetorUI View;

        private WWW www;
        UnityXmlService<List<KeyVal>> AllStoriesRequest = new UnityXmlService<List<KeyVal>>();


        public void Start ()
		{
			if (View != null) return;
			View = new SelnetorUI (this);
			View.SetClickHandler ("follows", () => View.UI.SwitchToScreen ("FollowedAuthors"));
            View.SetClickHandler("password", () => View.UI.SwitchToScreen("ChangePassword"));
            View.SetClickHandler("logout", () => StoryContext.Current.LogOut());
        }

		/// <summary>
		/// This runs on every activation, so the username shows whoever is logged in now. A first
		/// activation before Start runs Start here.
		/// </summary>
		public void UiActivated ()
		{
			Start ();
			View.SetViewText ("username", StoryContext.Current.CurrentUsername);
		}

		public void Update ()
		{
        }
	}
}
