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
			View = new SelnetorUI (this);
			View.SetClickHandler ("follows", () => View.UI.SwitchToScreen ("FollowedAuthors"));
            View.SetClickHandler("password", () => View.UI.SwitchToScreen("ChangePassword"));
            View.SetClickHandler("logout", () => StoryContext.Current.LogOut());
        }

		/// <summary>
		/// This runs on every activation, so the username shows whoever is logged in now. It
		/// depends on Start having already created View.
		/// </summary>
		public void UiActivated ()
		{
			View.SetViewText ("username", StoryContext.Current.CurrentUsername);
		}

		public void Update ()
		{
        }
	}
}
