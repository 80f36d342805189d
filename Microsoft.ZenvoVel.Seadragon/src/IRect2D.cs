/*
 * An integer rectangle stored as corners (X0,Y0) and (X1,Y1), built from values or copied from a
 * native IRect struct, with width, height and a positivity test in the base class.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using global::Seadragon;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public class IntRect2DBase
    {
        public int X0;
        public int Y0;
        public int X1;
        public int Y1;

        public IntRect2DBase(int x0, int y0, int x1, int y1)
        {
            X0 = x0;
            Y0 = y0;
            X1 = x1;
            Y1 = y1;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsPositive()
        {
            // As in the double version, this is true only when both extents are strictly positive.
            return ((X1 > X0) && (Y1 > Y0));
        }

        public int Width()
        {
            return X1 - X0;
        }

        public int Height()
        {
            return Y1 - Y0;
        }
    }

    public class IRect2D : IntRect2DBase
    {
        public IRect2D(int x0, int y0, int x1, int y1)
            : base(x0, y0, x1, y1)
        {
        }

        public unsafe IRect2D(IRect* irect)
            : this(irect->x0, irect->y0, irect->x1, irect->y1)
        {
        }
    }
}
