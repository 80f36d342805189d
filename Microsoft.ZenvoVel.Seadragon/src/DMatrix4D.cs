/*
 * Holds a 4×4 matrix of doubles as a flat 16-element array and copies it to and from a native
 * DMatrix4 element by element, with row i occupying indices i*4 through i*4+3.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using global::Seadragon;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public class DoubleMatrix4Base
    {
        public double[] Values;

        public DoubleMatrix4Base(double[] m)
        {
            Values = m;
            // Only length 16 is accepted; any other length, such as a 9-element array, throws a
            // COMException.
            if (m.Length != 16)
            {
                int hr = unchecked(((int)2147942487));
                throw new COMException("Wrong size array passed to TMatrixD constructor. Length 16 only accepted.", hr);
            }
        }

        public DoubleMatrix4Base()
        {
        }
    }

    public class DMatrix4D : DoubleMatrix4Base
    {

        public DMatrix4D(double[] m)
            : base(m)
        {
        }

        public unsafe DMatrix4D(DMatrix4* d)
            : base()
        {
            // The parameterless base leaves Values null, so Array.Resize allocates a new
            // 16-element array.
            Array.Resize<double>(ref Values, 16);
            double* source = (double*)d;
            int i = 0;
            for (; i < 4; i = i + 1)
            {
                Values.SetValue(source[i * 4], i * 4);
                Values.SetValue(source[i * 4 + 1], i * 4 + 1);
                Values.SetValue(source[i * 4 + 2], i * 4 + 2);
                Values.SetValue(source[i * 4 + 3], i * 4 + 3);
            }
        }

        public virtual unsafe void Convert(DMatrix4* a)
        {
            // Writes 16 consecutive doubles at the target; Values must hold at least 16 or
            // indexing throws.
            double* target = (double*)a;
            int i = 0;
            for (; i < 4; i = i + 1)
            {
                target[i * 4] = Values[i * 4];
                target[i * 4 + 1] = Values[i * 4 + 1];
                target[i * 4 + 2] = Values[i * 4 + 2];
                target[i * 4 + 3] = Values[i * 4 + 3];
            }
        }
    }
}
