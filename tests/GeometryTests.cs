/*
 * Tests the managed geometry wrappers over native point, rectangle and matrix structs. The pointer
 * constructors read the native fields, and Convert writes a matrix back out. The tests also cover
 * DRect2D's containment check, its quadrant helper, and the rejection of a bad matrix array.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.ZenvoVel.Seadragon;
using Seadragon;
using Xunit;

namespace Tests
{
    public class GeometryTests
    {
        [Fact]
        public unsafe void PointsAndRectanglesReadTheirNativeStructs()
        {
            DPoint point = new DPoint { x = 1.5, y = -2 };
            DRect drect = new DRect { x0 = 1, y0 = 2, x1 = 5, y1 = 10 };
            IRect irect = new IRect { x0 = 3, y0 = 4, x1 = 7, y1 = 9 };

            DPoint2D p = new DPoint2D(&point);
            DRect2D d = new DRect2D(&drect);
            IRect2D i = new IRect2D(&irect);

            Assert.Equal(new[] { 1.5, -2 }, new[] { p.X, p.Y });
            Assert.Equal(new[] { 1.0, 2, 5, 10 }, new[] { d.X0, d.Y0, d.X1, d.Y1 });
            Assert.Equal(new[] { 3, 4, 7, 9 }, new[] { i.X0, i.Y0, i.X1, i.Y1 });
            // Width is X1 minus X0, so 7 - 3 = 4.
            Assert.Equal(4, i.Width());
        }

        [Fact]
        public unsafe void AMatrixReadsAndWritesSixteenValuesInRowOrder()
        {
            DMatrix4 native;
            // DMatrix4 is treated as 16 contiguous doubles. Filling it with k + 1 makes each value
            // one more than its index, so index 4 holds 5 and index 15 holds 16.
            double* values = (double*)&native;
            for (int k = 0; k < 16; k++)
            {
                values[k] = k + 1;
            }

            DMatrix4D matrix = new DMatrix4D(&native);
            Assert.Equal(16.0, matrix.Values[15]);
            Assert.Equal(5.0, matrix.Values[4]);

            // The test changes one managed value, then converts into a fresh struct. It expects -7
            // at offset 6 and the unchanged 1 at offset 0, so Convert must write out the whole
            // managed array.
            matrix.Values[6] = -7;
            DMatrix4 written;
            matrix.Convert(&written);
            Assert.Equal(-7.0, ((double*)&written)[6]);
            Assert.Equal(1.0, ((double*)&written)[0]);
        }

        [Fact]
        public void AMatrixOfFifteenValuesIsRefused()
        {
            // A 15-value array is refused with a COMException that carries this HRESULT.
            COMException e = Assert.Throws<COMException>(() => new DMatrix4D(new double[15]));
            Assert.Equal(unchecked((int)0x80070057), e.ErrorCode);
        }

        [Fact]
        public void ContainsCountsTheLowEdgesOnly()
        {
            // The edges are half-open: x is in [0,10) and y is in [0,5). (0,0) and (9,4) count as
            // inside, while (10,2) and (2,5) lie on the high edges and count as outside.
            DRect2D rect = new DRect2D(0, 0, 10, 5);

            Assert.True(rect.Contains(new DPoint2D(0, 0)));
            Assert.True(rect.Contains(new System.Drawing.Point(9, 4)));
            Assert.False(rect.Contains(new DPoint2D(10, 2)));
            Assert.False(rect.Contains(new DPoint2D(2, 5)));
        }

        [Fact]
        public void QuadrantsSplitAtTheCentreAndABadIndexThrows()
        {
            // The centre of (0,0)-(10,4) is (5,2). Quadrant 3 runs from the centre to the high
            // corner, giving (5,2)-(10,4). Indices 4 and -1 throw ArgumentException.
            DRect2D rect = new DRect2D(0, 0, 10, 4);

            DRect2D bottomRight = rect.QuadrantSubRect(3);
            Assert.Equal(new[] { 5.0, 2, 10, 4 }, new[] { bottomRight.X0, bottomRight.Y0, bottomRight.X1, bottomRight.Y1 });
            Assert.Throws<ArgumentException>(() => rect.QuadrantSubRect(4));
            Assert.Throws<ArgumentException>(() => rect.QuadrantSubRect(-1));
        }
    }
}
