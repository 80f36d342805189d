/*
 * Wraps a native image converter so managed code can convert a file or a raw pixel buffer, either
 * blocking or with completion raised as an event. ComObjectBase owns the root native pointer and
 * an ImageConverterWrapper holding the typed IImageConverter pointer. That wrapper is filled in
 * the base constructor for a caller-supplied pointer, or in ImageConverter's constructor after the
 * factory creates the component. Every public convert method funnels into a private ConvertFile or
 * ConvertMemory that calls the native interface. Native completion runs one of two callbacks,
 * which turn the HRESULT and user state into event args and raise the matching event.
 */
using Seadragon;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
namespace Microsoft.ZenvoVel.Seadragon
{
    public partial class ConvertFileCompletedEventArgs : AsyncCompletedEventArgs
    {
        private String NewPath;

        /// <summary>
        /// An Error is built only for a negative HRESULT; zero and positive codes complete without
        /// error, and cancelled and state pass through unchanged.
        /// </summary>
        public unsafe ConvertFileCompletedEventArgs(ISdUnknown* pUnk, int r, string path, bool cancelled, object state)
            : base((r < 0) ? NativeMethods.CreateExceptionFromHResult(pUnk, "IImageConverter::ConvertFile failed", r) : null, cancelled, state)
        {
            // When raised by the completion callback, this is null unless the HRESULT was exactly
            // zero.
            NewPath = path;
        }

        public virtual string ConvertedFilePath
        {
            get
            {
                return NewPath;
            }
        }
    }

    /// <summary>
    /// Memory conversion reports no data beyond the error and the user state.
    /// </summary>
    public class ConvertMemoryCompletedEventArgs : AsyncCompletedEventArgs
    {
        public unsafe ConvertMemoryCompletedEventArgs(ISdUnknown* pUnk, int r, bool cancelled, object state)
            : base((r < 0) ? NativeMethods.CreateExceptionFromHResult(pUnk, "IImageConverter::ConvertMemory failed", r) : null, cancelled, state)
        {
        }
    }

    public partial class ImageConverterWrapper : IDisposable
    {
        /// <summary>
        /// Same lifecycle as the container wrappers: one typed pointer, released through
        /// NativeMethods.ReleaseInterface with m_CreatedByUs before it is replaced or cleared.
        /// </summary>
        protected unsafe global::Seadragon.IImageConverter* m_Interface;
        protected int m_CreatingThread;
        protected bool m_CreatedByUs;

        public unsafe ImageConverterWrapper()
        {
            m_Interface = null;
            m_CreatingThread = (Thread.CurrentThread.ManagedThreadId);
            // With this true, each non-null pointer stored by op_Assign bumps the factory
            // reference count.
            m_CreatedByUs = true;
        }

        unsafe void Release()
        {
            NativeMethods.ReleaseInterface((ISdUnknown*)m_Interface, m_CreatedByUs);
        }

        private unsafe void IDisposable_Dispose()
        {
            this.Release();
            m_Interface = null;
        }

        [SpecialName]
        public unsafe global::Seadragon.IImageConverter* op_MemberSelection()
        {
            return m_Interface;
        }

        [SpecialName]
        public unsafe global::Seadragon.IImageConverter* op_Implicit()
        {
            return m_Interface;
        }

        [SpecialName]
        public unsafe void op_Assign(global::Seadragon.IImageConverter* rhs)
        {
            // The old pointer is released before the new one is stored, so assigning null is how
            // holders drop the interface; the factory count rises only for a non-null pointer.
            this.Release();
            m_Interface = rhs;
            if ((m_Interface != null) && m_CreatedByUs)
            {
                NativeMethods.IncrementFactoryRefCount(NativeMethods.FactoryLoader);
            }
        }

        [SpecialName]
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool op_Equality(global::Seadragon.IImageConverter* rhs)
        {
            // Callers pass null to test whether the query produced an interface.
            return m_Interface == rhs;
        }

