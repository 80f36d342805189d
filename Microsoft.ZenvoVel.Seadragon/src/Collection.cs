/*
 * Wraps a native collection component, either an existing native object or a new one made by name,
 * and adds items to it synchronously or asynchronously or enumerates them. Both constructors run
 * Init, which makes the pending list and queries ICollection from the base's m_pUnk into
 * m_InterfaceC. An async add lists its state in m_PendingAsyncOperations and gives native code a
 * callback. When native code calls back, the state is unlisted and AddItemCompleted is raised.
 * Disposal releases the ICollection reference before the base lets go of its own.
 */
namespace Microsoft.ZenvoVel.Seadragon {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using System.Collections.ObjectModel;
    using global::Seadragon;

    public partial class Collection : BlobContainer, System.Collections.IEnumerable
    {
		/// <summary>
		/// Holds the ICollection reference queried in CreateUnmanagedResources; every native call
		/// in this class goes through it.
		/// </summary>
		readonly CollectionHandle m_InterfaceC;

        unsafe  global::Seadragon.ICollectionItemIterator * m_Iterator;

        AddItemCompletedEventHandler m_AddItemCompleted;
        /// <summary>
        /// States of async adds that have not completed yet. Removal is by equality, so a state
        /// listed twice stays listed until both of its adds complete.
        /// </summary>
        Collection<Object> m_PendingAsyncOperations;

        public Collection(IntPtr native) : base(native) {
            m_InterfaceC = new CollectionHandle();
            Init();
        }

        public Collection() : base("Collection") {
            m_InterfaceC = new CollectionHandle();
            Init();
        }

        /// <summary>
        /// If the query fails, the base is disposed before the exception leaves.
        /// </summary>
        void Init() {
            bool succeeded = false;
            try {
                CreateManagedResources();
                CreateUnmanagedResources();
                succeeded = true;
            }
            finally {
                if (!succeeded) {
                    base.Dispose(true);
                }
            }
        }

        unsafe void CreateUnmanagedResources() {
            m_InterfaceC.op_Assign(NativeMethods.GetCollectionFromUnknown(m_pUnk));

            if (m_InterfaceC.op_Equality(null)) {
                throw new COMException(
                    "QueryInterface for ICollection failed on the Collection component", 
                    -2147467262);
            }
        }

        void CreateManagedResources() {
            m_PendingAsyncOperations = new Collection<Object>();
        }
        
        void ReleaseManagedResources() {
            ReleaseUnmanagedResources();
        }

        unsafe void ReleaseUnmanagedResources() {
	        m_InterfaceC.op_Assign(null);
        }
        
        unsafe public virtual System.Collections.IEnumerator GetEnumerator() {
            System.Collections.IEnumerator curEnum = null;

            // Each call makes a new enumerator, which takes its own native iterator from the
            // current ICollection pointer; disposing the enumerator releases that iterator.
            curEnum = new CollectionEnumerator(m_InterfaceC.op_Implicit());

            return curEnum;
        }

        public virtual int AddItem(string initString, [MarshalAs(UnmanagedType.U1)] bool isPath, string componenttype)
        {
            return AddItem(initString, isPath, componenttype, false, null);
        }

		public event AddItemCompletedEventHandler AddItemCompleted
		{
			// Synchronized locks on this instance, so concurrent subscribes and unsubscribes don't
			// overwrite each other's delegate list.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
                m_AddItemCompleted = (AddItemCompletedEventHandler) Delegate.Combine(m_AddItemCompleted, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
                m_AddItemCompleted = (AddItemCompletedEventHandler) Delegate.Remove(m_AddItemCompleted, value);
			}
		}

		[SpecialName]
		protected void raise_AddItemCompleted(object sender, AddItemCompletedEventArgs e)
		{
			AddItemCompletedEventHandler handler;
			// Reading the field once means a handler removed on another thread after the null
			// check cannot turn the call into a null dereference.
			handler = m_AddItemCompleted;
			if (handler != null)
			{
				handler(sender, e);
			}
		}

        /// <summary>
        /// The synchronous form returns the new item's id. The async form returns 0; the state is
        /// listed as pending and handed to the native call as an IUnknown, and the id comes with
        /// AddItemCompleted.
        /// </summary>
        unsafe int AddItem(string initString, bool isPath, string componenttype, bool async, Object state) {
            int itemId = 0;
            int r;
            if (async) {
                m_PendingAsyncOperations.Add(state);
                // GetIUnknownForObject takes a reference on the state's COM wrapper. The failure
                // branch below releases it; on success it goes to the native call.
                IUnknown * pState = (IUnknown *)Marshal.GetIUnknownForObject(state);
                r = m_InterfaceC.op_MemberSelection()->AddItem(initString, isPath, componenttype,
                    new AddItemCompletedFromUnmanaged(AddItemCompletedCallbackFromUnmanaged), pState, null);
                // On a failed start, the state is unlisted and its IUnknown released. The check at
                // the end still throws because r stays negative.
                if (r < 0) {
                    m_PendingAsyncOperations.Remove(state);
                    Marshal.Release((IntPtr)pState);
                }
            }
            else {
                // The synchronous call passes no callback or state and gets the new id written
                // into itemId.
                r = m_InterfaceC.op_MemberSelection()->AddItem(initString, isPath, componenttype, null, null, &itemId);
            }
            if (r < 0) {
                ThrowException("ICollection::AddItem failed", r);
            }
            return itemId;
        }

        public virtual void AddItemAsync(string initString, [MarshalAs(UnmanagedType.U1)] bool isPath, string componenttype, Object userstate)
        {
            AddItem(initString, isPath, componenttype, true, userstate);
        }

        public virtual void AddItemAsync(string initString, [MarshalAs(UnmanagedType.U1)] bool isPath, string componenttype)
        {
            AddItem(initString, isPath, componenttype, true, this);
        }

        unsafe void AddItemCompletedCallbackFromUnmanaged(int r, int itemid, IUnknown* state) {
            Object so = null;
            Object user = null;
            AddItemCompletedEventArgs evArgs = null;
            IntPtr iunknown = new IntPtr(state);

            // Gets back the managed object behind the IUnknown made in AddItem, the same object
            // that was listed as pending.
            so = Marshal.GetObjectForIUnknown(iunknown);

            // If the user state is the "this" pointer, set user object to null.
            // (Because for the managed code, there user state is "this" only if it is not specified by the API caller.
            // For the async API caller, the "this" object should be treated as null)
            if (so == this) {
                user = null;
            } else {
                user = so;
            }
            
            // The arguments carry the base's native interface m_Interface, the result code, the
            // new id and the user state. The fourth argument is always false here.
            evArgs = new AddItemCompletedEventArgs(
                (ISdUnknown *)m_Interface.op_Implicit(), 
                r,
                itemid,
                false, 
                user);

            // The state is unlisted before the event is raised, so a handler that starts another
            // add with the same state gets its own entry.
            m_PendingAsyncOperations.Remove(so);

            raise_AddItemCompleted(this, evArgs);
        }


        /// <summary>
        /// With disposing true, the ICollection reference goes first, then the base's, and the
        /// handle object last. With false, only the pointer is cleared and the base is told false.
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
                        m_InterfaceC.Dispose();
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
