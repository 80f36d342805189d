/*
 * Holds one IDxDrawDeviceWithImplicitD3DManagement pointer for a draw device. op_Assign releases
 * whatever was held through NativeMethods.ReleaseInterface, stores the new pointer and, when that
 * pointer is non-null, increments the factory's reference count. Assigning null on dispose
 * therefore only releases.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using System;
    using global::Seadragon;
    
	public unsafe partial class DxImplicitD3DHandle : IDisposable
	{
		protected IDxDrawDeviceWithImplicitD3DManagement* m_Interface;
		protected Int32 m_CreatingThread;
		protected Boolean m_CreatedByUs;

		public DxImplicitD3DHandle()
		{
			this.m_Interface = null;
			this.m_CreatingThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
			this.m_CreatedByUs = true;
		}
        
		void Release()
		{
			NativeMethods.ReleaseInterface((ISdUnknown*)m_Interface, m_CreatedByUs);
		}

		void DisposeUnmanagedResources()
		{
			Release();
			m_Interface = null;
		}

        public IDxDrawDeviceWithImplicitD3DManagement* op_MemberSelection() 
		{
			return this.m_Interface;
		}

        public void op_Assign(IDxDrawDeviceWithImplicitD3DManagement* rhs) 
		{
			Release();
			m_Interface = rhs;
			// m_CreatedByUs is set true in the constructor and not changed in this class, so every
			// non-null assignment counts.
			if ((((m_Interface != null) && m_CreatedByUs)))
			{
				NativeMethods.IncrementFactoryRefCount(NativeMethods.FactoryLoader);
			}
		}

        public  Boolean op_Equality(IDxDrawDeviceWithImplicitD3DManagement* rhs) 
		{
			return this.m_Interface == rhs;
		}

		protected virtual void Dispose(Boolean disposing) 
		{
			// Dispose(false) releases nothing.
			if (disposing)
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
