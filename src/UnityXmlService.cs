using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;
using Selnetor.OfflineData;

/// <summary>
/// One request at a time, polled from the owner's Update. A URL whose path is a route of
/// RouteManager is answered in process; any other goes out through WWW.
/// </summary>
public class UnityXmlService<T>
{
    private string formBody;
    private Dictionary<string, string> formParams = new Dictionary<string, string>();
    private bool isRunning;
    private bool isRaw;
    private string answer;
    private WWW www;
    private StoryDisplayController loadingDisplay;

    public T Result { get; protected set; }

    /// <summary>
    /// The answer's text as it came.
    /// </summary>
    public string DownloadedString { get; private set; }

    public void SetForm<TForm>(TForm body)
    {
        formBody = UnityXmlService<TForm>.Serialize(body);
    }

    public void SetFormParam(string key, string value)
    {
        formParams[key] = value;
    }

    public void StartRequest(string url)
    {
        StartRequest(url, true);
    }

    /// <summary>
    /// With sendToken false the signed-in user's token is not sent (login).
    /// </summary>
    public void StartRequest(string url, bool sendToken)
    {
        isRaw = false;
        Send(url, sendToken);
    }

    /// <summary>
    /// Plain text: the answer goes to DownloadedString only.
    /// </summary>
    public void StartRawRequest(string url)
    {
        isRaw = true;
        Send(url, true);
    }

    private void Send(string url, bool sendToken)
    {
        StopWebLoading();
        string token = sendToken && StoryContext.Current != null ? StoryContext.Current.CurrentSecurityToken : null;
        www = null;
        if (!RouteManager.TryAnswer(url, formBody, formParams, token, out answer))
        {
            string body = formBody ?? (formParams.Count > 0 ? string.Join("&", formParams.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value)).ToArray()) : null);
            www = new WWW(url, body == null ? null : Encoding.UTF8.GetBytes(body), string.IsNullOrEmpty(token) ? null : new Dictionary<string, string> { { "Token", token } });
        }
        formBody = null;
        formParams.Clear();
        isRunning = true;

        // The scene's web-loading indicator is held until the answer is taken.
        loadingDisplay = UnityEngine.Object.FindObjectOfType<StoryDisplayController>();
        if (loadingDisplay != null)
        {
            loadingDisplay.StartWebLoading();
        }
    }

    /// <summary>
    /// True once per request, on the first poll after the answer is in, with Result set from it
    /// (default when the request failed).
    /// </summary>
    public bool AttemptResolveReesponse()
    {
        if (!isRunning || (www != null && !www.isDone))
        {
            return false;
        }

        isRunning = false;
        StopWebLoading();
        if (www != null)
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log(string.Format("request failed: {0}", www.error));
            }
            answer = string.IsNullOrEmpty(www.error) ? www.text : null;
        }
        DownloadedString = answer;
        Result = isRaw || string.IsNullOrEmpty(answer) ? default(T) : Deserialize(answer);
        return true;
    }

    private void StopWebLoading()
    {
        if (loadingDisplay != null)
        {
            loadingDisplay.StopWebLoading();
        }
        loadingDisplay = null;
    }

    public static string Serialize(T value)
    {
        using (var writer = new StringWriter())
        {
            new XmlSerializer(typeof(T)).Serialize(writer, value);
            return writer.ToString();
        }
    }

    public static T Deserialize(string xml)
    {
        using (var reader = new StringReader(xml))
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }
}
