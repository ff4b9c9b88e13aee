/*
 * Holds three float coordinates; the parameterless constructor leaves all three at zero.
 */
namespace Evlanix.StoryBuilder.Data.StoryParts
{
    public class VectorF3
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }

        public VectorF3()
        {
        }

        public VectorF3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
