/*
 * A 3D point of ints that can be built from three values or by copying x, y and z from a native
 * IPoint3 struct at construction.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using global::Seadragon;
    using System.Runtime.CompilerServices;

    public class IntPoint3DBase
    {
        public int X;
        public int Y;
        public int Z;

        public IntPoint3DBase(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public class IPoint3D : IntPoint3DBase
    {

        public IPoint3D(int x, int y, int z)
            : base(x, y, z)
        {
        }

        public unsafe IPoint3D(IPoint3* ipoint)
            : this(ipoint->x, ipoint->y, ipoint->z)
        {
        }
    }
}
