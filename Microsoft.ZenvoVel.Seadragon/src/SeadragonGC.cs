/*
 * Exposes a static Collect that passes the factory loader to NativeMethods.CollectGarbage and
 * returns its boolean result, marshalled as one byte.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using global::Seadragon;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public class SeadragonGC
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool Collect()
        {
            return NativeMethods.CollectGarbage(NativeMethods.FactoryLoader);
        }
    }
}
