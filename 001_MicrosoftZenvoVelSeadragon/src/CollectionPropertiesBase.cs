namespace Microsoft.ZenvoVel.Seadragon {
    using System;
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using global::Seadragon;

	/// <summary>
	/// Holds both the raw unknown in m_pUnk and the typed interface handle, and releases the typed
	/// one first.
	/// </summary>
	public class CollectionPropertiesBase : IDisposable {
		unsafe protected ISdUnknown * m_pUnk;
		protected readonly CollectionPropertiesHandle m_Interface;
		protected int m_CreatingThread;
		protected bool m_ExternallyCreated;

		void ReleaseManagedResources() {
			ReleaseUnmanagedResources();
		}

		unsafe void ReleaseUnmanagedResources() {
			// The typed interface is cleared before m_pUnk is released.
			m_Interface.op_Assign((global::Seadragon.ICollectionProperties *)0);
			// The null check and the reset make a second release a no-op.
			if (m_pUnk != null) {
				Release(m_pUnk);
				m_pUnk = (ISdUnknown *)0;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual IntPtr NativeInterface
		{
			get;
		}

		/// <summary>
		/// The handle is disposed only on the explicit path, after the pointers are released.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool a) {	
			if (a) {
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
