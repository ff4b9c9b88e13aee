/*
 * Wraps one image URL and applies its texture from the shared WebImageCache to UI Images or mesh
 * renderers once the cache returns a non-null texture. Callers poll IsReady, then call SetSprite
 * or SetRenderTexture. HasSet records that a texture was applied, so a polling caller can stop.
 */
using UnityEngine;
namespace Selnetor.Scripts.Utility
{
    public class WebImageHelper
    {
        private WebImageCache _cache;
        public WebImageHelper(string url)
        {
            this.Url = url;

            ImageCache.GetTexture(url);

        }

        public bool HasSet { get; private set; }


        public string Url { get; set; }

        public bool IsReady
        {
            get
            {
                return ImageCache.GetTexture(this.Url) != null;
            }
        }

        /// <summary>
        /// Resolves the current cache on first use and keeps it for the lifetime of this instance.
        /// </summary>
        WebImageCache ImageCache
        {
            get
            {
                if (_cache == null)
                    _cache = WebImageCache.GetCurrent();
                return _cache;
            }
        }

        public void SetSprite(UnityEngine.UI.Image image)
        {
            if (image == null)
                return;

            var texture = ImageCache.GetTexture(this.Url);
            if (texture != null)
            {
                // A zero Vector2 pivot puts the sprite's pivot at its bottom-left corner, and the
                // rect covers the whole texture.
                image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2());
                HasSet = true;
            }
        }

        public void SetRenderTexture(MeshRenderer[] meshRenderer)
        {
            if (meshRenderer == null)
                return;

            var texture = ImageCache.GetTexture(this.Url);
            if (texture != null)
            {

                foreach (var renderer in meshRenderer)
                    renderer.sharedMaterial.mainTexture = texture;
                HasSet = true;
            }
        }

    }
}
