/*
 * An internal struct whose Swap forwards both pointers, in the order given, to
 * NativeMethods.BmCopy and does nothing else.
 */
namespace std
{
    using Microsoft.VisualC;
    using System;
    using System.Runtime.CompilerServices;

    [DebugInfoInPDB()]
    [NativeCppClass()]
    [MiscellaneousBits(64)]
    internal struct NativeSwapHelper
    {
        [SpecialName]
        public static unsafe void Swap(NativeSwapHelper* a, NativeSwapHelper* b)
        {
            NativeMethods.BmCopy(a, b);
        }
    }
}
