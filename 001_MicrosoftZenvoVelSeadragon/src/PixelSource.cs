namespace Microsoft.ZenvoVel.Seadragon {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using System.Collections.ObjectModel;
    using global::Seadragon;

    public partial class PixelSource : GenericSource {
		/// <summary>
		/// Holds the native pixel-source interface. It is set in GetInterfaces and cleared to null
		/// on dispose, and is never reassigned as an object because it is readonly.
		/// </summary>
		readonly PixelSourceHandle m_InterfacePS;
		int m_FirstStoredLevel;
		IPoint2D[] m_LevelSizes;
        OpenCompletedEventHandler m_asyncOpenCompletion;
        Collection<Object> m_PendingAsyncOperations;
        GetPixelsCompletedEventHandler m_GetPixelsCompleted;

        /// <summary>
        /// Native resources are created before the caller's handler runs, so the handler can use
        /// the source as soon as it is told the open finished.
        /// </summary>
        private void OpenCompleted(object sender, OpenCompletedEventArgs e) {
            CreateUnmanagedResources();
            m_asyncOpenCompletion( this, e );
        }

        unsafe void GetInterfaces() {
            string errorString = null;

            // The handle releases any interface it already holds before storing the new one.
            m_InterfacePS.op_Assign(Module1.GetPixelSourceFromUnknown(m_pUnk));

            // A null result means the component does not expose IPixelSource. The HRESULT thrown
            // is the one used for a failed QueryInterface elsewhere in this library.
            if(m_InterfacePS.op_Equality(null)) {
                errorString = "QueryInterface for IPixelSource failed.";
                throw new COMException(errorString, -2147467262);
            }
        }
        
		void ReleaseManagedResources() {
			ReleaseUnmanagedResources();
		}

        unsafe void ReleaseUnmanagedResources() {
	        m_InterfacePS.op_Assign((global::Seadragon.IPixelSource *)0);
        }

        public virtual int FirstStoredLevel
        {
            get
            {
                return m_FirstStoredLevel;
            }
        }

        public virtual IPoint2D[] LevelSizes
        {
            get
            {
                return m_LevelSizes;
            }
        }

        /// <summary>
        /// Both accessors are synchronized, so subscribing and unsubscribing from several threads
        /// cannot lose a handler.
        /// </summary>
        public event GetPixelsCompletedEventHandler GetPixelsCompleted {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                m_GetPixelsCompleted = (GetPixelsCompletedEventHandler)System.Delegate.Combine( (System.Delegate)m_GetPixelsCompleted, (System.Delegate)value );
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                m_GetPixelsCompleted = (GetPixelsCompletedEventHandler)System.Delegate.Remove( (System.Delegate)m_GetPixelsCompleted, (System.Delegate)value );
            }
        }

        [SpecialName]
        protected void raise_GetPixelsCompleted( object value0, GetPixelsCompletedEventArgs value1 )
        {
            GetPixelsCompletedEventHandler event0;

            // A local copy is taken so that a concurrent unsubscribe cannot null the field between
            // the check and the call.
            event0 = m_GetPixelsCompleted;
            if(event0 != null) {
                event0( value0, value1 );
            }
        }

        
        /// <summary>
        /// This is the synchronous form. It passes false and null for the async flag and user
        /// state.
        /// </summary>
        public virtual byte[] GetPixels(uint level, IRect2D pixelRegion, PixelFormat reqPixelFormat, ref PixelFormat pixelFormat
        ) {
            return GetPixels(level, pixelRegion, reqPixelFormat, ref pixelFormat, false, null);
        }

        public virtual void GetPixelsAsync(uint level, IRect2D pixelRegion, PixelFormat reqPixelFormat, object userstate
        ) {
            // The async path has no caller to receive the format, so a throwaway local fills the
            // ref parameter.
            PixelFormat pixelFormat = new PixelFormat();
            GetPixels(level, pixelRegion, reqPixelFormat, ref pixelFormat, true, userstate);

        }

        public virtual void GetPixelsAsync(uint level, IRect2D pixelRegion, PixelFormat reqPixelFormat
        ) {
            PixelFormat pixelFormat = new PixelFormat();
            // "this" is passed as the user state when the caller gives none, matching how
            // Collection turns it back into null.
            GetPixels(level, pixelRegion, reqPixelFormat, ref pixelFormat, true, this);
        }

        /// <summary>
        /// When disposing, the interface is released first, then the base, and the handle is
        /// disposed last. The nested finally blocks make each later step run even if an earlier one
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
                        m_InterfacePS.Dispose();
        	        }
                }
            }
	        else {
		        // The finalizer path only clears the native pointer and never disposes the managed
		        // handle.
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
