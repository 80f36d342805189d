/*
 * Names the Dx9DrawDeviceWithExternalD3DManagement component for the base to create, or adopts an
 * existing object. It holds nothing of its own, so Dispose passes through to the base for both
 * disposing values.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using System;
    
	public unsafe class Dx9DrawDeviceWithExternalD3DManagement : DxDrawDeviceWithExternalD3DManagement, IDisposable
	{
		public Dx9DrawDeviceWithExternalD3DManagement(IntPtr native) : 
				base(native)
		{
		}

		public Dx9DrawDeviceWithExternalD3DManagement() : 
				base("Dx9DrawDeviceWithExternalD3DManagement")
		{
		}

		void DisposeManagedResources()
		{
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
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
