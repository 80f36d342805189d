// Stand-in for the native imaging and rendering engine: its value types and interfaces. Each
// interface is a pointer to the object's block; its methods forward to the object in NativeObjects.cs.
using System;
using System.Runtime.InteropServices;
using Microsoft.ZenvoVel.Seadragon;

namespace Seadragon
{
    public struct DPoint { public double x, y; }
    public struct DPoint3 { public double x, y, z; }
    public struct DRect { public double x0, y0, x1, y1; }
    public struct DRect3 { public double x0, y0, z0, x1, y1, z1; }
    public struct IPoint { public int x, y; }
    public struct IPoint3 { public int x, y, z; }
    public struct IRect { public int x0, y0, x1, y1; }
    public struct IRect3 { public int x0, y0, z0, x1, y1, z1; }

    /// <summary>
    /// Sixteen doubles in row order.
    /// </summary>
    public unsafe struct DMatrix4 { public fixed double m[16]; }

    /// <summary>
    /// Same values as the wrapper's PixelFormat.
    /// </summary>
    public enum ImagePixelFormat
    {
        Interpret,
        RGB24,
        RGBA32,
        Gray8,
        BGR24,
        BGRA32
    }

    public struct ICamera { internal IntPtr handle; }
    public struct ICollectionItemDrawable { internal IntPtr handle; }
    public struct ICollectionProperties { internal IntPtr handle; }
    public struct IContainerReader { internal IntPtr handle; }
    public struct IDebugSettings { internal IntPtr handle; }
    public struct IDrawDevice { internal IntPtr handle; }
    public struct IDrawable { internal IntPtr handle; }
    public struct IDrawing { internal IntPtr handle; }
    public struct IDxDrawDeviceWithExternalD3DManagement { internal IntPtr handle; }
    public struct IDxDrawDeviceWithImplicitD3DManagement { internal IntPtr handle; }
    public struct IDxDrawDeviceWithOffscreenRendering { internal IntPtr handle; }
    public struct IEventPublisher { internal IntPtr handle; }
    public struct IImageDrawable { internal IntPtr handle; }
    public struct IWidget { internal IntPtr handle; }
    public struct IBitmapDrawable { internal IntPtr handle; }

    public unsafe struct ICollection
    {
        internal IntPtr handle;

        /// <summary>
        /// With a callback the item is added on a worker thread and the id comes through it;
        /// without one, itemId receives it.
        /// </summary>
        public int AddItem(string initString, bool isPath, string componentType, AddItemCompletedFromUnmanaged callback, IUnknown* state, int* itemId)
        {
            return ((NativeCollection)NativeObject.Of(handle)).AddItem(initString, isPath, componentType, callback, (IntPtr)state, itemId);
        }

        public int GetIterator(ICollectionItemIterator** iterator)
        {
            return ((NativeCollection)NativeObject.Of(handle)).GetIterator(iterator);
        }
    }

    public struct ICollectionItemIterator
    {
        internal IntPtr handle;

        /// <summary>
        /// S_FALSE (1) past the last item.
        /// </summary>
        public int Next(out string initString, out string componentType, out int id)
        {
            return ((NativeItemIterator)NativeObject.Of(handle)).Next(out initString, out componentType, out id);
        }
    }

    public unsafe struct IContainerWriter
    {
        internal IntPtr handle;

        public int Write(string path, Compression compression, byte* data, int length, bool overwrite)
        {
            return ((NativeCollection)NativeObject.Of(handle)).Write(path, compression, data, length, overwrite);
        }

        public int Save(SaveCompletedFromUnmanaged callback, IUnknown* state)
        {
            return ((NativeCollection)NativeObject.Of(handle)).Save(callback, (IntPtr)state);
        }
    }

    public unsafe struct IImageConverter
    {
        internal IntPtr handle;

        public int ConvertFile(string path, string basename, ConvertFileCompletedFromUnmanaged callback, IUnknown* state, std.FileConversionResult* result)
        {
            return ((NativeImageConverter)NativeObject.Of(handle)).ConvertFile(path, basename, callback, (IntPtr)state, result);
        }

