/*
 * Holds native Seadragon container reader and writer interface pointers for managed code, and owns
 * the root reference of a native component for a derived class to query. Each wrapper keeps one
 * typed pointer: op_Assign gives the old one to NativeMethods.ReleaseInterface before storing the
 * next, and Dispose releases it and sets it to null. ContainerReaderComBase gets its root pointer
 * in one of two ways: by AddRef on a pointer the caller supplies, or from the factory by component
 * name. Its disposal clears the typed wrapper, releases the root pointer, and then disposes the
 * wrapper. NativeMoveHelper passes two native pointers on to NativeMethods.MoveAssign.
 */
using Microsoft.VisualC;
using Seadragon;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
namespace Microsoft.ZenvoVel.Seadragon
{
    public partial class ContainerReaderWrapper : IDisposable
    {
        /// <summary>
        /// The one typed pointer this holder owns; null until op_Assign stores one.
        /// </summary>
        protected unsafe global::Seadragon.IContainerReader* m_Interface;
        protected int m_CreatingThread;
        protected bool m_CreatedByUs;

        public unsafe ContainerReaderWrapper()
        {
            m_Interface = null;
            m_CreatingThread = (Thread.CurrentThread.ManagedThreadId);
            // With this true, each non-null pointer stored through op_Assign increments the
            // factory reference count.
            m_CreatedByUs = true;
        }

        unsafe void Release()
        {
            // Hands the current pointer, possibly null, together with m_CreatedByUs to
            // NativeMethods.ReleaseInterface.
            NativeMethods.ReleaseInterface((ISdUnknown*)m_Interface, m_CreatedByUs);
        }

        private unsafe void IDisposable_Dispose()
        {
            this.Release();
            // Setting the field to null after the release means a later op_Assign or Dispose
            // passes null to ReleaseInterface, not the same pointer again.
            m_Interface = null;
        }

        [SpecialName]
        public unsafe global::Seadragon.IContainerReader* op_MemberSelection()
        {
            return m_Interface;
        }

        [SpecialName]
        public unsafe global::Seadragon.IContainerReader* op_Implicit()
        {
            return m_Interface;
        }

        [SpecialName]
        public unsafe void op_Assign(global::Seadragon.IContainerReader* rhs)
        {
            // Releases the previous pointer before storing rhs, so op_Assign(null) is how owners
            // drop the interface.
            this.Release();
            m_Interface = rhs;
            if ((m_Interface != null) && m_CreatedByUs)
            {
                NativeMethods.IncrementFactoryRefCount(NativeMethods.FactoryLoader);
            }
        }

        [SpecialName]
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool op_Equality(global::Seadragon.IContainerReader* rhs)
        {
            // Plain pointer comparison; owners call it with null to test for an empty holder.
            return m_Interface == rhs;
        }

        [SpecialName]
        unsafe public IntPtr ToIntPtr()
        {
            return (IntPtr)m_Interface;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only an explicit Dispose releases the pointer; the false path does nothing.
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

    public partial class ContainerReaderComBase : IDisposable
    {
        /// <summary>
        /// Root pointer. It is AddRef'd when wrapping a caller's pointer, stored as returned by
        /// CreateComponent otherwise, and released once in ReleaseNative.
        /// </summary>
        protected unsafe ISdUnknown* m_pUnk;
        protected readonly ContainerReaderWrapper m_Interface;
        protected int m_CreatingThread;
        protected bool m_ExternallyCreated;

        /// <summary>
        /// Wraps an existing native object and takes a reference on it; the derived container
        /// queries its interfaces.
        /// </summary>
        protected unsafe ContainerReaderComBase(IntPtr native)
        {
            m_Interface = new ContainerReaderWrapper();
            m_CreatingThread = Thread.CurrentThread.ManagedThreadId;
            m_ExternallyCreated = true;
            m_pUnk = (ISdUnknown*)native;
            // This is the reference ReleaseNative later gives back, so the caller keeps its own.
            m_pUnk->AddRef();
            NativeInterface = native;
        }

        /// <summary>
        /// Creates the named component through the factory. The derived class queries its typed
        /// interface.
        /// </summary>
        protected unsafe ContainerReaderComBase(string componentName)
        {
            m_Interface = new ContainerReaderWrapper();
            m_CreatingThread = Thread.CurrentThread.ManagedThreadId;
            m_ExternallyCreated = false;
            // The returned pointer is stored without an extra AddRef and also becomes
            // NativeInterface.
            m_pUnk = NativeMethods.CreateComponent(NativeMethods.FactoryLoader, componentName);
            NativeInterface = (IntPtr)m_pUnk;
        }

        protected unsafe void Release(ISdUnknown* pUnk)
        {
            pUnk->Release();
        }

        protected unsafe void ThrowException(string sMsg, int r)
        {
            // Always throws, using the typed pointer from m_Interface as the exception source.
            throw NativeMethods.CreateExceptionFromHResult(((ISdUnknown*)m_Interface.op_Implicit()), sMsg, r);
        }

        private void DisposeManaged()
        {
            this.ReleaseNative();
        }

        private unsafe void ReleaseNative()
        {
            // Clears the typed pointer first, then the root; setting m_pUnk to null keeps a
            // repeated call from releasing it twice.
            m_Interface.op_Assign(null);
            if (m_pUnk != null)
            {
                Release(m_pUnk);
                m_pUnk = null;
            }
        }

        /// <summary>
        /// Assigned only in the constructors, so it keeps the original pointer value even after
        /// ReleaseNative clears m_pUnk.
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
                // The finally disposes the wrapper even if the native release throws; the
                // non-disposing path releases only the native pointers.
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
                this.ReleaseNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
namespace std
{

    [DebugInfoInPDB()]
    [MiscellaneousBits(64)]
    [NativeCppClass()]
    internal struct NativeMoveHelper
    {
        [SpecialName]
        public static unsafe void Move(NativeMoveHelper* a, NativeMoveHelper* b)
        {
            // Forwards both pointers unchanged to NativeMethods.MoveAssign.
            NativeMethods.MoveAssign(a, b);
        }
    }
}
namespace Microsoft.ZenvoVel.Seadragon
{

    public partial class ContainerWriterWrapper : IDisposable
    {
        /// <summary>
        /// Same lifecycle as ContainerReaderWrapper: op_Assign releases the old pointer before
        /// storing the new one, and it counts each non-null pointer against the factory when
        /// m_CreatedByUs is set.
        /// </summary>
        protected unsafe global::Seadragon.IContainerWriter* m_Interface;
        protected int m_CreatingThread;
        protected bool m_CreatedByUs;

        public unsafe ContainerWriterWrapper()
        {
            m_Interface = null;
            m_CreatingThread = (Thread.CurrentThread.ManagedThreadId);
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
        public unsafe global::Seadragon.IContainerWriter* op_MemberSelection()
        {
            return m_Interface;
        }

        [SpecialName]
        public unsafe global::Seadragon.IContainerWriter* op_Implicit()
        {
            return m_Interface;
        }

        [SpecialName]
        public unsafe void op_Assign(global::Seadragon.IContainerWriter* rhs)
        {
            this.Release();
            m_Interface = rhs;
            if ((m_Interface != null) && m_CreatedByUs)
            {
                NativeMethods.IncrementFactoryRefCount(NativeMethods.FactoryLoader);
            }
        }

        [SpecialName]
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool op_Equality(global::Seadragon.IContainerWriter* rhs)
        {
            return m_Interface == rhs;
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
}
