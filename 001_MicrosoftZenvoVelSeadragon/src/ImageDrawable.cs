namespace Microsoft.ZenvoVel.Seadragon {
    using System.Runtime.InteropServices;
    using global::Seadragon;

    /// <summary>
    /// Same ownership pattern as AppDrawable: one IImageDrawable handle, released before the base.
    /// </summary>
    public class ImageDrawable : Drawable {
        readonly ImageDrawableHandle m_InterfaceID;

        void ReleaseManagedResources() {
            ReleaseUnmanagedResources();
        }

        unsafe void ReleaseUnmanagedResources() {
	        m_InterfaceID.op_Assign((global::Seadragon.IImageDrawable *)0);
        }

        /// <summary>
        /// The handle is disposed last, after the base drawable, even if either earlier step
        /// throws.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool a) {	
	        if(a) {		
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
		        // The finalizer path clears the pointer without disposing the handle.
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
