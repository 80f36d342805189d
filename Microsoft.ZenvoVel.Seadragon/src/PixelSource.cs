/*
 * Reads pixel data from a native pixel source, synchronously or asynchronously, and exposes the
 * level range found when the source is opened. A synchronous open runs Init in the constructor,
 * which queries IPixelSource and reads the first stored level and every level size. An open with a
 * handler leaves that work to OpenCompleted, which the base gets through the OpenCompletion
 * wrapper. Async GetPixels lists the caller's state and gives native code a callback, which
 * converts the pixels, unlists the state and raises GetPixelsCompleted. Disposal releases the
 * IPixelSource reference before the base's.
 */
namespace Microsoft.ZenvoVel.Seadragon {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using System.Collections.ObjectModel;
    using global::Seadragon;

    public partial class PixelSource : GenericSource {
		readonly PixelSourceHandle m_InterfacePS = new PixelSourceHandle();
		/// <summary>
		/// Set together with the level sizes; stays 0 until the open has completed.
		/// </summary>
		int m_FirstStoredLevel;
		/// <summary>
		/// One size per level, indexed from 0; null until the open has completed.
		/// </summary>
		IPoint2D[] m_LevelSizes;
        /// <summary>
        /// The caller's handler from the async constructor. It is stored when the open completes
        /// and called after the levels are read.
        /// </summary>
        OpenCompletedEventHandler m_asyncOpenCompletion;
        /// <summary>
        /// States of async GetPixels calls not yet completed. Removal is by equality, so a state
        /// listed twice needs two completions to leave.
        /// </summary>
        Collection<Object> m_PendingAsyncOperations = new Collection<Object>();
        GetPixelsCompletedEventHandler m_GetPixelsCompleted;

        public PixelSource(IntPtr native) : base(native) {
            Init();
        }

        protected PixelSource(string componentName, string path) : base(componentName, path) {
            Init();
        }

        /// <summary>
        /// The handle and the pending list are made by their initializers, before the base starts
        /// the open, because the open can complete on another thread before this body runs.
        /// </summary>
        protected PixelSource(string componentName, string path, OpenCompletedEventHandler asyncOpenCompletion)
            : base(componentName, path, OpenCompletion(asyncOpenCompletion)) {
        }

        /// <summary>
        /// The source's own OpenCompleted, which then calls the caller's handler.
        /// </summary>
        static OpenCompletedEventHandler OpenCompletion(OpenCompletedEventHandler asyncOpenCompletion) {
            return delegate(object sender, OpenCompletedEventArgs e) {
                // The base must pass the source as sender, or this cast throws
                // InvalidCastException.
                PixelSource source = (PixelSource)sender;
                // Stored on the instance here because the static wrapper has no source until the
                // open completes.
                source.m_asyncOpenCompletion = asyncOpenCompletion;
                source.OpenCompleted(sender, e);
            };
        }

