namespace Microsoft.ZenvoVel.Seadragon
{
    using System;
    
	public unsafe partial class DxDrawDeviceWithImplicitD3DManagement : DrawDevice, IDisposable
	{
		/// <summary>
		/// Holds this device's implicit-D3D interface in addition to the IDrawDevice held by the
		/// base.
		/// </summary>
		readonly DxImplicitD3DHandle m_InterfaceI;
		Boolean m_DeferQI;

		void DisposeManagedResources()
		{
			DisposeUnmanagedResources();
		}

		void DisposeUnmanagedResources()
		{
			m_InterfaceI.op_Assign(null);
		}

		/// <summary>
		/// Drops this interface before the base releases IDrawDevice and the IUnknown, and disposes
		/// the handle object last. Each step runs even if an earlier one throws.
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
