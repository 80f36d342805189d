/*
 * Owns the IUnknown reference of a factory-created debug-settings component and its typed handle,
 * and records the pointer as NativeInterface. Releasing clears the typed handle first, then
 * releases m_pUnk and nulls it, so repeating it does nothing. Disposing true also disposes the
 * handle object; disposing false only releases.
 */
namespace Microsoft.ZenvoVel.Seadragon {
    using System;
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using global::Seadragon;

	public class DebugSettingsBase : IDisposable {
		unsafe protected ISdUnknown * m_pUnk;
		protected readonly DebugSettingsHandle m_Interface;
		protected int m_CreatingThread;
		protected bool m_ExternallyCreated;

		/// <summary>
		/// Creates the named component through the factory. The derived class queries its typed
		/// interface.
		/// </summary>
		unsafe protected DebugSettingsBase(string componentName) {
			m_Interface = new DebugSettingsHandle();
			m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
			// This class only creates its component, so the flag is false here.
			m_ExternallyCreated = false;
			m_pUnk = NativeMethods.CreateComponent(NativeMethods.FactoryLoader, componentName);
			// Keeps the address after m_pUnk is released and nulled.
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
