namespace Microsoft.ZenvoVel.Seadragon
{
    using System;
    
	public unsafe partial class DxDrawDeviceWithExternalD3DManagement : DrawDevice, IDisposable
	{
		/// <summary>
		/// Holds the external-D3D interface in addition to the IDrawDevice held by the base.
		/// </summary>
		readonly DxExternalD3DHandle m_InterfaceI;

		void DisposeManagedResources()
		{
			DisposeUnmanagedResources();
		}

		void DisposeUnmanagedResources()
		{
			m_InterfaceI.op_Assign(null);
		}

		/// <summary>
		/// Drops this interface before the base releases its own, and disposes the handle last.
		/// Each step runs even if an earlier one throws.
		/// </summary>
		protected override void Dispose(Boolean a)
		{
			if ((a != false))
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
