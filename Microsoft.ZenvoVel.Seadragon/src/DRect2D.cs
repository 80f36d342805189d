/*
 * An axis-aligned rectangle of doubles stored as corners (X0,Y0) and (X1,Y1), with no ordering
 * enforced between them. The base class computes width, height and positivity. DRect2D re-exposes
 * these as properties and adds corner and centre points, half-open containment tests, and
 * sub-rectangles cut by margin, quadrant or top-right anchor. Each result is a new object; nothing
 * here changes the rectangle it is called on.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using global::Seadragon;
    using System;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public class DoubleRect2DBase
    {
        public double X0;
        public double Y0;
        public double X1;
        public double Y1;

        public DoubleRect2DBase(double x0, double y0, double x1, double y1)
        {
            X0 = x0;
            Y0 = y0;
            X1 = x1;
            Y1 = y1;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsPositive()
        {
            // Strict on both axes, so a zero-width rectangle such as (0,0)-(0,5) is not positive.
            return ((X1 > X0) && (Y1 > Y0));
        }

        public double Width()
        {
            return X1 - X0;
        }

        public double Height()
        {
            return Y1 - Y0;
        }
    }

    public class DRect2D : DoubleRect2DBase
    {
        public DRect2D(double x0, double y0, double x1, double y1)
            : base(x0, y0, x1, y1)
        {
        }

        public unsafe DRect2D(DRect* drect)
            : this(drect->x0, drect->y0, drect->x1, drect->y1)
        {
        }

        /// <summary>
        /// Hides the base method with a property of the same name; through a DoubleRect2DBase
        /// reference the method form is still called.
        /// </summary>
        public new bool IsPositive
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return base.IsPositive();
            }
        }

        public new double Width
        {
            get
            {
                return base.Width();
            }
        }

        public new double Height
        {
            get
            {
                return base.Height();
            }
        }

        public DPoint2D Size
        {
            get
            {
                // (2,3)-(7,4) gives a size of (5,1).
                return new DPoint2D(X1 - X0, Y1 - Y0);
            }
        }

        /// <summary>
        /// The first digit picks X0 or X1, the second picks Y0 or Y1.
        /// </summary>
        public DPoint2D V00
        {
            get
            {
                return new DPoint2D(X0, Y0);
            }
        }

        public DPoint2D V01
        {
            get
            {
                return new DPoint2D(X0, Y1);
            }
        }

        public DPoint2D V10
        {
            get
            {
                return new DPoint2D(X1, Y0);
            }
        }

        public DPoint2D V11
        {
            get
            {
                return new DPoint2D(X1, Y1);
            }
        }

        public DPoint2D Center
        {
            get
            {
                // (2,3)-(7,4) gives a centre of (4.5,3.5).
                return new DPoint2D(X0 + (X1 - X0) / 2, Y0 + (Y1 - Y0) / 2);
            }
        }

        public double MinSide
        {
            get
            {
                if (Width >= Height)
                {
                    return Height;
                }
                else
                {
                    return Width;
                }
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Contains(DPoint2D p)
        {
            // Half-open: the X0 and Y0 edges are inside and the X1 and Y1 edges outside, so
            // (0,0)-(10,10) holds (0,0) but not (10,5).
            return X0 <= p.X && p.X < X1 && Y0 <= p.Y && p.Y < Y1;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Contains(Point p)
        {
            return X0 <= p.X && p.X < X1 && Y0 <= p.Y && p.Y < Y1;
        }

        public DRect2D SubRectFromMargin(double xmargin, double ymargin)
        {
            // Shrinks by the margin on every side, so the width falls by twice the margin; a
            // margin over half the extent makes the corners cross and IsPositive false.
            return new DRect2D(X0 + xmargin, Y0 + ymargin, X1 - xmargin, Y1 - ymargin);
        }

        public DRect2D SubRectFromMargin(double margin)
        {
            return new DRect2D(X0 + margin, Y0 + margin, X1 - margin, Y1 - margin);
        }

        public DRect2D SubRectFromMarginPercent(double xmarginPercent, double ymarginPercent)
        {
            // A percentage of the full extent, applied on each side: width 200 at 10 percent gives
            // a 20 margin per side and a width of 160.
            double xmargin = Width * xmarginPercent / 100;
            double ymargin = Height * ymarginPercent / 100;
            return new DRect2D(X0 + xmargin, Y0 + ymargin, X1 - xmargin, Y1 - ymargin);
        }

        public DRect2D SubRectFromMarginPercent(double marginPercent)
        {
            var xmargin = Width * marginPercent / 100;
            var ymargin = Height * marginPercent / 100;
            return new DRect2D(X0 + xmargin, Y0 + ymargin, X1 - xmargin, Y1 - ymargin);
        }

        public DRect2D QuadrantSubRect(int i)
        {
            // Quadrant 0 is the quarter at the (X0,Y0) corner, 1 the one at (X1,Y0), 2 the one at
            // (X0,Y1) and 3 the one at (X1,Y1); any other index throws ArgumentException.
            DPoint2D p = new DPoint2D(X0 + (X1 - X0) / 2, Y0 + (Y1 - Y0) / 2);
            if (i == 0)
            {
                return new DRect2D(X0, Y0, p.X, p.Y);
            }
            else
            {
                if (i == 1)
                {
                    return new DRect2D(p.X, Y0, X1, p.Y);
                }
                else
                {
                    if (i == 2)
                    {
                        return new DRect2D(X0, p.Y, p.X, Y1);
                    }
                    else
                    {
                        if (i == 3)
                        {
                            return new DRect2D(p.X, p.Y, X1, Y1);
                        }
                        else
                        {
                            throw new ArgumentException();
                        }
                    }
                }
            }
        }

        public DRect2D SubRectFromTopRight(double width, double height)
        {
            // Anchored at the (X1,Y0) corner, extending toward smaller X and larger Y.
            return new DRect2D(X1 - width, Y0, X1, Y0 + height);
        }

        public DRect2D SubRectFromTopRightPercent(double pct)
        {
            return this.SubRectFromTopRightPercent(pct, pct);
        }

        public DRect2D SubRectFromTopRightPercent(double widthPct, double heightPct)
        {
            // Sizes are percentages of this rectangle's extent, then anchored at (X1,Y0): from
            // (0,0)-(100,50) at 10 percent the result is (90,0)-(100,5).
            var width = Width * widthPct / 100;
            var height = Height * heightPct / 100;
            DPoint2D p = new DPoint2D(X1, Y0);
            return p.ToRectFromTopRight(width, height);
        }
    }
}
