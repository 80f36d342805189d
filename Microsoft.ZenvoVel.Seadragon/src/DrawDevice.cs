/*
 * Draw device component that adopts an existing native object, queried by the base, or creates a
 * named component and, unless deferQI is set, queries IDrawDevice, disposing the base if that
 * fails.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using System;
    using System.Runtime.InteropServices;
    
	public unsafe partial class DrawDevice : DrawDeviceComponent, IDisposable
	{
		public DrawDevice(IntPtr native) : 
				base(native)
		{
		}

		protected DrawDevice(String ComponentName, Boolean deferQI) : 
				base(ComponentName)
		{
			Boolean success = false;
			try
			{
				// With deferQI true, no query is made and m_Interface stays null.
				if (deferQI)
				{
					success = true;
					return ;
				}
				m_Interface.op_Assign(NativeMethods.GetDrawDeviceFromUnknown(m_pUnk));
				if (! m_Interface.op_Equality(null))
				{
					success = true;
					return ;
				}
				throw new COMException("QueryInterface for IDrawDevice failed.", unchecked((int)0x80004002));
			}
			finally
			{
				if (! success)
				{
					base.Dispose(true);
				}
			}
		}
	}
}
