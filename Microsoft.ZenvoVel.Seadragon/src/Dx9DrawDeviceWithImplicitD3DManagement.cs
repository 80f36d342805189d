/*
 * Dx9 draw device that, on top of the base's interfaces, queries
 * IDxDrawDeviceWithOffscreenRendering and keeps it in m_InterfaceDDWOR. Both constructors let the
 * base finish first, then query this interface from the same unknown pointer. Dispose releases the
 * offscreen interface before the base's interfaces.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using System;
    
	public unsafe partial class Dx9DrawDeviceWithImplicitD3DManagement : DxDrawDeviceWithImplicitD3DManagement, IDisposable
	{
		/// <summary>
		/// Readonly wrapper, created in each constructor before the query assigns into it.
		/// </summary>
		readonly DxOffscreenHandle m_InterfaceDDWOR;

		public Dx9DrawDeviceWithImplicitD3DManagement(IntPtr native) : 
				base(native)
		{
			m_InterfaceDDWOR = new DxOffscreenHandle();
			QueryOffscreenInterface();
		}

		public Dx9DrawDeviceWithImplicitD3DManagement() : 
				base("Dx9DrawDeviceWithImplicitD3DManagement")
		{
			m_InterfaceDDWOR = new DxOffscreenHandle();
			QueryOffscreenInterface();
		}

		/// <summary>
		/// Queries IDxDrawDeviceWithOffscreenRendering. On any failure, the base is disposed
		/// so that the references it holds are not leaked.
		/// </summary>
		void QueryOffscreenInterface()
		{
			Boolean success = false;
			try
			{
				m_InterfaceDDWOR.op_Assign(NativeMethods.QueryInterface<global::Seadragon.IDxDrawDeviceWithOffscreenRendering>(m_pUnk));
				if (! m_InterfaceDDWOR.op_Equality(null))
				{
					success = true;
					return ;
				}
				throw new System.Runtime.InteropServices.COMException("QueryInterface for IDxDrawDeviceWithOffscreenRendering failed.", unchecked((int)0x80004002));
			}
			finally
			{
				if (! success)
				{
					base.Dispose(true);
				}
			}
		}

		void DisposeManagedResources()
		{
			DisposeUnmanagedResources();
		}

		void DisposeUnmanagedResources()
		{
			m_InterfaceDDWOR.op_Assign(null);
		}

		/// <summary>
		/// When disposing, the wrapper object is disposed last, in a finally so it runs even if the
		/// base throws. When not disposing, this only releases the pointer and then the base's.
		/// </summary>
		protected override void Dispose(Boolean disposing)
		{
			if (disposing)
			{
				try
				{
					DisposeManagedResources();
				}
				finally
				{
					try
					{
						base.Dispose(true);
					}
					finally
					{
						m_InterfaceDDWOR.Dispose();
					}
				}
			}
			else
			{
				try
				{
					DisposeUnmanagedResources();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}
}
