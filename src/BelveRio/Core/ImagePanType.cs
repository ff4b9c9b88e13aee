/*
 * Names the ways an image can be panned or zoomed, None being zero.
 */
namespace BelveRio.Core
{
    public enum ImagePanType
    {
        None = 0,
        CenterZoom,
        LeftToRight,
        RightToLeft,
    }
}
