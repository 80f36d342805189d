/*
 * Declares a four-byte sequential struct handled only by pointer. Its two static helpers pass
 * those pointers to NativeMethods, to copy between two values and to release one.
 */
namespace Seadragon {
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Microsoft.VisualC;

	[	NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 4), MiscellaneousBits(64),
		DebugInfoInPDB()]
	internal struct NativeValueHelpers
	{
		[SpecialName]
		unsafe public static void CopyNative(NativeValueHelpers * a, NativeValueHelpers * b) {
		    NativeMethods.CopyPropertyWrap(a, b);
		}

		[SpecialName]
		unsafe public static void ReleaseNative(NativeValueHelpers * a) {
		    NativeMethods.ReleasePropertyWrap(a);
		}
	}
}
