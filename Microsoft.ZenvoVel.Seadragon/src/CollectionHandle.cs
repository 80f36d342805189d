/*
 * Holds one ICollection pointer for a wrapper and manages its reference. op_Assign releases the
 * pointer it held through NativeMethods.ReleaseInterface and stores the new one. When the new
 * pointer is non-null, op_Assign also increments the factory's reference count, and assigning null
 * empties the handle. op_MemberSelection and op_Implicit both return the raw pointer.
 * Dispose(true) releases and clears it, while Dispose(false) does nothing.
 */
namespace Microsoft.ZenvoVel.Seadragon {
    using System;
    using System.Threading;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using global::Seadragon;

	public class CollectionHandle : IDisposable {
		unsafe protected global::Seadragon.ICollection * m_Interface;
		protected int m_CreatingThread;
		/// <summary>
		/// The constructor sets it true; it is passed to each release and gates the increment in
		/// op_Assign.
		/// </summary>
		protected bool m_CreatedByUs;

		unsafe public CollectionHandle()  {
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
		unsafe public global::Seadragon.ICollection * op_MemberSelection() {
			return m_Interface;
		}

		[SpecialName]
		unsafe public global::Seadragon.ICollection * op_Implicit() {
			return m_Interface;
		}

		[SpecialName]
		unsafe public void op_Assign(global::Seadragon.ICollection * rhs) {
			Release();
			m_Interface = rhs;
			if ((m_Interface != null) && (m_CreatedByUs)) {
				NativeMethods.IncrementFactoryRefCount(NativeMethods.FactoryLoader);
			}
		}

		[SpecialName]
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool op_Equality(global::Seadragon.ICollection * rhs) {
			return m_Interface == rhs;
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
