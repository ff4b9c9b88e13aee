/*
 * Shows a person marker that turns each frame to match the main camera's facing. Once the web
 * image cache returns a texture for the path given to SetImage, it puts that texture on a copy of
 * the image renderer's material and stops asking.
 */
using UnityEngine;
using UnityEngine.UI;
using Selnetor;

public class Person2D : MonoBehaviour
{
    private WebImageCache _cache;

    private WebImageCache ImageCache
    {
        get
        {
            if (_cache == null)
            {
                _cache = WebImageCache.GetCurrent();
            }
            return _cache;
        }
    }
    public Transform PersonImage;
    public Text PersonName;

    private bool hasSet = false;
    private string imagePath;

    public void SetName(string name)
    {
        PersonName.text = name;
    }

    public void SetImage(string path)
    {
        // A null or empty path is ignored, so any earlier path stays in use.
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        imagePath = path;
    }
    
    void Start()
    {

    }
    
    void Update()
    {
        transform.rotation = Quaternion.LookRotation(Camera.main.transform.forward);

        if (!hasSet)
        {
            var tempTex = ImageCache.GetTexture(imagePath);
            if (tempTex != null)
            {
                hasSet = true;
                // Copying the material keeps the texture change on this renderer alone, not on
                // every object that shares the original material.
                var material = new Material(PersonImage.renderer.material);
                material.mainTexture = tempTex;
                PersonImage.renderer.material = material;
                Debug.Log("set");
            }
        }
    }
}
