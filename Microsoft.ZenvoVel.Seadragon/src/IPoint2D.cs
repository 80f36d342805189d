/*
 * A 2D point of ints built from explicit coordinates or by copying x and y out of a native IPoint
 * struct.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using global::Seadragon;
    using System.Runtime.CompilerServices;

    public class IntPoint2DBase
    {
        public int X;
        public int Y;

        public IntPoint2DBase(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    public class IPoint2D : IntPoint2DBase
    {

        public unsafe IPoint2D(IPoint* ipoint)
            : this(ipoint->x, ipoint->y)
        {
        }

        public IPoint2D(int x, int y)
            : base(x, y)
        {
        }
    }
}
