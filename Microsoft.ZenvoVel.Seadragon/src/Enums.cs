/*
 * Declares the enums the wrappers expose for conversion, opening, compression, containers, image
 * and pixel formats, text and asserts. PixelSource casts PixelFormat to and from the native
 * ImagePixelFormat by number, so member order sets those values, with Interpret as 0.
 */
namespace Microsoft.ZenvoVel.Seadragon {
    using System.Xml.Serialization;
    using global::Seadragon;

    public enum ConversionAlgorithm {
        Original,
        Large,
        Dct
    }

    public enum OpenMode {
        SharedRead,
        ExclusiveWrite
    }

    public enum Compression
    {
        NoCompression,
        Zlib
    }

    public enum ContainerForm
    {
        NativeSingleFile,
        NativeExploded,
        ForeignExploded
    }


    public enum ImageFormat
    {
        Interpret,
        RAW,
        TIF,
        JPG,
        WDP,
        PNG,
    }


    public enum PixelFormat
    {
	    Interpret,
	    RGB24,
	    RGBA32,
	    Gray8,
	    BGR24,
	    BGRA32
    }


    public enum TextStyle
    {
        NormalStyle,
        Italic
    }


    public enum TextWeight
    {
        NormalWeight,
        Bold
    }

    /// <summary>
    /// These values are explicit, so declaration order does not set them.
    /// </summary>
    public enum AssertAction {
        PrintAbort = 2,
        ThrowException = 1,
        DebugBreak = 3,
        BreakThrow = 4,
        Crash = 5
    }
}
