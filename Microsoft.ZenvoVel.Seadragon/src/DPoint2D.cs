/*
 * A mutable 2D point of doubles with a length, in-place division, and builders for DRect2D
 * rectangles anchored at the point.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using global::Seadragon;
    using System;
    using System.Runtime.CompilerServices;

    public class DoublePoint2DBase
    {
        public double X;
        public double Y;

        public DoublePoint2DBase(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    public class DPoint2D : DoublePoint2DBase
    {

        public DPoint2D(DPoint2D p)
            : this(p.X, p.Y)
        {
        }

        public unsafe DPoint2D(DPoint* dpoint)
            : this(dpoint->x, dpoint->y)
        {
        }

        public DPoint2D(double x, double y)
            : base(x, y)
        {
        }

        public double Len()
        {
            // Distance from the origin; (3,4) gives 5.
            return Math.Sqrt(X * X + Y * Y);
        }

        public void Set(double x, double y)
        {
            X = x;
            Y = y;
        }

        public void Set(DPoint2D other)
        {
            X = other.X;
            Y = other.Y;
        }

        public void DivideBy(double divisor)
        {
            // Changes the point in place; a zero divisor follows floating-point rules and gives
            // infinity or NaN rather than an exception.
            X = X / divisor;
            Y = Y / divisor;
        }

        public void DivideBy(DPoint2D divisor)
        {
            X = X / divisor.X;
            Y = Y / divisor.Y;
        }

        public DRect2D ToRectFromTopLeft(double width, double height)
        {
            return new DRect2D(X, Y, X + width, Y + height);
        }

        public DRect2D ToRectFromTopRight(double width, double height)
        {
            // The point becomes the (X1,Y0) corner: (10,0) with width 4 and height 3 gives
            // (6,0)-(10,3).
            return new DRect2D(X - width, Y, X, Y + height);
        }

        public DRect2D ToRectFromCenter(double width, double height)
        {
            // (5,5) with width 4 and height 2 gives (3,4)-(7,6).
            return new DRect2D(X - width / 2, Y - height / 2, X + width / 2, Y + height / 2);
        }
    }
}
