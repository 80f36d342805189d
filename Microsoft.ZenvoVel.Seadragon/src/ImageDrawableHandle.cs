/*
 * Holds one IImageDrawable pointer and its reference. op_Assign releases the pointer it held
 * through NativeMethods.ReleaseInterface and stores the new one. When the new pointer is non-null
 * and m_CreatedByUs is set, it increments the factory count, so assigning null empties the handle.
 * op_MemberSelection gives the typed pointer, op_Implicit its address as an IntPtr, and
 * op_Equality compares addresses. Dispose(true) releases and clears the pointer; Dispose(false)
 * does nothing.
 */
namespace Microsoft.ZenvoVel.Seadragon {
    using System;
    using System.Threading;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using global::Seadragon;

	public class ImageDrawableHandle : IDisposable {
		unsafe protected global::Seadragon.IImageDrawable * m_Interface;
		protected int m_CreatingThread;
		/// <summary>
		/// The constructor sets it true.
		/// </summary>
		protected bool m_CreatedByUs;

		unsafe public ImageDrawableHandle()  {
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
		unsafe public global::Seadragon.IImageDrawable * op_MemberSelection() {
			return m_Interface;
		}

		[SpecialName]
		unsafe public void op_Assign(global::Seadragon.IImageDrawable * rhs) {
			Release();
			m_Interface = rhs;
			if ((m_Interface != null) && (m_CreatedByUs)) {
				NativeMethods.IncrementFactoryRefCount(NativeMethods.FactoryLoader);
			}
		}

		[SpecialName]
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool op_Equality(global::Seadragon.IImageDrawable * rhs) {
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