        /// <summary>
        /// If reading the levels fails after the query, the pixel source is released too before the
        /// base is disposed.
        /// </summary>
        void Init() {
            bool succeeded = false;
            try {
                CreateUnmanagedResources();
                succeeded = true;
            }
            finally {
                if (!succeeded) {
                    ReleaseUnmanagedResources();
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Queries the pixel source and reads its first stored level and the size of every level.
        /// </summary>
        unsafe void CreateUnmanagedResources() {
            GetInterfaces();
            int first;
            int count;
            // GetLevels gives the first stored level and the number of levels. Sizes are then read
            // for levels 0 to count-1, not starting at first. For example, first 3 and count 5
            // give five GetLevelSize calls, for levels 0 to 4.
            int r = m_InterfacePS.op_MemberSelection()->GetLevels(&first, &count);
            if (r < 0) {
                ThrowException("IPixelSource::GetLevels failed", r);
            }
            IPoint2D[] sizes = new IPoint2D[count];
            for (int level = 0; level < count; level++) {
                IPoint size;
                r = m_InterfacePS.op_MemberSelection()->GetLevelSize(level, &size);
                if (r < 0) {
                    ThrowException("IPixelSource::GetLevelSize failed", r);
                }
                sizes[level] = new IPoint2D(&size);
            }
            // The fields are set only after every size was read, so a failed read leaves them
            // unchanged.
            m_FirstStoredLevel = first;
            m_LevelSizes = sizes;
        }

        private void OpenCompleted(object sender, OpenCompletedEventArgs e) {
            // If the query or a level read throws here, the caller's handler is not called and the
            // exception goes back to whoever raised the completion.
            CreateUnmanagedResources();
            m_asyncOpenCompletion( this, e );
        }

        unsafe void GetInterfaces() {
            // Assigning through the handle releases any pointer it held before.
            m_InterfacePS.op_Assign(NativeMethods.GetPixelSourceFromUnknown(m_pUnk));

            if(m_InterfacePS.op_Equality(null)) {
                throw new COMException("QueryInterface for IPixelSource failed.", -2147467262);
            }
        }
        
		void ReleaseManagedResources() {
			ReleaseUnmanagedResources();
		}

        unsafe void ReleaseUnmanagedResources() {
	        m_InterfacePS.op_Assign(null);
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
                // Returns the stored array itself, so callers can change its elements.
                return m_LevelSizes;
            }
        }

        public event GetPixelsCompletedEventHandler GetPixelsCompleted {
            // Synchronized locks on this instance while the delegate list changes.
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
        protected void raise_GetPixelsCompleted( object sender, GetPixelsCompletedEventArgs e )
        {
            GetPixelsCompletedEventHandler handler;

            // Read once, so a handler removed on another thread between the check and the call
            // cannot cause a null dereference.
            handler = m_GetPixelsCompleted;
            if(handler != null) {
                handler( sender, e );
            }
        }

        
        public virtual byte[] GetPixels(uint level, IRect2D pixelRegion, PixelFormat reqPixelFormat, ref PixelFormat pixelFormat
        ) {
            return GetPixels(level, pixelRegion, reqPixelFormat, ref pixelFormat, false, null);
        }

        public virtual void GetPixelsAsync(uint level, IRect2D pixelRegion, PixelFormat reqPixelFormat, object userstate
        ) {
            // The default is Interpret; the async path never reads it.
            PixelFormat pixelFormat = new PixelFormat();
            GetPixels(level, pixelRegion, reqPixelFormat, ref pixelFormat, true, userstate);

        }

        public virtual void GetPixelsAsync(uint level, IRect2D pixelRegion, PixelFormat reqPixelFormat
        ) {
            PixelFormat pixelFormat = new PixelFormat();
            GetPixels(level, pixelRegion, reqPixelFormat, ref pixelFormat, true, this);
        }

        /// <summary>
        /// The synchronous form returns the pixels and sets pixelFormat to the format delivered.
        /// The async form returns null; the state is listed as pending and handed to the native
        /// call as an IUnknown, and GetPixelsCompleted brings the pixels.
        /// </summary>
        unsafe byte[] GetPixels(uint level, IRect2D pixelRegion, PixelFormat reqPixelFormat, ref PixelFormat pixelFormat, bool async, object state) {
            IRect region;
            // Copies the managed rectangle corner by corner into the native IRect passed by
            // address.
            region.x0 = pixelRegion.X0;
            region.y0 = pixelRegion.Y0;
            region.x1 = pixelRegion.X1;
            region.y1 = pixelRegion.Y1;
            int r;
            if (async) {
                m_PendingAsyncOperations.Add(state);
                // GetIUnknownForObject takes a reference on the state's COM wrapper; it is
                // released here only if the start fails.
                IUnknown * pState = (IUnknown *)Marshal.GetIUnknownForObject(state);
                // The requested format is cast by number to the native enum.
                r = m_InterfacePS.op_MemberSelection()->GetPixels(level, &region, (ImagePixelFormat)reqPixelFormat,
                    new GetPixelsCompletedFromUnmanaged(GetPixelsCompletedCallbackFromUnmanaged), pState, null);
                if (r < 0) {
                    m_PendingAsyncOperations.Remove(state);
                    Marshal.Release((IntPtr)pState);
                    ThrowException("IPixelSource::GetPixels failed", r);
                }
                return null;
            }

            IPixelArray * pPixels = null;
            r = m_InterfacePS.op_MemberSelection()->GetPixels(level, &region, (ImagePixelFormat)reqPixelFormat, null, null, &pPixels);
            // On failure, no pixel array is read or released.
            if (r < 0) {
                ThrowException("IPixelSource::GetPixels failed", r);
            }
            ImagePixelFormat format;
            // ToArray gives the pixels as a managed array and reports the delivered format
            // separately from the requested one. The native array is released right after the
            // copy.
            byte[] pixels = pPixels->ToArray(out format);
            ((ISdUnknown *)pPixels)->Release();
            pixelFormat = (PixelFormat)format;
            return pixels;
        }

        /// <summary>
        /// Called from native code when an async GetPixels finishes; the pixel array stays the
        /// native side's. "this" as state stands for no user state.
        /// </summary>
        unsafe void GetPixelsCompletedCallbackFromUnmanaged(int r, IPixelArray * pPixels, IUnknown * pState) {
            Object so = Marshal.GetObjectForIUnknown(new IntPtr(pState));
            byte[] pixels = null;
            ImagePixelFormat format = ImagePixelFormat.Interpret;
            // With no array, the event carries null pixels and format Interpret.
            if (pPixels != null) {
                pixels = pPixels->ToArray(out format);
            }
            GetPixelsCompletedEventArgs evArgs = new GetPixelsCompletedEventArgs(
                (ISdUnknown *)m_InterfacePS.op_Implicit(), r, pixels, format, false, so == this ? null : so);
            // The state is unlisted before the event is raised, so a handler that reuses the state
            // gets a fresh entry.
            m_PendingAsyncOperations.Remove(so);
            raise_GetPixelsCompleted(this, evArgs);
        }

        /// <summary>
        /// Disposing true releases the IPixelSource reference, then the base's, then disposes the
        /// handle object. Disposing false clears the pointer and passes false on.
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
                        m_InterfacePS.Dispose();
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
