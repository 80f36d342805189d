/*
 * A four-component point of ints (X, Y, Z, W) that stores its constructor arguments unchanged and
 * has no native conversion.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using global::Seadragon;
    using System.Runtime.CompilerServices;

    public class IntPoint4DBase
    {
        public int X;
        public int Y;
        public int Z;
        public int W;

        public IntPoint4DBase(int x, int y, int z, int w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }
    }

    public class IPoint4D : IntPoint4DBase
    {

        public IPoint4D(int x, int y, int z, int w)
            : base(x, y, z, w)
        {
        }
    }
}
