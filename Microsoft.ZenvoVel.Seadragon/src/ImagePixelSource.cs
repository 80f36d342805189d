/*
 * Wraps an image pixel source: either an existing native object, or one created under the
 * component name ImagePixelSource for a path. A completion handler is passed on to PixelSource,
 * which calls it after its own open work. The class adds no resources of its own, so disposal only
 * forwards to the base.
 */
namespace Microsoft.ZenvoVel.Seadragon {
    using System;
    using System.Runtime.InteropServices;
    using global::Seadragon;

    public class ImagePixelSource : PixelSource
    {
        public ImagePixelSource(IntPtr native) : base(native) {
        }

        public ImagePixelSource(string path) : base("ImagePixelSource", path) {
        }

        public ImagePixelSource(string path, OpenCompletedEventHandler asyncOpenCompletion)
            : base("ImagePixelSource", path, asyncOpenCompletion)
        {
        }


        void ReleaseManagedResources() {
        }

        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {	
	        if(disposing) {		
		        try {
                    ReleaseManagedResources();
        	    }
		        finally {
                    base.Dispose(true);
                }
            }
	        else {
                base.Dispose(false);
	        }
        }
    }
}
