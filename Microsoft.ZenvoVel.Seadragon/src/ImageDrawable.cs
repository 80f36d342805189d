/*
 * Wraps an existing native drawable and keeps a second reference to it, typed as IImageDrawable,
 * next to the one the Drawable base holds. The constructor queries that interface from m_pUnk. If
 * the query gives null, it disposes the base and throws, so no native reference outlives the
 * failed construction. Disposing true releases the typed reference, then the base's, then disposes
 * the handle object. Disposing false clears the typed pointer and passes false to the base.
 */
namespace Microsoft.ZenvoVel.Seadragon {
    using System;
    using System.Runtime.InteropServices;
    using global::Seadragon;

    public class ImageDrawable : Drawable {
        readonly ImageDrawableHandle m_InterfaceID;

        unsafe public ImageDrawable(IntPtr native) : base(native) {
            m_InterfaceID = new ImageDrawableHandle();
            bool succeeded = false;
            try {
                m_InterfaceID.op_Assign(NativeMethods.QueryInterface<global::Seadragon.IImageDrawable>(m_pUnk));
                if (m_InterfaceID.op_Equality(null)) {
                    throw new COMException("QueryInterface for IImageDrawable failed on the ImageDrawable component", -2147467262);
                }
                succeeded = true;
            }
            finally {
                if (!succeeded) {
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
