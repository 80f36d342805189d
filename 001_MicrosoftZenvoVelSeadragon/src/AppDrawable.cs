namespace Microsoft.ZenvoVel.Seadragon {
    using System.Runtime.InteropServices;
    using global::Seadragon;

    /// <summary>
    /// A drawable that wraps an IImageDrawable through its own handle.
    /// </summary>
    public class AppDrawable : Drawable
    {
        readonly ImageDrawableHandle m_InterfaceID;

        void ReleaseManagedResources() {
            ReleaseUnmanagedResources();
        }

        unsafe void ReleaseUnmanagedResources() {
	        m_InterfaceID.op_Assign((global::Seadragon.IImageDrawable *)0);
        }

        /// <summary>
        /// The release order is the interface, then the base drawable, then the handle. Each step
        /// is guarded so the later ones still run.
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
		        // During finalization only the pointer is cleared and the handle itself is left
		        // alone.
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
