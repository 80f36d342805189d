/*
 * A four-component point of single-precision floats whose constructor stores X, Y, Z and W exactly
 * as given, with no conversion to or from a native struct.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using global::Seadragon;
    using System.Runtime.CompilerServices;

    public class FloatPoint4DBase
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public FloatPoint4DBase(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }
    }

    public class FPoint4D : FloatPoint4DBase
    {

        public FPoint4D(float x, float y, float z, float w)
            : base(x, y, z, w)
        {
        }
    }
}
