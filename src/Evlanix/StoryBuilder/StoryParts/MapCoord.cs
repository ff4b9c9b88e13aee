namespace Evlanix.StoryBuilder.StoryParts
{
    /// <summary>
    /// A world position picked on the map; all zero means no point was picked.
    /// </summary>
    public class MapCoord
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }

        public bool IsZero()
        {
            return X == 0 && Y == 0 && Z == 0;
        }
    }
}
