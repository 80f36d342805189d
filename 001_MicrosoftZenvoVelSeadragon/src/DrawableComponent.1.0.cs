namespace Microsoft.ZenvoVel.Seadragon
{
    using System;
    using System.ComponentModel;
    
	public unsafe partial class DrawableComponent : IDisposable
	{
		/// <summary>
		/// This is the component's base IUnknown, from which IDrawable is queried. It is released
		/// after the typed handle.
		/// </summary>
		protected ISdUnknown* m_pUnk;
		protected readonly DrawableHandle m_Interface;
		protected Int32 m_CreatingThread;
		protected Boolean m_ExternallyCreated;

		protected void ThrowException(String sMsg, Int32 r)
		{
			throw Module1.CreateExceptionFromHResult((ISdUnknown*)m_Interface.op_Implicit(), sMsg, r);
		}

		void DisposeManagedResources()
		{
			DisposeUnmanagedResources();
		}

		/// <summary>
		/// Drops IDrawable before the base IUnknown so the object stays alive while its typed
		/// pointer is released. Setting the field to null makes a repeat call a no-op.
		/// </summary>
		void DisposeUnmanagedResources()
		{
			m_Interface.op_Assign(null);
			if (m_pUnk != null)
			{
				Release(m_pUnk);
				m_pUnk = null;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public virtual IntPtr NativeInterface
		{
			get;
		}

		/// <summary>
		/// Disposes the handle object only on the explicit path, even if releasing the native
		/// pointers throws.
		/// </summary>
		protected virtual void Dispose(Boolean a)
		{
			if ((a != false))
			{
				try
				{
					DisposeManagedResources();
				}
				finally
				{
					m_Interface.Dispose();
				}
			}
			else
			{
				DisposeUnmanagedResources();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
