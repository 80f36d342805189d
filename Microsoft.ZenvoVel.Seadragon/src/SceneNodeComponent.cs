/*
 * Base for scene node wrappers: holds a native unknown pointer with one owned reference, plus an
 * ISceneNode handle. Construction either adopts an existing pointer, adding a reference and
 * querying ISceneNode through the generic QueryInterface helper, or creates a named component
 * through the factory and leaves the typed query to the derived class. Dispose releases the typed
 * interface before the unknown reference, then disposes the handle object. Errors from native
 * calls are thrown as exceptions built from the HRESULT.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using System;
    using System.ComponentModel;
    
	public unsafe partial class SceneNodeComponent : IDisposable
	{
		/// <summary>
		/// One owned reference: the AddRef when adopting, or the one returned by creation. It is
		/// released once and then nulled, so repeated dispose calls skip it.
		/// </summary>
		protected ISdUnknown* m_pUnk;
		protected readonly SceneNodeHandle m_Interface;
		protected Int32 m_CreatingThread;
		protected Boolean m_ExternallyCreated;

		/// <summary>
		/// Wraps an existing native object: takes a reference on it and queries ISceneNode,
		/// giving the reference back if the query fails.
		/// </summary>
		protected SceneNodeComponent(IntPtr native)
		{
			m_Interface = new SceneNodeHandle();
			m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
			m_ExternallyCreated = true;
			m_pUnk = (ISdUnknown*)native;
			m_pUnk->AddRef();
			// Keeps the pointer as given; dispose nulls m_pUnk but not this property.
			NativeInterface = native;
			Boolean success = false;
			try
			{
				m_Interface.op_Assign(NativeMethods.QueryInterface<global::Seadragon.ISceneNode>(m_pUnk));
				if (m_Interface.op_Equality(null))
				{
					throw new System.Runtime.InteropServices.COMException("QueryInterface for ISceneNode failed.", unchecked((int)0x80004002));
				}
				success = true;
			}
			finally
			{
				if (! success)
				{
					DisposeUnmanagedResources();
				}
			}
		}

		/// <summary>
		/// Creates the named component through the factory. The derived class queries its typed
		/// interface.
		/// </summary>
		protected SceneNodeComponent(String componentName)
		{
			m_Interface = new SceneNodeHandle();
			m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
			m_ExternallyCreated = false;
			m_pUnk = NativeMethods.CreateComponent(NativeMethods.FactoryLoader, componentName);
			NativeInterface = (IntPtr)m_pUnk;
		}

		protected void Release(ISdUnknown* pUnk)
		{
			pUnk->Release();
		}

		protected void ThrowException(String sMsg, Int32 r)
		{
			// Always throws the exception that NativeMethods builds from the typed interface and
			// the HRESULT r.
			throw NativeMethods.CreateExceptionFromHResult((ISdUnknown*)m_Interface.op_Implicit(), sMsg, r);
		}

		void DisposeManagedResources()
		{
			DisposeUnmanagedResources();
		}

		void DisposeUnmanagedResources()
		{
			// The typed interface, queried from m_pUnk, is dropped before m_pUnk's own reference.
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
		/// Only the disposing path also disposes the handle object, in a finally so it runs even if
		/// releasing throws.
		/// </summary>
		protected virtual void Dispose(Boolean disposing)
		{
			if (disposing)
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
