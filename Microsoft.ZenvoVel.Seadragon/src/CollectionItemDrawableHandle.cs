/*
 * Holds one ICollectionItemDrawable pointer and manages its reference. op_Assign releases the old
 * pointer through NativeMethods.ReleaseInterface and stores the new one. It increments the factory
 * count when the new pointer is non-null and m_CreatedByUs is set. op_MemberSelection gives the
 * typed pointer and op_Implicit the same address as an IntPtr. Dispose(true) releases and clears
 * the pointer; Dispose(false) leaves it.
 */
namespace Microsoft.ZenvoVel.Seadragon {
    using System;
    using System.Threading;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using global::Seadragon;

	public class CollectionItemDrawableHandle : IDisposable {
		unsafe protected global::Seadragon.ICollectionItemDrawable * m_Interface;
		protected int m_CreatingThread;
		protected bool m_CreatedByUs;

		unsafe public CollectionItemDrawableHandle()  {
			m_Interface = null;
			m_CreatingThread = Thread.CurrentThread.ManagedThreadId;
			m_CreatedByUs = true;
		}

		unsafe void Release() {
			NativeMethods.ReleaseInterface((ISdUnknown*)m_Interface, m_CreatedByUs);
		}

		unsafe void ReleaseInterface() {
			Release();
			m_Interface = null;
		}

		[SpecialName]
		unsafe public global::Seadragon.ICollectionItemDrawable * op_MemberSelection() {
			return m_Interface;
		}

		[SpecialName]
		unsafe public void op_Assign(global::Seadragon.ICollectionItemDrawable * rhs) {
			Release();
			m_Interface = rhs;
			if ((m_Interface != null) && (m_CreatedByUs)) {
				NativeMethods.IncrementFactoryRefCount(NativeMethods.FactoryLoader);
			}
		}

		[SpecialName]
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool op_Equality(global::Seadragon.ICollectionItemDrawable * rhs) {
			// Compares addresses only, so op_Equality(null) tells whether the handle is empty.
			return m_Interface == rhs;
		}

		[SpecialName]
		unsafe public IntPtr op_Implicit() {
			return (IntPtr)m_Interface;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {	
			if(disposing) {
				ReleaseInterface();
			}
		}
		
		public void Dispose() {
			Dispose(true);
			System.GC.SuppressFinalize(this);
        }
	}
}
