// Stand-in for the native imaging and rendering engine: the global types and the module functions
// that the wrapper calls. It is not the engine; see NativeObjects.cs for what the objects do.
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Seadragon;

/// <summary>
/// The engine's base unknown. Every interface pointer of a native object points at the same block,
/// whose first field is this handle, so any interface pointer can be cast to ISdUnknown*.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct ISdUnknown
{
    internal IntPtr handle;

    public int AddRef()
    {
        return NativeObject.Of(handle).AddRef();
    }

    public int Release()
    {
        return NativeObject.Of(handle).Release();
    }
}

/// <summary>
/// A COM IUnknown: async user state (a callable wrapper made by Marshal.GetIUnknownForObject) or
/// the native object sent as event data.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct IUnknown
{
    internal IntPtr handle;
}

/// <summary>
/// Forwards the events of one native publisher to managed function pointers.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct UMEventSubscriberProxy
{
    internal IntPtr handle;

    internal static UMEventSubscriberProxy* Create(IEventPublisher* publisher)
    {
        EventSubscriberProxy proxy = new EventSubscriberProxy((NativeSceneNode)NativeObject.Of(publisher->handle));
        return (UMEventSubscriberProxy*)proxy.Block;
    }

    internal static void Delete(UMEventSubscriberProxy* proxy)
    {
        NativeObject.Of(proxy->handle).Release();
    }

    internal int Subscribe(string eventName, IntPtr callback)
    {
        return ((EventSubscriberProxy)NativeObject.Of(handle)).Subscribe(eventName, callback);
    }

    internal void Unsubscribe()
    {
        ((EventSubscriberProxy)NativeObject.Of(handle)).Unsubscribe();
    }
}

namespace std
{
    /// <summary>
    /// The converted file's path as a zero-terminated wide string.
    /// </summary>
    public unsafe struct FileConversionResult
    {
        internal fixed char path[1024];
    }
}

/// <summary>
/// The module functions: the component factory and its reference count, interface queries, error
/// mapping and the copy helpers of the native value types.
/// </summary>
internal static unsafe class NativeMethods
{
    internal static readonly NativeFactory FactoryLoader = new NativeFactory();

    internal static void IncrementFactoryRefCount(NativeFactory loader)
    {
        Interlocked.Increment(ref loader.RefCount);
    }

    internal static void DecrementFactoryRefCount(NativeFactory loader)
    {
        Interlocked.Decrement(ref loader.RefCount);
    }

    /// <summary>
    /// Every native object is freed on its last Release, so nothing is left over to collect: the
    /// answer is whether the factory is idle, with no interface held and no object alive.
    /// </summary>
    internal static bool CollectGarbage(NativeFactory loader)
    {
        return loader.RefCount == 0 && loader.LiveObjects == 0;
    }

    /// <summary>
    /// Creates the named component, holding one reference; an unknown name throws
    /// REGDB_E_CLASSNOTREG.
    /// </summary>
    internal static ISdUnknown* CreateComponent(NativeFactory loader, string componentName)
    {
        NativeObject created = loader.Create(componentName);
        if (created == null)
        {
            throw new COMException("No component is registered as " + componentName, unchecked((int)0x80040154));
        }
        return (ISdUnknown*)created.Block;
    }

    /// <summary>
    /// Releases an interface held by a handle, and the factory reference the handle counted for it.
    /// </summary>
    internal static void ReleaseInterface(ISdUnknown* p, bool counted)
    {
        if (p != null)
        {
            p->Release();
            if (counted)
            {
                DecrementFactoryRefCount(FactoryLoader);
            }
        }
    }

    /// <summary>
    /// The message carries the native object's last error, where it has one.
    /// </summary>
    internal static Exception CreateExceptionFromHResult(ISdUnknown* p, string message, int r)
    {
        string detail = p != null ? NativeObject.Of(p->handle).LastError : null;
        return new COMException(detail == null ? message : message + ": " + detail, r);
    }

    /// <summary>
    /// QueryInterface: an AddRef'd pointer to the object's T, or null where it has none.
    /// </summary>
    internal static T* QueryInterface<T>(ISdUnknown* p) where T : unmanaged
    {
        NativeObject target = NativeObject.Of(p->handle);
        if (!target.Supports(typeof(T)))
        {
            return null;
        }
        target.AddRef();
        return (T*)p;
    }

    internal static ICamera* GetCameraFromUnknown(ISdUnknown* p) { return QueryInterface<ICamera>(p); }
    internal static IDrawDevice* GetDrawDeviceFromUnknown(ISdUnknown* p) { return QueryInterface<IDrawDevice>(p); }
    internal static IContainerReader* GetContainerReader(ISdUnknown* p) { return QueryInterface<IContainerReader>(p); }
    internal static IContainerWriter* GetContainerWriterFromUnknown(ISdUnknown* p) { return QueryInterface<IContainerWriter>(p); }
    internal static ICollection* GetCollectionFromUnknown(ISdUnknown* p) { return QueryInterface<ICollection>(p); }
    internal static ICollectionProperties* GetCollectionPropertiesFromUnknown(ISdUnknown* p) { return QueryInterface<ICollectionProperties>(p); }
    internal static IDebugSettings* GetDebugSettingsFromUnknown(ISdUnknown* p) { return QueryInterface<IDebugSettings>(p); }
    internal static IImageConverter* GetImageConverterFromUnknown(ISdUnknown* p) { return QueryInterface<IImageConverter>(p); }
    internal static IPixelSource* GetPixelSourceFromUnknown(ISdUnknown* p) { return QueryInterface<IPixelSource>(p); }
    internal static IDrawing* GetDrawingFromUnknown(ISdUnknown* p) { return QueryInterface<IDrawing>(p); }
    internal static ISceneGraph* GetSceneGraphFromUnknown(ISdUnknown* p) { return QueryInterface<ISceneGraph>(p); }
    internal static IGenericSource* GetGenericSourceFromUnknown(ISdUnknown* p) { return QueryInterface<IGenericSource>(p); }

    internal static char* op_CWideStrPtr(std.FileConversionResult* result)
    {
        return result->path;
    }

    internal static void CopyPropertyWrap(NativeValueHelpers* a, NativeValueHelpers* b)
    {
        *a = *b;
    }

    internal static void ReleasePropertyWrap(NativeValueHelpers* a)
    {
        *a = default(NativeValueHelpers);
    }

    internal static void CopyAssign(std.NativeCopyHelper* a, std.NativeCopyHelper* b)
    {
        *a = *b;
    }

    internal static void BmCopy(std.NativeSwapHelper* a, std.NativeSwapHelper* b)
    {
        std.NativeSwapHelper held = *a;
        *a = *b;
        *b = held;
    }

    internal static void MoveAssign(std.NativeMoveHelper* a, std.NativeMoveHelper* b)
    {
        *a = *b;
        *b = default(std.NativeMoveHelper);
    }
}
