namespace Microsoft.ZenvoVel.Seadragon
{
    using System;
    
	public unsafe partial class Dx9DrawDeviceWithImplicitD3DManagement : DxDrawDeviceWithImplicitD3DManagement, IDisposable
	{
		/// <summary>
		/// Holds the offscreen-rendering interface, which this DX9 device type carries beyond its
		/// base.
		/// </summary>
		readonly DxOffscreenHandle m_InterfaceDDWOR;

		void DisposeManagedResources()
		{
			DisposeUnmanagedResources();
		}

		void DisposeUnmanagedResources()
		{
			m_InterfaceDDWOR.op_Assign(null);
		}

		/// <summary>
		/// Drops the offscreen interface before the base chain releases its own interfaces, and
		/// disposes the handle last. Each step runs even if an earlier one throws.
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
