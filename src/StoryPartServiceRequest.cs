/*
 * A service request polled from Update: when the response resolves, it navigates back one screen
 * and then passes the result to OnResponse if one is set. The non-generic form uses bool.
 */
using UnityEngine;
using System;
public class StoryPartServiceRequest<T> : UnityXmlService<T>
{
    public System.Action<T> OnResponse { get; set; }
    public string StoryListScreen = "StoryDetail";

    public void Update()
    {
        if (AttemptResolveReesponse())
        {
            MobileUIManager.Current.Manager.Back();

            if (OnResponse != null)
                OnResponse(this.Result);
        }
    }
}

public class StoryPartServiceRequest : StoryPartServiceRequest<bool>
{
    
}
