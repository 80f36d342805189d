/*
 * Wraps a native drawable for the app and keeps a second reference to it, typed as IImageDrawable,
 * beside the one the Drawable base holds. The constructor queries that interface from the base's
 * m_pUnk. If the query gives null, it disposes the base and throws, so a half-built object keeps
 * no native reference. Disposing true releases the typed reference, then the base's, then disposes
 * the handle object. Disposing false only clears the typed pointer and passes false to the base.
 */
namespace Microsoft.ZenvoVel.Seadragon {
    using System;
    using System.Runtime.InteropServices;
    using global::Seadragon;

    public class AppDrawable : Drawable
    {
        readonly ImageDrawableHandle m_InterfaceID;

        unsafe public AppDrawable(IntPtr native) : base(native) {
            m_InterfaceID = new ImageDrawableHandle();
            bool succeeded = false;
            try {
                m_InterfaceID.op_Assign(NativeMethods.QueryInterface<global::Seadragon.IImageDrawable>(m_pUnk));
                if (m_InterfaceID.op_Equality(null)) {
                    throw new COMException("QueryInterface for IImageDrawable failed on the AppDrawable component", -2147467262);
                }
                succeeded = true;
            }
            finally {
                if (!succeeded) {
                    // Runs only when the query threw, so the base's reference is released before
                    // the exception leaves the constructor.
                    base.Dispose(true);
                }
            }
        }

        void ReleaseManagedResources() {
            ReleaseUnmanagedResources();
        }

        unsafe void ReleaseUnmanagedResources() {
	        m_InterfaceID.op_Assign(null);
        }

        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {	
	        if(disposing) {		
		        try {
                    ReleaseManagedResources();
        	    }
		        finally {
			        try {
                        base.Dispose(true);
        	        }
    		        finally {
                        m_InterfaceID.Dispose();
        	        }
                }
            }
	        else {
		        try {
                    ReleaseUnmanagedResources();
		        }
		        finally {
                    base.Dispose(false);
                }
	        }
        }
    }
}