        [SpecialName]
        public unsafe IntPtr ToIntPtr()
        {
            return (IntPtr)m_Interface;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.IDisposable_Dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public partial class ComObjectBase : IDisposable
    {
        /// <summary>
        /// Root reference. It is AddRef'd when wrapping a caller's pointer, taken as returned from
        /// CreateComponent otherwise, and released once by ReleaseNative.
        /// </summary>
        protected unsafe ISdUnknown* m_pUnk;
        protected readonly ImageConverterWrapper m_Interface;
        protected int m_CreatingThread;
        /// <summary>
        /// True when wrapping a caller's pointer, false when the factory created the component.
        /// </summary>
        protected bool m_ExternallyCreated;

        /// <summary>
        /// Wraps an existing native object: takes a reference on it and queries IImageConverter,
        /// giving the reference back if the query fails.
        /// </summary>
        protected unsafe ComObjectBase(IntPtr native)
        {
            m_Interface = new ImageConverterWrapper();
            m_CreatingThread = Thread.CurrentThread.ManagedThreadId;
            m_ExternallyCreated = true;
            m_pUnk = (ISdUnknown*)native;
            m_pUnk->AddRef();
            NativeInterface = native;
            // Set only after the query succeeds; any exception before then, including the one
            // thrown below, makes the finally block release both the typed and the root pointer,
            // undoing the AddRef.
            bool success = false;
            try
            {
                m_Interface.op_Assign(NativeMethods.GetImageConverterFromUnknown(m_pUnk));
                if (m_Interface.op_Equality(null))
                {
                    throw new COMException("QueryInterface for IImageConverter failed.", unchecked((int)0x80004002));
                }
                success = true;
            }
            finally
            {
                if (!success)
                {
                    this.ReleaseNative();
                }
            }
        }

        /// <summary>
        /// Creates the named component through the factory. The derived class queries its typed
        /// interface.
        /// </summary>
        protected unsafe ComObjectBase(string componentName)
        {
            m_Interface = new ImageConverterWrapper();
            m_CreatingThread = Thread.CurrentThread.ManagedThreadId;
            m_ExternallyCreated = false;
            // m_Interface stays empty until the derived constructor assigns it.
            m_pUnk = NativeMethods.CreateComponent(NativeMethods.FactoryLoader, componentName);
            NativeInterface = (IntPtr)m_pUnk;
        }

        protected unsafe void Release(ISdUnknown* pUnk)
        {
            pUnk->Release();
        }

        protected unsafe void ThrowException(string sMsg, int r)
        {
            // Always throws, using the typed interface pointer as the exception source.
            throw NativeMethods.CreateExceptionFromHResult(((ISdUnknown*)m_Interface.op_Implicit()), sMsg, r);
        }

        private void DisposeManaged()
        {
            this.ReleaseNative();
        }

        private unsafe void ReleaseNative()
        {
            // Clears the typed pointer first, then the root; setting m_pUnk to null makes a second
            // call skip the root release.
            m_Interface.op_Assign(null);
            if (m_pUnk != null)
            {
                Release(m_pUnk);
                m_pUnk = null;
            }
        }

        /// <summary>
        /// Set only in the constructors, so it keeps the original pointer value after ReleaseNative
        /// clears m_pUnk.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public virtual IntPtr NativeInterface
        {
            get;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // The finally disposes the wrapper even if releasing the native pointers throws.
                try
                {
                    this.DisposeManaged();
                }
                finally
                {
                    ((IDisposable)m_Interface).Dispose();
                }
            }
            else
            {
                // Without disposing, only the native pointers are released; the wrapper object
                // itself is left alone.
                this.ReleaseNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public partial class ImageConverter : ComObjectBase
    {
        private ConvertFileCompletedEventHandler m_ConvertFileCompleted;
        private ConvertMemoryCompletedEventHandler m_ConvertMemoryCompleted;
        /// <summary>
        /// The base constructor performs the interface query on this path.
        /// </summary>
        public ImageConverter(IntPtr native)
            : base(native)
        {
        }

        public unsafe ImageConverter()
            : base("ImageConverter")
        {
            // Stays false on any failure, so the finally disposes the base, releasing the
            // factory-created component before the exception leaves.
            bool suppressReleaseOnCreationException = false;
            try
            {
                m_Interface.op_Assign(NativeMethods.GetImageConverterFromUnknown(m_pUnk));
                if (!m_Interface.op_Equality(null))
                {
                    suppressReleaseOnCreationException = true;
                }
                else
                {
                    int hr = unchecked(((int)2147500034));
                    throw new COMException("QueryInterface for IImageConverter failed on the Image Converter component"
                                , hr);
                }
            }
            finally
            {
                if (!suppressReleaseOnCreationException)
                {
                    base.Dispose(true);
                }
            }
        }

        public virtual string ConvertFile(string path, string basename)
        {
            // Blocking call: returns the converted path, or throws on a negative HRESULT.
            return this.ConvertFile(path, basename, false, null);
        }

        public event ConvertFileCompletedEventHandler ConvertFileCompleted
        {
            // Synchronized add and remove lock on the instance, so concurrent subscriptions do not
            // lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_ConvertFileCompleted = ((ConvertFileCompletedEventHandler)(Delegate.Combine(m_ConvertFileCompleted, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_ConvertFileCompleted = ((ConvertFileCompletedEventHandler)(Delegate.Remove(m_ConvertFileCompleted, value)));
            }
        }

        [SpecialName]
        protected void raise_ConvertFileCompleted(object sender, ConvertFileCompletedEventArgs e)
        {
            ConvertFileCompletedEventHandler evtHandler = null;
            // Copying the field first means a handler removed on another thread between the check
            // and the call cannot make the invocation null.
            evtHandler = m_ConvertFileCompleted;
            if (evtHandler != null)
            {
                evtHandler(sender, e);
            }
        }

        public event ConvertMemoryCompletedEventHandler ConvertMemoryCompleted
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_ConvertMemoryCompleted = ((ConvertMemoryCompletedEventHandler)(Delegate.Combine(m_ConvertMemoryCompleted, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_ConvertMemoryCompleted = ((ConvertMemoryCompletedEventHandler)(Delegate.Remove(m_ConvertMemoryCompleted, value)));
            }
        }

        [SpecialName]
        protected void raise_ConvertMemoryCompleted(object sender, ConvertMemoryCompletedEventArgs e)
        {
            ConvertMemoryCompletedEventHandler evtHandler = m_ConvertMemoryCompleted;
            if (evtHandler != null)
            {
                evtHandler(sender, e);
            }
        }

        public void ConvertFileAsync(string path, string basename, object userstate)
        {
            this.ConvertFile(path, basename, true, userstate);
        }

        public void ConvertFileAsync(string path, string basename)
        {
            // Passing this as the state marks "no user state"; the callback maps it back to null
            // for UserState.
            this.ConvertFile(path, basename, true, this);
        }

        public void ConvertMemory(byte[] pixels, IRect2D size, PixelFormat srcPixelFormat, PixelFormat dstPixelFormat, string path)
        {
            // With this as the state, a handler sees UserState as null.
            this.ConvertMemory(false, pixels, size, srcPixelFormat, dstPixelFormat, path, this);
        }

        public void ConvertMemoryAsync(byte[] pixels, IRect2D size, PixelFormat srcPixelFormat, PixelFormat dstPixelFormat, string path, object userstate)
        {
            this.ConvertMemory(true, pixels, size, srcPixelFormat, dstPixelFormat, path, userstate);
        }

        public void ConvertMemoryAsync(byte[] pixels, IRect2D size, PixelFormat srcPixelFormat, PixelFormat dstPixelFormat, string path)
        {
            this.ConvertMemory(true, pixels, size, srcPixelFormat, dstPixelFormat, path, this);
        }

        /// <summary>
        /// The synchronous form returns the converted file's path. The async form returns null and
        /// hands the state to the native converter as an IUnknown, which keeps it alive until the
        /// callback.
        /// </summary>
        private unsafe string ConvertFile(string path, string basename, bool async, object state)
        {
            int r;
            if (async)
            {
                // GetIUnknownForObject adds a reference to the returned pointer; a failed start
                // releases it here before throwing.
                IUnknown* pState = (IUnknown*)Marshal.GetIUnknownForObject(state);
                // A new delegate wrapping the instance callback is passed on each call, and the
                // result pointer is null in async mode.
                r = m_Interface.op_MemberSelection()->ConvertFile(path, basename,
                    new ConvertFileCompletedFromUnmanaged(ConvertFileCompletedCallbackFromUnmanaged), pState, null);
                if (r < 0)
                {
                    Marshal.Release((IntPtr)pState);
                    ThrowException("IImageConverter::ConvertFile failed", r);
                }
                // Async mode returns null; the path arrives later in
                // ConvertFileCompletedEventArgs.
                return null;
            }

            // Filled by the native call; its wide string is copied into a managed string before
            // the method returns.
            std.FileConversionResult result;
            r = m_Interface.op_MemberSelection()->ConvertFile(path, basename, null, null, &result);
            if (r < 0)
            {
                ThrowException("IImageConverter::ConvertFile failed", r);
            }
            return Marshal.PtrToStringUni(((IntPtr)((void*)NativeMethods.op_CWideStrPtr(&result))));
        }

        /// <summary>
        /// Both forms complete through ConvertMemoryCompletedCallbackFromUnmanaged; the synchronous
        /// one also throws when the conversion fails.
        /// </summary>
        private unsafe void ConvertMemory(bool async, byte[] pixels, IRect2D size, PixelFormat srcPixelFormat, PixelFormat dstPixelFormat, string path, object state)
        {
            IRect rect;
            // The managed rectangle is copied into a native IRect on the stack, corner by corner.
            rect.x0 = size.X0;
            rect.y0 = size.Y0;
            rect.x1 = size.X1;
            rect.y1 = size.Y1;
            IUnknown* pState = (IUnknown*)Marshal.GetIUnknownForObject(state);
            int r;
            // Pins pixels for the duration of the native call; the byte count passed is the whole
            // array length.
            fixed (byte* pPixels = pixels)
            {
                // PixelFormat values are cast to ImagePixelFormat by number, so the two enums must
                // share values.
                r = m_Interface.op_MemberSelection()->ConvertMemory(pPixels, pixels.Length, &rect,
                    (ImagePixelFormat)srcPixelFormat, (ImagePixelFormat)dstPixelFormat, path, async,
                    new ConvertMemoryCompletedFromUnmanaged(ConvertMemoryCompletedCallbackFromUnmanaged), pState);
            }
            if (r < 0)
            {
                ThrowException("IImageConverter::ConvertMemory failed", r);
            }
        }

        private unsafe void ConvertFileCompletedCallbackFromUnmanaged(int r, std.FileConversionResult* sNewFilePath
                    , IUnknown* state)
        {
            object unmanagedState = null;
            object convertState2 = null;
            ConvertFileCompletedEventArgs evt = null;
            string NewPath = null;
            unmanagedState = null;
            evt = null;
            // Only an HRESULT of exactly zero reads the path; a positive code yields no error and
            // a null path.
            if (r == 0)
            {
                NewPath = Marshal.PtrToStringUni(((IntPtr)((void*)NativeMethods.op_CWideStrPtr(sNewFilePath))));
            }

            IntPtr statePtr = new IntPtr(((void*)state));
            // Recovers the managed object behind the state pointer; the instance itself stands for
            // "no state" and is reported as null.
            unmanagedState = Marshal.GetObjectForIUnknown(statePtr);
            if (unmanagedState == this)
            {
                convertState2 = null;
            }
            else
            {
                convertState2 = unmanagedState;
            }

            // Completion is never reported as cancelled, and the typed pointer is the exception
            // source for a negative code.
            evt = new ConvertFileCompletedEventArgs(((ISdUnknown*)m_Interface.op_Implicit()), r, NewPath, false
                            , convertState2);
            raise_ConvertFileCompleted(this, evt);
        }

        private unsafe void ConvertMemoryCompletedCallbackFromUnmanaged(int r, IUnknown* state)
        {
            object unmanagedState = null;
            object convertState2 = null;
            ConvertMemoryCompletedEventArgs evt = null;
            IntPtr statePtr = new IntPtr(((void*)state));
            // Same state mapping as the file callback: this becomes null, and anything else is
            // handed to UserState unchanged.
            unmanagedState = Marshal.GetObjectForIUnknown(statePtr);
            if (unmanagedState == this)
            {
                convertState2 = null;
            }
            else
            {
                convertState2 = unmanagedState;
            }

            evt = new ConvertMemoryCompletedEventArgs(((ISdUnknown*)m_Interface.op_Implicit()), r, false
                            , convertState2);
            raise_ConvertMemoryCompleted(this, evt);
        }
    }
}
