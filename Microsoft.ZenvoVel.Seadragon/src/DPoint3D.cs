/*
 * A 3D point of doubles whose constructors copy the three coordinates from explicit values or from
 * a native DPoint3 struct, without keeping the pointer.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using global::Seadragon;
    using System.Runtime.CompilerServices;

    public class DoublePoint3DBase
    {
        public double X;
        public double Y;
        public double Z;

        public DoublePoint3DBase(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public class DPoint3D : DoublePoint3DBase
    {

        public DPoint3D(double x, double y, double z)
            : base(x, y, z)
        {
        }

        public unsafe DPoint3D(DPoint3* dpoint)
            : this(dpoint->x, dpoint->y, dpoint->z)
        {
        }
    }
}
