/*
 * A four-component point of doubles (X, Y, Z, W) whose only constructor stores the four values as
 * given, with no native conversion either way.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using global::Seadragon;
    using System.Runtime.CompilerServices;

    public class DoublePoint4DBase
    {
        public double X;
        public double Y;
        public double Z;
        public double W;

        public DoublePoint4DBase(double x, double y, double z, double w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }
    }

    public class DPoint4D : DoublePoint4DBase
    {

        public DPoint4D(double x, double y, double z, double w)
            : base(x, y, z, w)
        {
        }
    }
}
