/*
 * Declares the delegate pairs for the wrappers' asynchronous calls. Each FromUnmanaged type is the
 * signature native code calls back with a result code r, where a negative r means failure, and
 * with native pointers to the result and the caller's state. The matching EventHandler type is the
 * managed event a wrapper raises after turning those pointers into event arguments.
 */
using System;
using System.ComponentModel;

using SdUnknown = System.IntPtr;


namespace Microsoft.ZenvoVel.Seadragon {
	using std;

    // For BlobContainer
    public unsafe delegate void ConvertFileCompletedFromUnmanaged(int r, FileConversionResult* s, IUnknown* state);

    public delegate void ConvertFileCompletedEventHandler(Object sender, ConvertFileCompletedEventArgs e);


    public unsafe delegate void ConvertMemoryCompletedFromUnmanaged(int r, IUnknown* state);


    public delegate void ConvertMemoryCompletedEventHandler(Object sender, ConvertMemoryCompletedEventArgs e);


    public unsafe delegate void SaveCompletedFromUnmanaged(int r, IUnknown* state);

    public delegate void SaveCompletedEventHandler(Object sender, AsyncCompletedEventArgs e);


    // For GenericSource
    public unsafe delegate void OpenCompletedFromUnmanaged(int r);

    /// <summary>
    /// The open callback carries only the result code, with no state or result pointer, unlike the
    /// other FromUnmanaged types here.
    /// </summary>
    public delegate void OpenCompletedEventHandler(Object sender, OpenCompletedEventArgs e);

    
    // For PixelSource
    public unsafe delegate void GetPixelsCompletedFromUnmanaged(int r, global::Seadragon.IPixelArray* pPixels, IUnknown* pState);

    public delegate void GetPixelsCompletedEventHandler(Object sender, GetPixelsCompletedEventArgs e);


	// For Collection
    public unsafe delegate void AddItemCompletedFromUnmanaged(int r, int itemid, IUnknown* state);

    public delegate void AddItemCompletedEventHandler(Object sender, AddItemCompletedEventArgs e);
}
