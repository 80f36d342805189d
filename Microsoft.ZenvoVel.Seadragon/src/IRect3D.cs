/*
 * An integer 3D box stored as six corner coordinates, set from explicit values or copied from a
 * native IRect3 struct, with no size or containment helpers.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using global::Seadragon;
    using System.Runtime.CompilerServices;

    public class IntRect3DBase
    {
        public int X0;
        public int Y0;
        public int Z0;
        public int X1;
        public int Y1;
        public int Z1;

        public IntRect3DBase(int x0, int y0, int z0, int x1, int y1, int z1)
        {
            X0 = x0;
            Y0 = y0;
            Z0 = z0;
            X1 = x1;
            Y1 = y1;
            Z1 = z1;
        }
    }

    public class IRect3D : IntRect3DBase
    {

        public IRect3D(int x0, int y0, int z0, int x1, int y1, int z1)
            : base(x0, y0, z0, x1, y1, z1)
        {
        }

        public unsafe IRect3D(IRect3* irect)
            : this(irect->x0, irect->y0, irect->z0, irect->x1, irect->y1, irect->z1)
        {
        }
    }
}
