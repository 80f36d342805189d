/*
 * Owns the IUnknown reference of a collection-properties component and its typed handle. One
 * constructor adopts an existing native object with an AddRef, and the other creates one through
 * the factory; both record the pointer as NativeInterface. Releasing clears the typed handle
 * first, then releases m_pUnk and nulls it, so a second release does nothing. Disposing true also
 * disposes the handle object.
 */
namespace Microsoft.ZenvoVel.Seadragon {
    using System;
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using global::Seadragon;

	public class CollectionPropertiesBase : IDisposable {
		unsafe protected ISdUnknown * m_pUnk;
		protected readonly CollectionPropertiesHandle m_Interface;
		protected int m_CreatingThread;
		/// <summary>
		/// True for the adopting constructor, false for the creating one.
		/// </summary>
		protected bool m_ExternallyCreated;

		/// <summary>
		/// Wraps an existing native object: takes a reference on it and queries ICollectionProperties,
		/// giving the reference back if the query fails.
		/// </summary>
		unsafe protected CollectionPropertiesBase(IntPtr native) {
			m_Interface = new CollectionPropertiesHandle();
			m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
			m_ExternallyCreated = true;
			m_pUnk = (ISdUnknown *)native;
			// The adopted pointer gets its own reference, which ReleaseUnmanagedResources gives
			// back, so the caller's reference is left alone.
			m_pUnk->AddRef();
			NativeInterface = native;
			bool succeeded = false;
			try {
				m_Interface.op_Assign(NativeMethods.GetCollectionPropertiesFromUnknown(m_pUnk));
				if (m_Interface.op_Equality(null)) {
					throw new COMException("QueryInterface for ICollectionProperties failed.", -2147467262);
				}
				succeeded = true;
			}
			finally {
				if (!succeeded) {
					// Only the unmanaged release runs here, and the exception still leaves the
					// constructor.
					ReleaseUnmanagedResources();
				}
			}
		}

		/// <summary>
		/// Creates the named component through the factory. The derived class queries its typed
		/// interface.
		/// </summary>
		unsafe protected CollectionPropertiesBase(string componentName) {
			m_Interface = new CollectionPropertiesHandle();
			m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
			m_ExternallyCreated = false;
			m_pUnk = NativeMethods.CreateComponent(NativeMethods.FactoryLoader, componentName);
			// NativeInterface keeps this address even after m_pUnk is released and nulled.
			NativeInterface = (IntPtr)m_pUnk;
		}

		unsafe protected void Release(ISdUnknown * pUnk) {
			pUnk->Release();
		}

		void ReleaseManagedResources() {
			ReleaseUnmanagedResources();
		}

		unsafe void ReleaseUnmanagedResources() {
			m_Interface.op_Assign(null);
			if (m_pUnk != null) {
				Release(m_pUnk);
				m_pUnk = null;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual IntPtr NativeInterface
		{
			get;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {	
			if (disposing) {
				try {
					ReleaseManagedResources();
				}
				finally {
                    m_Interface.Dispose();
				}
			}
			else {
				ReleaseUnmanagedResources();
			}
		}
		
		public void Dispose() {
			Dispose(true);
			System.GC.SuppressFinalize(this);
        }
    }
}
