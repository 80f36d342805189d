/*
 * An internal struct whose Copy forwards its two native pointers, in the order given, to
 * NativeMethods.CopyAssign.
 */
namespace std
{
    using Microsoft.VisualC;
    using System;
    using System.Runtime.CompilerServices;

    [DebugInfoInPDB()]
    [NativeCppClass()]
    [MiscellaneousBits(64)]
    internal struct NativeCopyHelper
    {
        [SpecialName]
        public static unsafe void Copy(NativeCopyHelper* a, NativeCopyHelper* b)
        {
            NativeMethods.CopyAssign(a, b);
        }
    }
}
