/*
 * Wraps one native container object through two interfaces: the reader, kept by the base in
 * m_Interface, and the writer in m_InterfaceDBC, both queried from the same unknown pointer during
 * construction. Writes hand the writer a pinned byte buffer, or a whole file first read into one.
 * Saves run either synchronously or asynchronously. The async form keeps its state object listed
 * in m_PendingAsyncOperations and hands it to native code as an IUnknown. The native completion
 * callback maps it back, builds the event args and raises SaveCompleted. Dispose releases the
 * writer before the base's references.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    
    public unsafe partial class BlobContainer : ContainerReaderComBase, IDisposable
    {
        /// <summary>
        /// Readonly wrapper whose pointer changes only through op_Assign: it is set in
        /// CreateUnmanagedResources and cleared in DisposeUnmanagedResources.
        /// </summary>
        protected readonly ContainerWriterWrapper m_InterfaceDBC;

        /// <summary>
        /// Holds the state of each async save between the Save call and its completion callback. An
        /// entry is added before the native call and removed either on a failed start or in the
        /// callback.
        /// </summary>
        private Collection<object> m_PendingAsyncOperations;

        public BlobContainer(IntPtr native)
            : base(native)
        {
            // The wrapper must exist before Init, which assigns the writer pointer into it.
            m_InterfaceDBC = new ContainerWriterWrapper();
            Init();
        }

        protected BlobContainer(string componentName)
            : base(componentName)
        {
            // Same order as the pointer constructor: the wrapper first, then Init.
            m_InterfaceDBC = new ContainerWriterWrapper();
            Init();
        }

        /// <summary>
        /// If either query fails, the base is disposed before the exception leaves.
        /// </summary>
        private void Init()
        {
            // Stays false if either step throws, so the finally can dispose the base without
            // catching and rethrowing the exception.
            bool succeeded = false;
            try
            {
                // The pending list is built before any interface query, so it exists whenever the
                // writer does.
                CreateManagedResources();
                CreateUnmanagedResources();
                succeeded = true;
            }
            finally
            {
                if (!succeeded)
                {
                    base.Dispose(true);
                }
            }
        }

        protected void CreateManagedResources()
        {
            m_PendingAsyncOperations = new Collection<object>();
        }

        protected unsafe void CreateUnmanagedResources()
        {
            m_Interface.op_Assign(NativeMethods.GetContainerReader(m_pUnk));
            // The reader is checked before the writer is queried, so a missing reader fails
            // construction without touching m_InterfaceDBC.
            if (m_Interface.op_Equality(null))
            {
                throw new COMException(
                    "QueryInterface for IContainerReader failed on the BlobContainer component",
                    unchecked((int)0x80004002));
            }

            m_InterfaceDBC.op_Assign(NativeMethods.GetContainerWriterFromUnknown(m_pUnk));
            if (m_InterfaceDBC.op_Equality(null))
            {
                throw new COMException(
                    "QueryInterface for IContainerWriter failed on the BlobContainer component",
                    unchecked((int)0x80004002));
            }
        }

        private void DisposeManagedResources()
        {
            DisposeUnmanagedResources();
        }

        private unsafe void 
        DisposeUnmanagedResources()
        {
            // Assigning null releases the writer pointer but keeps the wrapper object, which only
            // the disposing path disposes.
            m_InterfaceDBC.op_Assign(null);
        }

        public virtual void Save()
        {
            // No callback or state is passed, so no SaveCompleted is tied to this call; a failure
            // throws from the shared check.
            Save(false, null);
        }

        /// <summary>
        /// The async form lists the state as pending and hands it to the native save as an
        /// IUnknown; SaveCompleted reports the result.
        /// </summary>
        private unsafe void Save(bool async, object state)
        {
            int r;
            if (async)
            {
                // Listed before the native call, so the callback's removal finds the entry even if
                // it runs before Save returns.
                m_PendingAsyncOperations.Add(state);
                // GetIUnknownForObject returns an added reference, which is given back with
                // Marshal.Release if the save does not start.
                IUnknown* pState = (IUnknown*)Marshal.GetIUnknownForObject(state);
                r = m_InterfaceDBC.op_MemberSelection()->Save(new SaveCompletedFromUnmanaged(SaveCompletedCallbackFromUnmanaged), pState);
                // On a failed start, the list entry and the reference are undone here; the shared
                // check below then throws.
                if (r < 0)
                {
                    m_PendingAsyncOperations.Remove(state);
                    Marshal.Release((IntPtr)pState);
                }
            }
            else
            {
                r = m_InterfaceDBC.op_MemberSelection()->Save(null, null);
            }
            // Any negative HRESULT counts as failure, on both the sync and the async path.
            if (r < 0)
            {
                ThrowException("IContainerWriter::Save failed", r);
            }
        }

        public event SaveCompletedEventHandler SaveCompleted;

        protected void raise_SaveCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Copied to a local, so a handler removed by another thread between the check and the
            // call cannot leave a null delegate to invoke.
            SaveCompletedEventHandler tmpHandler = this.SaveCompleted;
            if ((tmpHandler != null))
            {
                tmpHandler(sender, e);
            }
        }

        public virtual void SaveAsync(object userState)
        {
            // The caller's userState comes back as the event's UserState, unless it is this
            // container.
            Save(true, userState);
        }

        public virtual void SaveAsync()
        {
            // Passing the container as its own state makes the callback report a null UserState.
            Save(true, this);
        }
        
        private unsafe void 
        SaveCompletedCallbackFromUnmanaged(int r, IUnknown* state)
        {
            object tmpSender = null;
            object sender = null;
            AsyncCompletedEventArgs e = null;

            // Retrieving the pointer from the out-of-band state field of the Save call.
            // The pointer to this instance is not retained - we rely on the operation
            // being enlisted on m_PendingAsyncOperations until the callback occurs.
            IntPtr pSaveState = new System.IntPtr(state);
        
            // Recovers the managed state object that was given to Save; for SaveAsync() it is this
            // container.
            tmpSender = Marshal.GetObjectForIUnknown(pSaveState);
            
            // The container itself marks "no user state", so the event gets null instead.
            if(tmpSender == this)
            {
                sender = null;
            }
            else
            {
                sender = tmpSender;
            }

            Exception error;

            // A failure is built into an exception from the writer interface and carried in the
            // event args, not thrown.
            if(r < 0)
            {
                error = NativeMethods.CreateExceptionFromHResult(
                    (ISdUnknown*)m_InterfaceDBC.op_Implicit(),
                    "IContainerWriter::Save failed",
                    r);
            }
            else
            {
                error = null;
            }
            // false marks the operation as not cancelled; sender becomes the args' UserState.
            e = new AsyncCompletedEventArgs(error, false, sender);

            // Release the reference from the instance list we kept so that the
            // operation isn't garbage collected until the callback.
            m_PendingAsyncOperations.Remove(tmpSender);
            
            // The event's sender is this container; the state travels in e.UserState.
            raise_SaveCompleted(this, e);
        }

        /// <summary>
        /// Reads the whole stream, from its start, into memory and then writes it as a byte array.
        /// The (int) casts limit files to int.MaxValue bytes.
        /// </summary>
        public virtual void Write(string path, Compression compression, System.IO.FileStream file, bool overwrite)
        {
            byte[] data = null;
            // Resize on a null array allocates a zeroed array of the stream's length.
            System.Array.Resize(ref data, (int)file.Length);
            file.Position = 0;
            int read = 0;
            int count;
            // Read may return fewer bytes than asked, so each pass fills from the offset reached.
            // For example, a 10-byte file read as 6 then 4 bytes ends at read = 10. A return of 0
            // ends the loop early and leaves the tail zeroed.
            while (read < data.Length && (count = file.Read(data, read, data.Length - read)) > 0)
            {
                read += count;
            }
            Write(path, compression, data, overwrite);
        }

        /// <summary>
        /// Writing to a path already written fails unless overwrite is set.
        /// </summary>
        public virtual unsafe void Write(string path, Compression compression, byte[] data, bool overwrite)
        {
            int r;
            // Pins the array only for the native call; for an empty array pData is null and the
            // length passed is 0.
            fixed (byte* pData = data)
            {
                r = m_InterfaceDBC.op_MemberSelection()->Write(path, compression, pData, data.Length, overwrite);
            }
            if (r < 0)
            {
                ThrowException("IContainerWriter::Write failed", r);
            }
        }

        /// <summary>
        /// When disposing, this releases the writer, then the base, then disposes the writer
        /// wrapper; nested finally blocks make each later step run even if an earlier one throws.
        /// When not disposing, it only releases the writer pointer and then the base's references.
        /// </summary>
        protected override void Dispose(System.Boolean disposing)
        {
            if(disposing)
            {
                try
                {
                    DisposeManagedResources();
                }
                finally
                {
                    try
                    {
                        base.Dispose(true);
                    }
                    finally
                    {
                        m_InterfaceDBC.Dispose();
                    }
                }
            }
            else
            {
                try
                {
                   DisposeUnmanagedResources();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
