/*
 * Draw device that also holds IDxDrawDeviceWithExternalD3DManagement, queried from the same
 * unknown pointer after the base constructor has set up IDrawDevice. The named constructor passes
 * deferQI false, so both queries run. Dispose releases this interface before the base's and, when
 * disposing, disposes its wrapper last; each step sits in a finally so it runs even if an earlier
 * one throws.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using System;
    
	public unsafe partial class DxDrawDeviceWithExternalD3DManagement : DrawDevice, IDisposable
	{
		readonly DxExternalD3DHandle m_InterfaceI;

		public DxDrawDeviceWithExternalD3DManagement(IntPtr native) : 
				base(native)
		{
			// Created before the query, which assigns into it.
			m_InterfaceI = new DxExternalD3DHandle();
			QueryDxInterface();
		}

		protected DxDrawDeviceWithExternalD3DManagement(String ComponentName) : 
				base(ComponentName, false)
		{
			m_InterfaceI = new DxExternalD3DHandle();
			QueryDxInterface();
		}

		/// <summary>
		/// Queries IDxDrawDeviceWithExternalD3DManagement. On any failure, the base is disposed
		/// so that the references it holds are not leaked.
		/// </summary>
		void QueryDxInterface()
		{
			Boolean success = false;
			try
			{
				m_InterfaceI.op_Assign(NativeMethods.QueryInterface<global::Seadragon.IDxDrawDeviceWithExternalD3DManagement>(m_pUnk));
				if (! m_InterfaceI.op_Equality(null))
				{
					success = true;
					return ;
				}
				throw new System.Runtime.InteropServices.COMException("QueryInterface for IDxDrawDeviceWithExternalD3DManagement failed.", unchecked((int)0x80004002));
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

		/// <summary>
		/// Only the pointer is released here; the wrapper object is disposed by the disposing path.
		/// </summary>
		void DisposeUnmanagedResources()
		{
			m_InterfaceI.op_Assign(null);
		}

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
						m_InterfaceI.Dispose();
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
