/*
 * Camera component that either adopts an existing native object, queried by the base, or creates
 * the component named "Camera" and queries ICamera on it; if that query returns null, the base is
 * disposed before the exception leaves.
 */
namespace Microsoft.ZenvoVel.Seadragon
{
    using System;
    using System.Runtime.InteropServices;
    
	public unsafe partial class Camera : CameraComponent, IDisposable
	{
		public Camera(IntPtr native) : 
				base(native)
		{
		}

		public Camera() : 
				base("Camera")
		{
			Boolean success = false;
			try
			{
				m_Interface.op_Assign(NativeMethods.GetCameraFromUnknown(m_pUnk));
				if (! m_Interface.op_Equality(null))
				{
					success = true;
					return ;
				}
				throw new COMException("QueryInterface for ICamera failed on the Camera component", unchecked((int)0x80004002));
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
