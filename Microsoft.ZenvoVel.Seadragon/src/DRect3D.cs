/*
 * A 3D axis-aligned box of doubles stored as corners (X0,Y0,Z0) and (X1,Y1,Z1). Constructors take
 * six values in that order or copy them from a native DRect3 struct, and no ordering between the
 * corners is enforced.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using global::Seadragon;
    using System.Runtime.CompilerServices;

    public class DoubleRect3DBase
    {
        public double X0;
        public double Y0;
        public double Z0;
        public double X1;
        public double Y1;
        public double Z1;

        public DoubleRect3DBase(double x0, double y0, double z0, double x1, double y1, double z1)
        {
            X0 = x0;
            Y0 = y0;
            Z0 = z0;
            X1 = x1;
            Y1 = y1;
            Z1 = z1;
        }
    }

    public class DRect3D : DoubleRect3DBase
    {

        public DRect3D(double x0, double y0, double z0, double x1, double y1, double z1)
            : base(x0, y0, z0, x1, y1, z1)
        {
        }

        public unsafe DRect3D(DRect3* drect)
            : this(drect->x0, drect->y0, drect->z0, drect->x1, drect->y1, drect->z1)
        {
        }
    }
}
