/*
 * ResourceItem only nests Transform: six public doubles, the four entries d11 to d22 plus an x and
 * a y offset.
 */
namespace WelleNex
{
    public class ResourceItem
    {
        public struct Transform
        {
            public double d11;
            public double d12;
            public double d21;
            public double d22;
            public double xOffset;
            public double yOffset;
        }
    }
}
