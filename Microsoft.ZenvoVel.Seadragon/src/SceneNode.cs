/*
 * Wrappers that expose native Seadragon components to .NET code through ISdUnknown pointers. Each
 * Handle class owns one typed interface pointer. Its op_Assign releases the old pointer before
 * storing the new one, and a non-null assignment made while m_CreatedByUs is set also bumps the
 * factory reference count. Each Base class owns the component's ISdUnknown plus one Handle, and
 * gets its pointer either by creating the component by name through the factory or by wrapping an
 * existing pointer after taking its own reference. The wrapping constructor or the derived class
 * then queries the typed interface and throws a COMException when the result is null. Disposal
 * drops the typed pointer first and the unknown pointer second, and SceneNode and GenericSource
 * also turn native callbacks into .NET events.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    public partial class SceneNode : SceneNodeComponent
    {
        /// <summary>
        /// Multicast list behind the public HighestLodNeededChanged event; it is null while no
        /// handler is attached.
        /// </summary>
        private SceneNode.SceneNodePropertyChangedDelegate highestLodNeededChanged;
        /// <summary>
        /// Multicast list behind HighestLodPresentChanged, managed the same way as
        /// highestLodNeededChanged.
        /// </summary>
        private SceneNode.SceneNodePropertyChangedDelegate highestLodPresentChanged;
        /// <summary>
        /// Bound to HighestLodNeededChangedCallback in Init, which turns it into the function
        /// pointer passed to Subscribe for the HighestLodNeeded event.
        /// </summary>
        private SceneNode.ReceiveEventFromProxy HighestLodNeededChangedDelegate;
        /// <summary>
        /// Bound to HighestLodPresentChangedCallback and subscribed under the HighestLodPresent
        /// event name.
        /// </summary>
        private SceneNode.ReceiveEventFromProxy HighestLodPresentChangedDelegate;
        /// <summary>
        /// Created in Init from the node's event publisher. It is null before Init and after
        /// UnsubscribeLodEvents, which relies on that null check to delete it at most once.
        /// </summary>
        private unsafe UMEventSubscriberProxy* eventSubscriberProxy_;
        /// <summary>
        /// True only from the end of Init until UnsubscribeLodEvents calls Unsubscribe, so
        /// Unsubscribe runs at most once and never on a proxy that did not finish subscribing.
        /// </summary>
        private bool subscribed_;
        
        /// <summary>
        /// Creates the named component through the base, then queries ISceneNode and subscribes in
        /// Init. If Init throws, the finally block hands cleanup to the base and the exception
        /// still propagates, because there is no catch.
        /// </summary>
        public SceneNode(string componentName) : 
                base(componentName)
        {
            // Init sets this flag to true only as its last step, so a failure anywhere inside Init
            // leaves it false.
            this.subscribed_ = false;
            bool success = false;
            try
            {
                this.Init();
                success = true;
            }
            finally
            {
                if (!success)
                {
                    base.Dispose(true);
                }
            }
        }
        
        /// <summary>
        /// Follows the same sequence as the named constructor, with the component name fixed to
        /// "SceneNode".
        /// </summary>
        public SceneNode() : 
                base("SceneNode")
        {
            this.subscribed_ = false;
            bool success = false;
            try
            {
                this.Init();
                success = true;
            }
            finally
            {
                if (!success)
                {
                    base.Dispose(true);
                }
            }
        }
        
        /// <summary>
        /// Wraps an existing native node without subscribing to its events. This is the form the
        /// LOD callbacks hand to event handlers.
        /// </summary>
        public SceneNode(System.IntPtr native) : 
                base(native)
        {
            this.subscribed_ = false;
        }
        
        /// <summary>
        /// Queries ISceneNode, then subscribes the two LOD callbacks to the node's event publisher
        /// through a native proxy. The delegates are kept in fields for as long as the proxy can
        /// call them.
        /// </summary>
        private unsafe void Init()
        {
            // Queries ISceneNode from the unknown pointer set up by the base. A null result means
            // the component lacks the interface, and that is reported as a COMException with a
            // fixed failure code.
            this.m_Interface.op_Assign(NativeMethods.QueryInterface<global::Seadragon.ISceneNode>(this.m_pUnk));
            if ((this.m_Interface.op_Equality(null) != false))
            {
                throw new System.Runtime.InteropServices.COMException("QueryInterface for ISceneNode failed on the Scene Node component", -2147467262);
            }
            global::Seadragon.IEventPublisher* publisher = null;
            // A negative HRESULT goes to ThrowException, which always throws, so the proxy is
            // never built from an unset publisher.
            int r = this.m_Interface.op_MemberSelection()->GetEventPublisher(&publisher);
            if ((r < 0))
            {
                this.ThrowException("ISceneNode::GetEventPublisher failed", r);
            }
            // The proxy is built while this method still holds the publisher reference from
            // GetEventPublisher, and that reference is released right afterwards. Swapping the two
            // steps would pass Create a pointer this method no longer holds.
            this.eventSubscriberProxy_ = UMEventSubscriberProxy.Create(publisher);
            ((ISdUnknown*)(publisher))->Release();
            // Both delegates are stored in fields before either Subscribe call, so each function
            // pointer handed out refers to an object that is already reachable from this node.
            this.HighestLodNeededChangedDelegate = new SceneNode.ReceiveEventFromProxy(this.HighestLodNeededChangedCallback);
            this.HighestLodPresentChangedDelegate = new SceneNode.ReceiveEventFromProxy(this.HighestLodPresentChangedCallback);
            // Marshal.GetFunctionPointerForDelegate does not keep the delegate alive by itself.
            // Each event name is subscribed in a separate call, with its own callback.
            this.eventSubscriberProxy_->Subscribe("HighestLodNeeded", System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(this.HighestLodNeededChangedDelegate));
            this.eventSubscriberProxy_->Subscribe("HighestLodPresent", System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(this.HighestLodPresentChangedDelegate));
            // Set last, so if either Subscribe throws the flag stays false: UnsubscribeLodEvents
            // then skips Unsubscribe but still deletes the proxy.
            this.subscribed_ = true;
        }
        
        /// <summary>
        /// Tears down the LOD-event subscription: unsubscribes once and frees the proxy. A node
        /// that never subscribed has nothing to tear down.
        /// </summary>
        private unsafe void UnsubscribeLodEvents()
        {
            // Unsubscribe is a call on the proxy, so it has to run before the proxy is deleted
            // below.
            if (this.subscribed_)
            {
                this.eventSubscriberProxy_->Unsubscribe();
                this.subscribed_ = false;
            }
            // Checked separately from subscribed_, because a proxy can exist without a completed
            // subscription when Init stopped between Create and the last Subscribe.
            if ((this.eventSubscriberProxy_ != null))
            {
                UMEventSubscriberProxy.Delete(this.eventSubscriberProxy_);
                this.eventSubscriberProxy_ = null;
            }
        }
        
        /// <summary>
        /// The managed disposal step; for this class it is the same teardown the finalizer path
        /// runs.
        /// </summary>
        private void DisposeManaged()
        {
            this.UnsubscribeLodEvents();
        }
        
        public event SceneNode.SceneNodePropertyChangedDelegate HighestLodNeededChanged
        {
            // Synchronized makes the accessor lock on the instance, so concurrent adds and removes
            // cannot overwrite each other's Combine or Remove result.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                // Delegate.Combine with a null list returns value itself. Adding the same handler
                // twice makes it run twice per event.
                this.highestLodNeededChanged = ((SceneNode.SceneNodePropertyChangedDelegate)(System.Delegate.Combine(this.highestLodNeededChanged, value)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                // Delegate.Remove takes out the last matching occurrence. A handler that is not in
                // the list leaves the list unchanged, and removing the only one leaves null.
                this.highestLodNeededChanged = ((SceneNode.SceneNodePropertyChangedDelegate)(System.Delegate.Remove(this.highestLodNeededChanged, value)));
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_HighestLodNeededChanged(SceneNode sceneNode)
        {
            // The list is read once into a local, so a remove on another thread between the null
            // check and Invoke cannot leave a null to call.
            SceneNode.SceneNodePropertyChangedDelegate handler = this.highestLodNeededChanged;
            if ((handler != null))
            {
                // Handlers run in the order they were added. If one throws, the handlers after it
                // do not run.
                handler.Invoke(sceneNode);
            }
        }
        
        /// <summary>
        /// Uses the same synchronized add and remove pattern as HighestLodNeededChanged, over the
        /// highestLodPresentChanged list.
        /// </summary>
        public event SceneNode.SceneNodePropertyChangedDelegate HighestLodPresentChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.highestLodPresentChanged = ((SceneNode.SceneNodePropertyChangedDelegate)(System.Delegate.Combine(this.highestLodPresentChanged, value)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.highestLodPresentChanged = ((SceneNode.SceneNodePropertyChangedDelegate)(System.Delegate.Remove(this.highestLodPresentChanged, value)));
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_HighestLodPresentChanged(SceneNode sceneNode)
        {
            // Takes a local copy for the same reason as raise_HighestLodNeededChanged.
            SceneNode.SceneNodePropertyChangedDelegate handler = this.highestLodPresentChanged;
            if ((handler != null))
            {
                handler.Invoke(sceneNode);
            }
        }
        
        /// <summary>
        /// Entered from native code through HighestLodNeededChangedDelegate each time the proxy
        /// reports the HighestLodNeeded event.
        /// </summary>
        private unsafe void HighestLodNeededChangedCallback(IUnknown* eventData)
        {
            // The event data pointer is wrapped through the IntPtr constructor, which skips Init.
            // The wrapper handed to handlers therefore never subscribes to events of its own.
            System.IntPtr ptr = new System.IntPtr(((void*)eventData));
            this.raise_HighestLodNeededChanged(new SceneNode(ptr));
        }
        
        /// <summary>
        /// Counterpart of HighestLodNeededChangedCallback for the HighestLodPresent event; it
        /// raises HighestLodPresentChanged.
        /// </summary>
        private unsafe void HighestLodPresentChangedCallback(IUnknown* eventData)
        {
            System.IntPtr ptr = new System.IntPtr(((void*)eventData));
            this.raise_HighestLodPresentChanged(new SceneNode(ptr));
        }
        
        /// <summary>
        /// Both paths run UnsubscribeLodEvents and then let the base dispose, so the native
        /// subscription is torn down before the component it refers to goes away. The finally block
        /// makes sure the base still releases its references if that teardown throws.
        /// </summary>
        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // DisposeManaged only calls UnsubscribeLodEvents here, so the two branches differ only
            // in the flag passed on to the base.
            if (disposing)
            {
                try
                {
                    this.DisposeManaged();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    this.UnsubscribeLodEvents();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
        
        /// <summary>
        /// The signature the native proxy calls. Its IUnknown pointer is the event data, which the
        /// callbacks wrap in a new SceneNode.
        /// </summary>
        private unsafe delegate void ReceiveEventFromProxy(IUnknown* eventData);
        
        /// <summary>
        /// Handler type for both LOD events. The argument is a new wrapper built from the event
        /// data, not the object that raised the event.
        /// </summary>
        public delegate void SceneNodePropertyChangedDelegate(SceneNode sceneNode);
    }
    
    public partial class EventPublisherWrapper : System.IDisposable
    {
        
        /// <summary>
        /// The typed pointer this wrapper exposes. ReleaseInterface passes it to
        /// NativeMethods.ReleaseInterface and then sets it to null.
        /// </summary>
        protected unsafe global::Seadragon.IEventPublisher* m_Interface;
        
        protected int m_CreatingThread;
        
        /// <summary>
        /// Passed along with the pointer on each release, so the release helper can tell how the
        /// pointer was obtained.
        /// </summary>
        protected bool m_CreatedByUs;
        
        /// <summary>
        /// Leaves m_Interface set after the release. Callers either overwrite it, as op_Assign
        /// does, or set it to null, as ReleaseInterface does.
        /// </summary>
        unsafe void Release()
        {
            NativeMethods.ReleaseInterface((ISdUnknown*)m_Interface, m_CreatedByUs);
        }

        private unsafe void ReleaseInterface()
        {
            this.Release();
            this.m_Interface = null;
        }
        
        /// <summary>
        /// Returns the raw pointer for calls through it. No reference is added, and the result is
        /// null once the interface has been released.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe global::Seadragon.IEventPublisher* op_MemberSelection()
        {
            return this.m_Interface;
        }
        
        /// <summary>
        /// Only the disposing path releases anything; Dispose(false) does nothing in this class.
        /// </summary>
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseInterface();
            }
        }
        
        /// <summary>
        /// Runs the disposing path, then tells the runtime this object needs no finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
    
    public partial class DrawingHandle : System.IDisposable
    {
        
        protected unsafe global::Seadragon.IDrawing* m_Interface;
        
        protected int m_CreatingThread;
        
        protected bool m_CreatedByUs;
        
        /// <summary>
        /// Starts empty with m_CreatedByUs true, so every later non-null op_Assign also bumps the
        /// factory reference count.
        /// </summary>
        public unsafe DrawingHandle()
        {
            this.m_Interface = null;
            // Records the managed thread id of whichever thread constructs the handle.
            this.m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            this.m_CreatedByUs = true;
        }
        
        /// <summary>
        /// Hands the current pointer and m_CreatedByUs to NativeMethods.ReleaseInterface without
        /// clearing the field.
        /// </summary>
        unsafe void Release()
        {
            NativeMethods.ReleaseInterface((ISdUnknown*)m_Interface, m_CreatedByUs);
        }

        private unsafe void ReleaseInterface()
        {
            this.Release();
            this.m_Interface = null;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe global::Seadragon.IDrawing* op_MemberSelection()
        {
            return this.m_Interface;
        }
        
        /// <summary>
        /// Returns the same pointer as op_MemberSelection, in the raw form ThrowException in
        /// DrawingBase casts to ISdUnknown.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe global::Seadragon.IDrawing* op_Implicit()
        {
            return this.m_Interface;
        }
        
        /// <summary>
        /// The old pointer is released before the new one is stored, so assigning null is how an
        /// owner drops the interface. ReleaseNative in DrawingBase does exactly that.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe void op_Assign(global::Seadragon.IDrawing* rhs)
        {
            this.Release();
            this.m_Interface = rhs;
            // For example, storing a query result with m_CreatedByUs true calls
            // IncrementFactoryRefCount once, while storing null makes no call.
            if (((this.m_Interface != null) 
                        && this.m_CreatedByUs))
            {
                NativeMethods.IncrementFactoryRefCount(NativeMethods.FactoryLoader);
            }
        }
        
        /// <summary>
        /// Compares pointer identity only. The owning classes pass null to test whether a query
        /// produced an interface.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool op_Equality(global::Seadragon.IDrawing* rhs)
        {
            return this.m_Interface == rhs;
        }
        
        /// <summary>
        /// Converts to IntPtr for callers outside unsafe code. The value is the typed IDrawing
        /// pointer, not the component's unknown pointer.
        /// </summary>
        public static unsafe implicit operator System.IntPtr(DrawingHandle handle)
        {
            return (System.IntPtr)handle.m_Interface;
        }
        
        /// <summary>
        /// Dispose(false) leaves the pointer alone, so the pointer is released only by an explicit
        /// Dispose or by the owning class assigning null.
        /// </summary>
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseInterface();
            }
        }
        
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
    
    public partial class DrawingBase : System.IDisposable
    {
        
        /// <summary>
        /// Holds one reference to the component, obtained either from CreateComponent or from the
        /// AddRef in the wrapping constructor. ReleaseNative gives that reference back and sets the
        /// field to null.
        /// </summary>
        protected unsafe ISdUnknown* m_pUnk;
        
        /// <summary>
        /// The handle object lives as long as this wrapper; only the IDrawing pointer inside it
        /// changes.
        /// </summary>
        protected readonly DrawingHandle m_Interface;
        
        protected int m_CreatingThread;
        
        /// <summary>
        /// True when wrapping a pointer supplied by the caller, false when the component was
        /// created by name.
        /// </summary>
        protected bool m_ExternallyCreated;

        /// <summary>
        /// Wraps an existing native object: takes a reference on it and queries IDrawing,
        /// giving the reference back if the query fails.
        /// </summary>
        protected unsafe DrawingBase(System.IntPtr native)
        {
            // The handle is created first, so ReleaseNative can run in the finally block below
            // even when the query fails.
            this.m_Interface = new DrawingHandle();
            this.m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            this.m_ExternallyCreated = true;
            this.m_pUnk = ((ISdUnknown*)(native));
            // The wrapper takes its own reference, so the caller still owns, and later releases,
            // the reference it passed in.
            this.m_pUnk->AddRef();
            bool success = false;
            try
            {
                // The GetDrawingFromUnknown result goes through op_Assign, which also counts it
                // with the factory; a null result is caught on the next line.
                this.m_Interface.op_Assign(NativeMethods.GetDrawingFromUnknown(this.m_pUnk));
                if ((this.m_Interface.op_Equality(null) != false))
                {
                    throw new System.Runtime.InteropServices.COMException("QueryInterface for IDrawing failed.", -2147467262);
                }
                success = true;
            }
            finally
            {
                if (!success)
                {
                    // Drops the handle's pointer and the reference added above; the exception then
                    // continues out of the constructor.
                    this.ReleaseNative();
                }
            }
        }

        /// <summary>
        /// Creates the named component through the factory. The derived class queries its typed
        /// interface.
        /// </summary>
        protected unsafe DrawingBase(string componentName)
        {
            // No query happens here, so m_Interface holds null until the derived constructor
            // assigns the IDrawing pointer.
            this.m_Interface = new DrawingHandle();
            this.m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            this.m_ExternallyCreated = false;
            // The shared FactoryLoader and the given name select the component to create.
            this.m_pUnk = NativeMethods.CreateComponent(NativeMethods.FactoryLoader, componentName);
        }

        /// <summary>
        /// Releases exactly one reference on the given pointer; ReleaseNative uses it for m_pUnk.
        /// </summary>
        protected unsafe void Release(ISdUnknown* pUnk)
        {
            pUnk->Release();
        }
        
        protected unsafe void ThrowException(string sMsg, int r)
        {
            // Always throws, so code after a call is never reached. The exception is built from
            // the typed interface pointer, the message and the HRESULT.
            throw NativeMethods.CreateExceptionFromHResult(((ISdUnknown*)(this.m_Interface.op_Implicit())), sMsg, r);
        }
        
        private void DisposeManaged()
        {
            this.ReleaseNative();
        }
        
        private unsafe void ReleaseNative()
        {
            // The typed interface is dropped before the unknown pointer. A second call finds
            // m_pUnk null and only repeats op_Assign(null).
            this.m_Interface.op_Assign(null);
            if ((this.m_pUnk != null))
            {
                Release(this.m_pUnk);
                this.m_pUnk = null;
            }
        }
        
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // The managed path releases the native pointers and then disposes the handle object in
            // finally, so the handle is disposed even if the release throws. The finalizer path
            // only releases the pointers and leaves the handle object untouched.
            if (disposing)
            {
                try
                {
                    this.DisposeManaged();
                }
                finally
                {
                    ((System.IDisposable)(this.m_Interface)).Dispose();
                }
            }
            else
            {
                this.ReleaseNative();
            }
        }
        
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
    
    public class Drawing : DrawingBase
    {
        
        /// <summary>
        /// Wraps an existing pointer; the IDrawing query and its failure cleanup are done by
        /// DrawingBase.
        /// </summary>
        public Drawing(System.IntPtr native) : 
                base(native)
        {
        }
        
        /// <summary>
        /// Creates the "Drawing" component and queries IDrawing here, because the named base
        /// constructor does not query.
        /// </summary>
        public unsafe Drawing() : 
                base("Drawing")
        {
            // success is set only after every step succeeds, so the finally block can tell a
            // failed construction from a good one without catching and rethrowing.
            bool success = false;
            try
            {
                this.m_Interface.op_Assign(NativeMethods.GetDrawingFromUnknown(this.m_pUnk));
                if ((this.m_Interface.op_Equality(null) == false))
                {
                    success = true;
                }
                else
                {
                    // A null query result throws, and the finally block then runs
                    // DrawingBase.Dispose(true), which releases the m_pUnk created by the factory
                    // and disposes the handle.
                    throw new System.Runtime.InteropServices.COMException("QueryInterface for IDrawing failed on the Drawing component", -2147467262);
                }
            }
            finally
            {
                if (!success)
                {
                    base.Dispose(true);
                }
            }
        }
    }
    
    public partial class SceneGraphHandle : System.IDisposable
    {
        
        protected unsafe global::Seadragon.ISceneGraph* m_Interface;
        
        protected int m_CreatingThread;
        
        protected bool m_CreatedByUs;
        
        /// <summary>
        /// Starts with a null pointer and m_CreatedByUs set, so a later non-null op_Assign also
        /// counts with the factory.
        /// </summary>
        public unsafe SceneGraphHandle()
        {
            this.m_Interface = null;
            this.m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            this.m_CreatedByUs = true;
        }
        
        unsafe void Release()
        {
            // Passes the current ISceneGraph pointer and the ownership flag to
            // NativeMethods.ReleaseInterface; the field keeps its value.
            NativeMethods.ReleaseInterface((ISdUnknown*)m_Interface, m_CreatedByUs);
        }

        private unsafe void ReleaseInterface()
        {
            this.Release();
            this.m_Interface = null;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe global::Seadragon.ISceneGraph* op_MemberSelection()
        {
            return this.m_Interface;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe global::Seadragon.ISceneGraph* op_Implicit()
        {
            return this.m_Interface;
        }
        
        /// <summary>
        /// Releases whatever is stored, then stores rhs. op_Assign(null) is the release path
        /// SceneGraphBase uses.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe void op_Assign(global::Seadragon.ISceneGraph* rhs)
        {
            this.Release();
            this.m_Interface = rhs;
            // The factory count is bumped only for a non-null pointer while m_CreatedByUs is true,
            // so assigning null never changes it.
            if (((this.m_Interface != null) 
                        && this.m_CreatedByUs))
            {
                NativeMethods.IncrementFactoryRefCount(NativeMethods.FactoryLoader);
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool op_Equality(global::Seadragon.ISceneGraph* rhs)
        {
            // A raw pointer comparison; SceneGraphBase and SceneGraph use it with null to detect a
            // failed query.
            return this.m_Interface == rhs;
        }
        
        public static unsafe implicit operator System.IntPtr(SceneGraphHandle handle)
        {
            // Exposes the typed ISceneGraph pointer as an IntPtr for managed callers.
            return (System.IntPtr)handle.m_Interface;
        }
        
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // The finalizer-side call does nothing here; only Dispose() or an owner's
            // op_Assign(null) releases the pointer.
            if (disposing)
            {
                this.ReleaseInterface();
            }
        }
        
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
    
    public partial class SceneGraphBase : System.IDisposable
    {
        
        /// <summary>
        /// The component's unknown pointer, carrying one reference that ReleaseNative gives back.
        /// </summary>
        protected unsafe ISdUnknown* m_pUnk;
        
        /// <summary>
        /// The handle for the ISceneGraph pointer, fixed for this object's lifetime.
        /// </summary>
        protected readonly SceneGraphHandle m_Interface;
        
        protected int m_CreatingThread;
        
        protected bool m_ExternallyCreated;

        /// <summary>
        /// Wraps an existing native object: takes a reference on it and queries ISceneGraph,
        /// giving the reference back if the query fails.
        /// </summary>
        protected unsafe SceneGraphBase(System.IntPtr native)
        {
            // The handle must exist before the try block, because the finally cleanup calls
            // op_Assign on it.
            this.m_Interface = new SceneGraphHandle();
            this.m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            this.m_ExternallyCreated = true;
            this.m_pUnk = ((ISdUnknown*)(native));
            // Takes a reference of the wrapper's own, independent of the one the caller holds for
            // the pointer passed in.
            this.m_pUnk->AddRef();
            bool success = false;
            try
            {
                // Queries ISceneGraph through GetSceneGraphFromUnknown and stores the result,
                // counting it with the factory when it is non-null.
                this.m_Interface.op_Assign(NativeMethods.GetSceneGraphFromUnknown(this.m_pUnk));
                if ((this.m_Interface.op_Equality(null) != false))
                {
                    throw new System.Runtime.InteropServices.COMException("QueryInterface for ISceneGraph failed.", -2147467262);
                }
                success = true;
            }
            finally
            {
                if (!success)
                {
                    // Reached only when the query failed or threw. It drops the handle's pointer
                    // and the AddRef above before the exception leaves.
                    this.ReleaseNative();
                }
            }
        }

        /// <summary>
        /// Creates the named component through the factory. The derived class queries its typed
        /// interface.
        /// </summary>
        protected unsafe SceneGraphBase(string componentName)
        {
            this.m_Interface = new SceneGraphHandle();
            this.m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            this.m_ExternallyCreated = false;
            // Only creates the component; SceneGraph.Init queries ISceneGraph afterwards.
            this.m_pUnk = NativeMethods.CreateComponent(NativeMethods.FactoryLoader, componentName);
        }

        protected unsafe void Release(ISdUnknown* pUnk)
        {
            pUnk->Release();
        }
        
        protected unsafe void ThrowException(string sMsg, int r)
        {
            // Always throws an exception built from the ISceneGraph pointer, the message and the
            // HRESULT.
            throw NativeMethods.CreateExceptionFromHResult(((ISdUnknown*)(this.m_Interface.op_Implicit())), sMsg, r);
        }
        
        private void DisposeManaged()
        {
            this.ReleaseNative();
        }
        
        private unsafe void ReleaseNative()
        {
            // Drops the typed pointer first, then the unknown pointer once; repeated calls only
            // repeat op_Assign(null).
            this.m_Interface.op_Assign(null);
            if ((this.m_pUnk != null))
            {
                Release(this.m_pUnk);
                this.m_pUnk = null;
            }
        }
        
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Disposing releases the native pointers, then disposes the handle object even if that
            // release throws. Finalization only releases the pointers.
            if (disposing)
            {
                try
                {
                    this.DisposeManaged();
                }
                finally
                {
                    ((System.IDisposable)(this.m_Interface)).Dispose();
                }
            }
            else
            {
                this.ReleaseNative();
            }
        }
        
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
    
    public partial class SceneGraph : SceneGraphBase, IPropertySet
    {
        
        /// <summary>
        /// Wraps an existing pointer; SceneGraphBase does the AddRef, the query and the cleanup on
        /// failure.
        /// </summary>
        public SceneGraph(System.IntPtr native) : 
                base(native)
        {
        }
        
        /// <summary>
        /// Creates the named component, then queries ISceneGraph in Init; a failed query disposes
        /// the base before the exception leaves.
        /// </summary>
        public SceneGraph(string componentName) : 
                base(componentName)
        {
            bool success = false;
            try
            {
                this.Init();
                success = true;
            }
            finally
            {
                if (!success)
                {
                    base.Dispose(true);
                }
            }
        }
        
        /// <summary>
        /// Same as the named constructor, with the component name fixed to "SceneGraph".
        /// </summary>
        public SceneGraph() : 
                base("SceneGraph")
        {
            bool success = false;
            try
            {
                this.Init();
                success = true;
            }
            finally
            {
                if (!success)
                {
                    base.Dispose(true);
                }
            }
        }
        
        /// <summary>
        /// The graph's value for name, or null where the graph holds none.
        /// </summary>
        public unsafe object GetProperty(string name)
        {
            object value = null;
            // The native call fills value through the out parameter, and the local starts at null
            // before the call.
            int r = this.m_Interface.op_MemberSelection()->GetProperty(name, out value);
            if ((r < 0))
            {
                // ThrowException always throws, so value is returned only after a call that did
                // not report failure.
                this.ThrowException("ISceneGraph::GetProperty failed", r);
            }
            return value;
        }
        
        private unsafe void Init()
        {
            // Needed after the named base constructor, which leaves m_Interface null; a null
            // result is turned into a COMException.
            this.m_Interface.op_Assign(NativeMethods.GetSceneGraphFromUnknown(this.m_pUnk));
            if ((this.m_Interface.op_Equality(null) != false))
            {
                throw new System.Runtime.InteropServices.COMException("QueryInterface for ISceneGraph failed on the Scene Graph component", -2147467262);
            }
        }
    }
    
    public partial class DrawerHandle : System.IDisposable
    {
        
        protected unsafe global::Seadragon.IDrawer* m_Interface;
        
        protected int m_CreatingThread;
        
        protected bool m_CreatedByUs;
        
        public unsafe DrawerHandle()
        {
            // Starts with a null pointer; m_CreatedByUs is true, so non-null assignments count
            // with the factory.
            this.m_Interface = null;
            this.m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            this.m_CreatedByUs = true;
        }
        
        unsafe void Release()
        {
            NativeMethods.ReleaseInterface((ISdUnknown*)m_Interface, m_CreatedByUs);
        }

        private unsafe void ReleaseInterface()
        {
            this.Release();
            this.m_Interface = null;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe global::Seadragon.IDrawer* op_MemberSelection()
        {
            return this.m_Interface;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe global::Seadragon.IDrawer* op_Implicit()
        {
            return this.m_Interface;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe void op_Assign(global::Seadragon.IDrawer* rhs)
        {
            // Releases the current IDrawer pointer before storing rhs, so a pointer is never
            // overwritten without being released.
            this.Release();
            this.m_Interface = rhs;
            // For example, the QueryInterface<IDrawer> result in Drawer.Init triggers one
            // IncrementFactoryRefCount here when it is non-null.
            if (((this.m_Interface != null) 
                        && this.m_CreatedByUs))
            {
                NativeMethods.IncrementFactoryRefCount(NativeMethods.FactoryLoader);
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool op_Equality(global::Seadragon.IDrawer* rhs)
        {
            return this.m_Interface == rhs;
        }
        
        public static unsafe implicit operator System.IntPtr(DrawerHandle handle)
        {
            // Exposes the typed IDrawer pointer as an IntPtr.
            return (System.IntPtr)handle.m_Interface;
        }
        
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Dispose(false) leaves the pointer untouched.
            if (disposing)
            {
                this.ReleaseInterface();
            }
        }
        
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
    
    public partial class DrawerBase : System.IDisposable
    {
        
        /// <summary>
        /// The Drawer component's unknown pointer; ReleaseNative releases it once and then sets it
        /// to null.
        /// </summary>
        protected unsafe ISdUnknown* m_pUnk;
        
        protected readonly DrawerHandle m_Interface;
        
        protected int m_CreatingThread;
        
        protected bool m_ExternallyCreated;

        /// <summary>
        /// Wraps an existing native object: takes a reference on it and queries IDrawer,
        /// giving the reference back if the query fails.
        /// </summary>
        protected unsafe DrawerBase(System.IntPtr native)
        {
            // The handle is created before the AddRef, so failure cleanup can always reach it.
            this.m_Interface = new DrawerHandle();
            this.m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            this.m_ExternallyCreated = true;
            this.m_pUnk = ((ISdUnknown*)(native));
            // The wrapper's own reference; it is released in ReleaseNative, or in the finally
            // block below if the query fails.
            this.m_pUnk->AddRef();
            bool success = false;
            try
            {
                // Uses the generic QueryInterface<IDrawer> helper rather than a Get…FromUnknown
                // helper; a null result throws.
                this.m_Interface.op_Assign(NativeMethods.QueryInterface<global::Seadragon.IDrawer>(this.m_pUnk));
                if ((this.m_Interface.op_Equality(null) != false))
                {
                    throw new System.Runtime.InteropServices.COMException("QueryInterface for IDrawer failed.", -2147467262);
                }
                success = true;
            }
            finally
            {
                if (!success)
                {
                    // Undoes both the interface assignment and the AddRef before the COMException
                    // propagates.
                    this.ReleaseNative();
                }
            }
        }

        /// <summary>
        /// Creates the named component through the factory. The derived class queries its typed
        /// interface.
        /// </summary>
        protected unsafe DrawerBase(string componentName)
        {
            this.m_Interface = new DrawerHandle();
            this.m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            this.m_ExternallyCreated = false;
            // The named constructor only creates the component; Drawer.Init queries IDrawer and
            // attaches the device afterwards.
            this.m_pUnk = NativeMethods.CreateComponent(NativeMethods.FactoryLoader, componentName);
        }

        protected unsafe void Release(ISdUnknown* pUnk)
        {
            pUnk->Release();
        }
        
        protected unsafe void ThrowException(string sMsg, int r)
        {
            // Always throws, building the exception from the IDrawer pointer, the message and the
            // HRESULT.
            throw NativeMethods.CreateExceptionFromHResult(((ISdUnknown*)(this.m_Interface.op_Implicit())), sMsg, r);
        }
        
        private void DisposeManaged()
        {
            this.ReleaseNative();
        }
        
        private unsafe void ReleaseNative()
        {
            // Drops IDrawer before the unknown pointer; the null check makes a second call skip
            // the unknown-pointer release.
            this.m_Interface.op_Assign(null);
            if ((this.m_pUnk != null))
            {
                Release(this.m_pUnk);
                this.m_pUnk = null;
            }
        }
        
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // The managed path also disposes the handle object, in finally; the finalizer path
            // only releases the native pointers.
            if (disposing)
            {
                try
                {
                    this.DisposeManaged();
                }
                finally
                {
                    ((System.IDisposable)(this.m_Interface)).Dispose();
                }
            }
            else
            {
                this.ReleaseNative();
            }
        }
        
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
    
    public partial class Drawer : DrawerBase, IHeadsUpDisplay
    {
        
        /// <summary>
        /// Wraps an existing native drawer; no device is attached on this path.
        /// </summary>
        public Drawer(System.IntPtr native) : 
                base(native)
        {
        }
        
        /// <summary>
        /// Creates the named component and attaches device in Init; if Init throws, the base is
        /// disposed and the exception continues.
        /// </summary>
        public Drawer(DrawDevice device, string componentName) : 
                base(componentName)
        {
            bool success = false;
            try
            {
                this.Init(device);
                success = true;
            }
            finally
            {
                if (!success)
                {
                    base.Dispose(true);
                }
            }
        }
        
        /// <summary>
        /// Same as the named constructor, with the component name fixed to "Drawer".
        /// </summary>
        public Drawer(DrawDevice device) : 
                base("Drawer")
        {
            bool success = false;
            try
            {
                this.Init(device);
                success = true;
            }
            finally
            {
                if (!success)
                {
                    base.Dispose(true);
                }
            }
        }
        
        /// <summary>
        /// Queries IDrawer and hands it the device's IDrawDevice; the native drawer keeps its own
        /// reference to the device.
        /// </summary>
        private unsafe void Init(DrawDevice device)
        {
            this.m_Interface.op_Assign(NativeMethods.QueryInterface<global::Seadragon.IDrawer>(this.m_pUnk));
            if ((this.m_Interface.op_Equality(null) != false))
            {
                throw new System.Runtime.InteropServices.COMException("QueryInterface for IDrawer failed on the Drawer component", -2147467262);
            }
            // Asks the device's native interface for IDrawDevice; a null result throws before
            // SetDrawDevice is reached.
            global::Seadragon.IDrawDevice* pDevice = NativeMethods.GetDrawDeviceFromUnknown(((ISdUnknown*)(device.NativeInterface)));
            if ((pDevice == null))
            {
                throw new System.Runtime.InteropServices.COMException("QueryInterface for IDrawDevice failed on the draw device", -2147467262);
            }
            // The result is kept in r so the local IDrawDevice reference can be released on the
            // next line before any failure is thrown. That way the reference is given back whether
            // SetDrawDevice succeeds or fails.
            int r = this.m_Interface.op_MemberSelection()->SetDrawDevice(pDevice);
            ((ISdUnknown*)(pDevice))->Release();
            // Checked only after the release, so ThrowException's throw does not skip it.
            if ((r < 0))
            {
                this.ThrowException("IDrawer::SetDrawDevice failed", r);
            }
        }
        
        /// <summary>
        /// Reads and writes the native heads-up display flag through IDrawer; any failure HRESULT
        /// becomes an exception.
        /// </summary>
        public bool Enable
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                // Starts false; the native getter writes the current flag into it through the
                // pointer.
                bool enabled = false;
                unsafe
                {
                    // A negative HRESULT throws before enabled is returned, so the value read here
                    // is only returned after a call that did not report failure.
                    int r = this.m_Interface.op_MemberSelection()->GetHeadsUpDisplay(&enabled);
                    if ((r < 0))
                    {
                        this.ThrowException("IDrawer::GetHeadsUpDisplay failed", r);
                    }
                }
                return enabled;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                unsafe
                {
                    // The new flag is passed straight to SetHeadsUpDisplay, and a negative HRESULT
                    // throws.
                    int r = this.m_Interface.op_MemberSelection()->SetHeadsUpDisplay(value);
                    if ((r < 0))
                    {
                        this.ThrowException("IDrawer::SetHeadsUpDisplay failed", r);
                    }
                }
            }
        }
    }
    
    public partial class WidgetHandle : System.IDisposable
    {
        
        protected unsafe global::Seadragon.IWidget* m_Interface;
        
        protected int m_CreatingThread;
        
        protected bool m_CreatedByUs;
        
        public unsafe WidgetHandle()
        {
            // Starts with a null IWidget pointer and m_CreatedByUs set.
            this.m_Interface = null;
            this.m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            this.m_CreatedByUs = true;
        }
        
        unsafe void Release()
        {
            NativeMethods.ReleaseInterface((ISdUnknown*)m_Interface, m_CreatedByUs);
        }

        private unsafe void ReleaseInterface()
        {
            this.Release();
            this.m_Interface = null;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe global::Seadragon.IWidget* op_MemberSelection()
        {
            return this.m_Interface;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe global::Seadragon.IWidget* op_Implicit()
        {
            return this.m_Interface;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe void op_Assign(global::Seadragon.IWidget* rhs)
        {
            // Releases the old IWidget pointer first; assigning null is how WidgetBase drops it.
            this.Release();
            this.m_Interface = rhs;
            // Bumps the factory count once for each non-null assignment while m_CreatedByUs is
            // set.
            if (((this.m_Interface != null) 
                        && this.m_CreatedByUs))
            {
                NativeMethods.IncrementFactoryRefCount(NativeMethods.FactoryLoader);
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool op_Equality(global::Seadragon.IWidget* rhs)
        {
            return this.m_Interface == rhs;
        }
        
        public static unsafe implicit operator System.IntPtr(WidgetHandle handle)
        {
            return (System.IntPtr)handle.m_Interface;
        }
        
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Only the disposing path releases the pointer.
            if (disposing)
            {
                this.ReleaseInterface();
            }
        }
        
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
    
    public partial class WidgetBase : System.IDisposable
    {
        
        /// <summary>
        /// The widget's unknown pointer, with the reference taken by the AddRef in the constructor.
        /// </summary>
        protected unsafe ISdUnknown* m_pUnk;
        
        protected readonly WidgetHandle m_Interface;
        
        protected int m_CreatingThread;
        
        protected bool m_ExternallyCreated;

        /// <summary>
        /// Wraps an existing native object: takes a reference on it and queries IWidget,
        /// giving the reference back if the query fails.
        /// </summary>
        protected unsafe WidgetBase(System.IntPtr native)
        {
            // Created before the try block so the finally cleanup can use it.
            this.m_Interface = new WidgetHandle();
            this.m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            this.m_ExternallyCreated = true;
            this.m_pUnk = ((ISdUnknown*)(native));
            // Takes the wrapper's own reference, independent of the caller's.
            this.m_pUnk->AddRef();
            bool success = false;
            try
            {
                // Queries IWidget via QueryInterface<IWidget>; a null result is turned into a
                // COMException on the next line.
                this.m_Interface.op_Assign(NativeMethods.QueryInterface<global::Seadragon.IWidget>(this.m_pUnk));
                if ((this.m_Interface.op_Equality(null) != false))
                {
                    throw new System.Runtime.InteropServices.COMException("QueryInterface for IWidget failed.", -2147467262);
                }
                success = true;
            }
            finally
            {
                if (!success)
                {
                    // Releases the handle's pointer and the AddRef above when the query did not
                    // succeed.
                    this.ReleaseNative();
                }
            }
        }

        protected unsafe void Release(ISdUnknown* pUnk)
        {
            pUnk->Release();
        }
        
        protected unsafe void ThrowException(string sMsg, int r)
        {
            // Always throws an exception built from the IWidget pointer, the message and the
            // HRESULT.
            throw NativeMethods.CreateExceptionFromHResult(((ISdUnknown*)(this.m_Interface.op_Implicit())), sMsg, r);
        }
        
        private void DisposeManaged()
        {
            this.ReleaseNative();
        }
        
        private unsafe void ReleaseNative()
        {
            // Drops the typed pointer first, then releases m_pUnk once and sets it to null.
            this.m_Interface.op_Assign(null);
            if ((this.m_pUnk != null))
            {
                Release(this.m_pUnk);
                this.m_pUnk = null;
            }
        }
        
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // The managed path disposes the handle in finally after releasing; finalization only
            // releases the native pointers.
            if (disposing)
            {
                try
                {
                    this.DisposeManaged();
                }
                finally
                {
                    ((System.IDisposable)(this.m_Interface)).Dispose();
                }
            }
            else
            {
                this.ReleaseNative();
            }
        }
        
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
    
    /// <summary>
    /// Has only the wrapping constructor, so a Widget always starts from an existing native
    /// pointer.
    /// </summary>
    public class Widget : WidgetBase
    {
        
        public Widget(System.IntPtr native) : 
                base(native)
        {
        }
    }
    
    public partial class BitmapDrawableHandle : System.IDisposable
    {
        
        protected unsafe global::Seadragon.IBitmapDrawable* m_Interface;
        
        protected int m_CreatingThread;
        
        protected bool m_CreatedByUs;
        
        public unsafe BitmapDrawableHandle()
        {
            // Starts empty with m_CreatedByUs set, like the other handles.
            this.m_Interface = null;
            this.m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            this.m_CreatedByUs = true;
        }
        
        unsafe void Release()
        {
            NativeMethods.ReleaseInterface((ISdUnknown*)m_Interface, m_CreatedByUs);
        }

        private unsafe void ReleaseInterface()
        {
            this.Release();
            this.m_Interface = null;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe global::Seadragon.IBitmapDrawable* op_MemberSelection()
        {
            return this.m_Interface;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe void op_Assign(global::Seadragon.IBitmapDrawable* rhs)
        {
            // Releases the current IBitmapDrawable pointer before storing rhs; BitmapDrawable
            // drops it by assigning null.
            this.Release();
            this.m_Interface = rhs;
            // The factory count is bumped once for each non-null assignment while m_CreatedByUs is
            // true.
            if (((this.m_Interface != null) 
                        && this.m_CreatedByUs))
            {
                NativeMethods.IncrementFactoryRefCount(NativeMethods.FactoryLoader);
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool op_Equality(global::Seadragon.IBitmapDrawable* rhs)
        {
            return this.m_Interface == rhs;
        }
        
        /// <summary>
        /// Unlike most handles here, op_Implicit returns an IntPtr rather than the typed pointer,
        /// and this class has no conversion operator.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe System.IntPtr op_Implicit()
        {
            return (System.IntPtr)this.m_Interface;
        }
        
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Dispose(false) leaves the pointer as it is.
            if (disposing)
            {
                this.ReleaseInterface();
            }
        }
        
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
    
    public class BitmapDrawable : Drawable
    {
        
        /// <summary>
        /// A second handle next to the one held by the base class; it holds only the
        /// IBitmapDrawable pointer.
        /// </summary>
        private readonly BitmapDrawableHandle m_InterfaceBD;
        
        /// <summary>
        /// Wraps an existing native bitmap drawable. If it lacks IBitmapDrawable, the base is
        /// disposed before the exception leaves.
        /// </summary>
        public unsafe BitmapDrawable(System.IntPtr native) : 
                base(native)
        {
            // Created after the base constructor has wrapped native, so m_pUnk is already set when
            // it is queried.
            this.m_InterfaceBD = new BitmapDrawableHandle();
            bool success = false;
            try
            {
                // Queries IBitmapDrawable from the base's unknown pointer; a null result throws
                // the COMException below.
                this.m_InterfaceBD.op_Assign(NativeMethods.QueryInterface<global::Seadragon.IBitmapDrawable>(this.m_pUnk));
                if ((this.m_InterfaceBD.op_Equality(null) != false))
                {
                    throw new System.Runtime.InteropServices.COMException("QueryInterface for IBitmapDrawable failed on the Bitmap Drawable component", -2147467262);
                }
                success = true;
            }
            finally
            {
                if (!success)
                {
                    // base.Dispose(true) calls the base implementation directly, not this class's
                    // override.
                    base.Dispose(true);
                }
            }
        }
        
        /// <summary>
        /// Win32 GDI DeleteObject, which frees a GDI object handle and returns false on failure.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.ForwardRef)]
        private static extern bool DeleteObject(System.IntPtr hObject) ;
        
        private void DisposeBitmapManaged()
        {
            this.ReleaseBitmapInterface();
        }
        
        /// <summary>
        /// Drops the IBitmapDrawable pointer by assigning null, which releases it through the
        /// handle.
        /// </summary>
        private unsafe void ReleaseBitmapInterface()
        {
            this.m_InterfaceBD.op_Assign(null);
        }
        
        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // The bitmap interface is released before the base disposes. Nested finally blocks
            // make sure the base dispose and then the handle dispose each run even if an earlier
            // step throws.
            if (disposing)
            {
                try
                {
                    this.DisposeBitmapManaged();
                }
                finally
                {
                    try
                    {
                        base.Dispose(true);
                    }
                    finally
                    {
                        ((System.IDisposable)(this.m_InterfaceBD)).Dispose();
                    }
                }
            }
            else
            {
                // The finalizer path releases the bitmap interface, then lets the base run its own
                // finalizer-side cleanup; the handle object is not disposed here.
                try
                {
                    this.ReleaseBitmapInterface();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
        
        public enum SdResults
        {
            
            /// <summary>
            /// A negative value, so it falls on the failure side of the r &lt; 0 checks used
            /// throughout these wrappers.
            /// </summary>
            ImageNotValid= -2048260352,
        }
    }
    
    public partial class GenericSourceHandle : System.IDisposable
    {
        
        protected unsafe global::Seadragon.IGenericSource* m_Interface;
        
        protected int m_CreatingThread;
        
        protected bool m_CreatedByUs;
        
        public unsafe GenericSourceHandle()
        {
            // Starts empty with m_CreatedByUs set.
            this.m_Interface = null;
            this.m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            this.m_CreatedByUs = true;
        }
        
        unsafe void Release()
        {
            NativeMethods.ReleaseInterface((ISdUnknown*)m_Interface, m_CreatedByUs);
        }

        private unsafe void ReleaseInterface()
        {
            this.Release();
            this.m_Interface = null;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe global::Seadragon.IGenericSource* op_MemberSelection()
        {
            return this.m_Interface;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe global::Seadragon.IGenericSource* op_Implicit()
        {
            return this.m_Interface;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe void op_Assign(global::Seadragon.IGenericSource* rhs)
        {
            // Releases the old IGenericSource pointer before storing rhs.
            this.Release();
            this.m_Interface = rhs;
            // The factory count is bumped only for a non-null pointer while m_CreatedByUs is true.
            if (((this.m_Interface != null) 
                        && this.m_CreatedByUs))
            {
                NativeMethods.IncrementFactoryRefCount(NativeMethods.FactoryLoader);
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool op_Equality(global::Seadragon.IGenericSource* rhs)
        {
            return this.m_Interface == rhs;
        }
        
        public static unsafe implicit operator System.IntPtr(GenericSourceHandle handle)
        {
            // Exposes the typed IGenericSource pointer as an IntPtr.
            return (System.IntPtr)handle.m_Interface;
        }
        
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Only the disposing path releases the pointer.
            if (disposing)
            {
                this.ReleaseInterface();
            }
        }
        
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
    
    public partial class GenericSourceBase : System.IDisposable
    {
        
        /// <summary>
        /// The source component's unknown pointer, released once in ReleaseNative.
        /// </summary>
        protected unsafe ISdUnknown* m_pUnk;
        
        protected readonly GenericSourceHandle m_Interface;
        
        protected int m_CreatingThread;
        
        protected bool m_ExternallyCreated;

        /// <summary>
        /// Wraps an existing native object: takes a reference on it and queries IGenericSource,
        /// giving the reference back if the query fails.
        /// </summary>
        protected unsafe GenericSourceBase(System.IntPtr native)
        {
            // Created before the AddRef and the query, so the failure cleanup can reach it.
            this.m_Interface = new GenericSourceHandle();
            this.m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            this.m_ExternallyCreated = true;
            this.m_pUnk = ((ISdUnknown*)(native));
            this.m_pUnk->AddRef();
            bool success = false;
            try
            {
                // Queries through GetGenericSourceFromUnknown; a null result throws, and the
                // finally block undoes the AddRef.
                this.m_Interface.op_Assign(NativeMethods.GetGenericSourceFromUnknown(this.m_pUnk));
                if ((this.m_Interface.op_Equality(null) != false))
                {
                    throw new System.Runtime.InteropServices.COMException("QueryInterface for IGenericSource failed.", -2147467262);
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
        protected unsafe GenericSourceBase(string componentName)
        {
            this.m_Interface = new GenericSourceHandle();
            this.m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            this.m_ExternallyCreated = false;
            // Only creates the component; the GenericSource constructors query IGenericSource and
            // open the path afterwards.
            this.m_pUnk = NativeMethods.CreateComponent(NativeMethods.FactoryLoader, componentName);
        }

        protected unsafe void Release(ISdUnknown* pUnk)
        {
            pUnk->Release();
        }
        
        protected unsafe void ThrowException(string sMsg, int r)
        {
            // Always throws an exception built from the IGenericSource pointer, the message and
            // the HRESULT.
            throw NativeMethods.CreateExceptionFromHResult(((ISdUnknown*)(this.m_Interface.op_Implicit())), sMsg, r);
        }
        
        private void DisposeManaged()
        {
            this.ReleaseNative();
        }
        
        private unsafe void ReleaseNative()
        {
            // Drops the typed pointer before releasing m_pUnk; the null check makes the second
            // release a no-op.
            this.m_Interface.op_Assign(null);
            if ((this.m_pUnk != null))
            {
                Release(this.m_pUnk);
                this.m_pUnk = null;
            }
        }
        
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // The managed path disposes the handle object after the release, even if the release
            // throws; the finalizer path only releases the pointers.
            if (disposing)
            {
                try
                {
                    this.DisposeManaged();
                }
                finally
                {
                    ((System.IDisposable)(this.m_Interface)).Dispose();
                }
            }
            else
            {
                this.ReleaseNative();
            }
        }
        
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
    
    public partial class GenericSource : GenericSourceBase
    {
        
        /// <summary>
        /// Multicast list behind the OpenCompleted event.
        /// </summary>
        private OpenCompletedEventHandler openCompleted;
        
        /// <summary>
        /// Wraps an existing source; nothing is opened.
        /// </summary>
        public GenericSource(System.IntPtr native) : 
                base(native)
        {
        }
        
        /// <summary>
        /// Creates the named component, queries IGenericSource and opens path synchronously. Any
        /// failure disposes the base before the exception leaves.
        /// </summary>
        protected unsafe GenericSource(string ComponentName, string path) : 
                base(ComponentName)
        {
            bool success = false;
            try
            {
                this.m_Interface.op_Assign(NativeMethods.GetGenericSourceFromUnknown(this.m_pUnk));
                if ((this.m_Interface.op_Equality(null) != false))
                {
                    throw new System.Runtime.InteropServices.COMException("QueryInterface for IGenericSource failed on the " + ComponentName + " component", -2147467262);
                }
                // A synchronous open, so a failure HRESULT surfaces here as an exception thrown
                // from the constructor.
                this.Open(path, false);
                success = true;
            }
            finally
            {
                if (!success)
                {
                    base.Dispose(true);
                }
            }
        }
        
        /// <summary>
        /// Same as the synchronous constructor, except that path is opened asynchronously and the
        /// result arrives through OpenCompleted.
        /// </summary>
        protected unsafe GenericSource(string ComponentName, string path, OpenCompletedEventHandler asyncOpenCompletion) : 
                base(ComponentName)
        {
            bool success = false;
            try
            {
                this.m_Interface.op_Assign(NativeMethods.GetGenericSourceFromUnknown(this.m_pUnk));
                if ((this.m_Interface.op_Equality(null) != false))
                {
                    throw new System.Runtime.InteropServices.COMException("QueryInterface for IGenericSource failed on the " + ComponentName + " component", -2147467262);
                }
                // The handler is attached before Open, so it is already in place when the native
                // side reports completion.
                this.OpenCompleted += asyncOpenCompletion;
                // Even in async mode, a failure HRESULT returned at once by Open throws here, and
                // the base is then disposed.
                this.Open(path, true);
                success = true;
            }
            finally
            {
                if (!success)
                {
                    base.Dispose(true);
                }
            }
        }
        
        public event OpenCompletedEventHandler OpenCompleted
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                // Synchronized on the instance; a handler added twice runs twice.
                this.openCompleted = ((OpenCompletedEventHandler)(System.Delegate.Combine(this.openCompleted, value)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                // Removing a handler that is not in the list leaves the list unchanged.
                this.openCompleted = ((OpenCompletedEventHandler)(System.Delegate.Remove(this.openCompleted, value)));
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_OpenCompleted(object sender, OpenCompletedEventArgs e)
        {
            // Read once into a local so that a concurrent remove cannot leave a null between the
            // check and Invoke.
            OpenCompletedEventHandler handler = this.openCompleted;
            if ((handler != null))
            {
                handler.Invoke(sender, e);
            }
        }
        
        /// <summary>
        /// The synchronous form throws when the file cannot be opened; the async form reports
        /// through OpenCompleted.
        /// </summary>
        private unsafe void Open(string path, bool async)
        {
            int r;
            // The async form passes a callback delegate bound to
            // OpenCompletedCallbackFromUnmanaged; the sync form passes null.
            if (async)
            {
                r = this.m_Interface.op_MemberSelection()->Open(path, new OpenCompletedFromUnmanaged(this.OpenCompletedCallbackFromUnmanaged));
            }
            else
            {
                r = this.m_Interface.op_MemberSelection()->Open(path, null);
            }
            // Checked for both forms: an immediate failure throws even when completion would
            // otherwise come later.
            if ((r < 0))
            {
                this.ThrowException("IGenericSource::Open failed", r);
            }
        }
        
        /// <summary>
        /// Called from native code with the completion HRESULT of an asynchronous open.
        /// </summary>
        private unsafe void OpenCompletedCallbackFromUnmanaged(int r)
        {
            // Cancelled is always false and state is null; when r is negative the event args build
            // the exception from the interface pointer.
            OpenCompletedEventArgs ev = new OpenCompletedEventArgs(((ISdUnknown*)(this.m_Interface.op_Implicit())), r, false, null);
            this.raise_OpenCompleted(this, ev);
        }
    }
    
    /// <summary>
    /// Error is built from r when it is a failure HRESULT.
    /// </summary>
    public class OpenCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        
        /// <summary>
        /// Error is derived from r. For example, r = 0 gives a null Error, while any negative r
        /// gives an exception with the fixed Open failure message.
        /// </summary>
        public unsafe OpenCompletedEventArgs(ISdUnknown* pUnk, int r, bool cancelled, object state) : 
                base(((r < 0) ? NativeMethods.CreateExceptionFromHResult(pUnk, "IGenericSource::Open failed", r) : null), cancelled, state)
        {
        }
    }
    
    public partial class GetPixelsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        
        /// <summary>
        /// The array passed to the constructor, held by reference.
        /// </summary>
        private byte[] m_Pixels;
        
        /// <summary>
        /// The native pixel format, converted to PixelFormat only when read.
        /// </summary>
        private global::Seadragon.ImagePixelFormat m_pixelFormat;
        
        /// <summary>
        /// Error is built from r in the same way as in OpenCompletedEventArgs, using the GetPixels
        /// failure message.
        /// </summary>
        public unsafe GetPixelsCompletedEventArgs(ISdUnknown* pUnk, int r, byte[] pixels, global::Seadragon.ImagePixelFormat pixelFormat, bool cancelled, object state) : 
                base(((r < 0) ? NativeMethods.CreateExceptionFromHResult(pUnk, "IPixelSource::GetPixels failed", r) : null), cancelled, state)
        {
            this.m_Pixels = pixels;
            this.m_pixelFormat = pixelFormat;
        }
        
        /// <summary>
        /// Returns the stored array without checking Error or Cancelled.
        /// </summary>
        public virtual byte[] Pixels
        {
            get
            {
                return this.m_Pixels;
            }
        }
        
        /// <summary>
        /// Casts the native enum value to PixelFormat by its numeric value.
        /// </summary>
        public virtual PixelFormat PixelFormat
        {
            get
            {
                return ((PixelFormat)(this.m_pixelFormat));
            }
        }
    }
    
    public partial class PixelSourceHandle : System.IDisposable
    {
        
        /// <summary>
        /// The typed IPixelSource pointer; ReleaseInterface releases it and sets it to null.
        /// </summary>
        protected unsafe global::Seadragon.IPixelSource* m_Interface;
        
        protected int m_CreatingThread;
        
        protected bool m_CreatedByUs;
        
        public unsafe PixelSourceHandle()
        {
            // Starts empty with m_CreatedByUs set, so non-null assignments count with the factory.
            this.m_Interface = null;
            this.m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            this.m_CreatedByUs = true;
        }
        
        unsafe void Release()
        {
            NativeMethods.ReleaseInterface((ISdUnknown*)m_Interface, m_CreatedByUs);
        }

        private unsafe void ReleaseInterface()
        {
            this.Release();
            this.m_Interface = null;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe global::Seadragon.IPixelSource* op_MemberSelection()
        {
            return this.m_Interface;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe global::Seadragon.IPixelSource* op_Implicit()
        {
            return this.m_Interface;
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        public unsafe void op_Assign(global::Seadragon.IPixelSource* rhs)
        {
            // Releases the current pointer before storing rhs; assigning null releases the pointer
            // without storing a new one.
            this.Release();
            this.m_Interface = rhs;
            // For example, assigning a non-null query result bumps the factory count once, and
            // assigning null does not.
            if (((this.m_Interface != null) 
                        && this.m_CreatedByUs))
            {
                NativeMethods.IncrementFactoryRefCount(NativeMethods.FactoryLoader);
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool op_Equality(global::Seadragon.IPixelSource* rhs)
        {
            return this.m_Interface == rhs;
        }
        
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Dispose(false) does nothing; only Dispose() releases the pointer.
            if (disposing)
            {
                this.ReleaseInterface();
            }
        }
        
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
