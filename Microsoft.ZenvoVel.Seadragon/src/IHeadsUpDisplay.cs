/*
 * Declares a boolean Enable property, marshalled as a one-byte value in both directions.
 */
namespace Microsoft.ZenvoVel.Seadragon {
    using System.Runtime.InteropServices;
    
    public interface IHeadsUpDisplay{
        bool Enable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
            [param: MarshalAs(UnmanagedType.U1)]
            set;
        }
    }
}
