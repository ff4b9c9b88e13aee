using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads images once per URL and keeps them for the whole run.
/// </summary>
public class WebImageCache : MonoBehaviour
{
    private static WebImageCache current;

    private readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
    private readonly Dictionary<string, WWW> loads = new Dictionary<string, WWW>();

    public static WebImageCache GetCurrent()
    {
        if (current == null)
        {
            current = FindObjectOfType<WebImageCache>();
        }
        if (current == null)
        {
            current = new GameObject("WebImageCache").AddComponent<WebImageCache>();
        }
        return current;
    }

    /// <summary>
    /// Null until the image has loaded; the first call starts the download. A failed download stays
    /// null and is not retried.
    /// </summary>
    public Texture2D GetTexture(string url)
    {
        Texture2D texture;
        if (textures.TryGetValue(url, out texture))
            return texture;

        WWW load;
        if (!loads.TryGetValue(url, out load))
        {
            loads.Add(url, new WWW(url));
            return null;
        }
        if (!load.isDone)
            return null;

        loads.Remove(url);
        texture = string.IsNullOrEmpty(load.error) ? load.texture : null;
        textures.Add(url, texture);
        return texture;
    }
}