        /// <summary>
        /// Completes through the callback in both forms: inline, or on a worker thread when async.
        /// </summary>
        public int ConvertMemory(byte* pixels, int length, IRect* size, ImagePixelFormat src, ImagePixelFormat dst, string path, bool async, ConvertMemoryCompletedFromUnmanaged callback, IUnknown* state)
        {
            return ((NativeImageConverter)NativeObject.Of(handle)).ConvertMemory(pixels, length, *size, src, dst, path, async, callback, (IntPtr)state);
        }
    }

    public struct IGenericSource
    {
        internal IntPtr handle;

        /// <summary>
        /// With a callback the file is opened on a worker thread.
        /// </summary>
        public int Open(string path, OpenCompletedFromUnmanaged callback)
        {
            return ((NativePixelSource)NativeObject.Of(handle)).Open(path, callback);
        }
    }

    public unsafe struct IPixelSource
    {
        internal IntPtr handle;

        public int GetLevels(int* firstStoredLevel, int* levelCount)
        {
            return ((NativePixelSource)NativeObject.Of(handle)).GetLevels(firstStoredLevel, levelCount);
        }

        public int GetLevelSize(int level, IPoint* size)
        {
            return ((NativePixelSource)NativeObject.Of(handle)).GetLevelSize(level, size);
        }

        /// <summary>
        /// With a callback the pixels come through it from a worker thread; without one, pixels
        /// receives an array the caller releases.
        /// </summary>
        public int GetPixels(uint level, IRect* region, ImagePixelFormat format, GetPixelsCompletedFromUnmanaged callback, IUnknown* state, IPixelArray** pixels)
        {
            return ((NativePixelSource)NativeObject.Of(handle)).GetPixels(level, *region, format, callback, (IntPtr)state, pixels);
        }
    }

    public unsafe struct IPixelArray
    {
        internal IntPtr handle;

        public byte[] ToArray(out ImagePixelFormat format)
        {
            NativePixelArray array = (NativePixelArray)NativeObject.Of(handle);
            format = array.Format;
            return (byte[])array.Pixels.Clone();
        }
    }

    public struct ITextPixelSource
    {
        internal IntPtr handle;

        public int SetText(string text) { return Text.Set(t => t.Text = text); }
        public int SetFontFace(string face) { return Text.Set(t => t.FontFace = face); }
        public int SetFontSize(float size) { return Text.Set(t => t.FontSize = size); }
        public int SetFontStyle(TextStyle style) { return Text.Set(t => t.FontStyle = style); }
        public int SetFontWeight(TextWeight weight) { return Text.Set(t => t.FontWeight = weight); }
        public int SetFontColor(int argb) { return Text.Set(t => t.FontColor = argb); }
        public int SetBackgroundColor(int argb) { return Text.Set(t => t.BackgroundColor = argb); }

        NativeTextPixelSource Text
        {
            get { return (NativeTextPixelSource)NativeObject.Of(handle); }
        }
    }

    public unsafe struct ISceneNode
    {
        internal IntPtr handle;

        public int GetEventPublisher(IEventPublisher** publisher)
        {
            NativeObject node = NativeObject.Of(handle);
            node.AddRef();
            *publisher = (IEventPublisher*)node.Block;
            return 0;
        }
    }

    public struct ISceneGraph
    {
        internal IntPtr handle;

        /// <summary>
        /// S_FALSE (1) and null for a name the graph does not hold.
        /// </summary>
        public int GetProperty(string name, out object value)
        {
            return ((NativeSceneGraph)NativeObject.Of(handle)).GetProperty(name, out value);
        }
    }

    public unsafe struct IDrawer
    {
        internal IntPtr handle;

        public int SetDrawDevice(IDrawDevice* device)
        {
            return ((NativeDrawer)NativeObject.Of(handle)).SetDrawDevice(NativeObject.Of(device->handle));
        }

        public int GetHeadsUpDisplay(bool* enabled)
        {
            *enabled = ((NativeDrawer)NativeObject.Of(handle)).HeadsUpDisplay;
            return 0;
        }

        public int SetHeadsUpDisplay(bool enabled)
        {
            ((NativeDrawer)NativeObject.Of(handle)).HeadsUpDisplay = enabled;
            return 0;
        }
    }
}
