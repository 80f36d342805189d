/*
 * The Drawable base holds the raw unknown in m_pUnk, and this class adds a second, typed reference
 * queried from it into m_InterfaceCID. Construction and disposal always deal with the typed
 * reference first and the base after it, and a failed query disposes the base before the exception
 * leaves.
 */
namespace Microsoft.ZenvoVel.Seadragon {
    using System;
    using System.Runtime.InteropServices;
    using global::Seadragon;

    /// <summary>
    /// A drawable that wraps an ICollectionItemDrawable.
    /// </summary>
    public class CollectionItemDrawable : Drawable
    {
        readonly CollectionItemDrawableHandle m_InterfaceCID;

        unsafe public CollectionItemDrawable(IntPtr native) : base(native) {
            m_InterfaceCID = new CollectionItemDrawableHandle();
            bool succeeded = false;
            try {
                // op_Assign bumps the factory refcount only when the query returns a non-null
                // pointer.
                m_InterfaceCID.op_Assign(NativeMethods.QueryInterface<global::Seadragon.ICollectionItemDrawable>(m_pUnk));
                if (m_InterfaceCID.op_Equality(null)) {
                    throw new COMException("QueryInterface for ICollectionItemDrawable failed on the CollectionItemDrawable component", -2147467262);
                }
                succeeded = true;
            }
            finally {
                if (!succeeded) {
                    // The base is disposed here because a constructor that throws hands no object
                    // back to the caller, so nobody else could dispose it.
                    base.Dispose(true);
                }
            }
        }

        void ReleaseManagedResources() {
            // Both dispose paths clear the same pointer. They differ only in whether the base and
            // the handle get disposed explicitly.
            ReleaseUnmanagedResources();
        }

        unsafe void ReleaseUnmanagedResources() {
	        // Assigning null releases the held pointer through the handle and stores null in its
	        // place. The handle object itself stays alive until it is disposed.
	        m_InterfaceCID.op_Assign(null);
        }

        /// <summary>
        /// The release order is the interface, then the base, then the handle, each guarded by
        /// finally.
        /// </summary>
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
                        m_InterfaceCID.Dispose();
        	        }
                }
            }
	        else {
		        // The finalizer clears the pointer but does not dispose the handle.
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
