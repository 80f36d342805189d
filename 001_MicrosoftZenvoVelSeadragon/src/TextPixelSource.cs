namespace Microsoft.ZenvoVel.Seadragon {
    using System;
    using System.Runtime.InteropServices;
    using global::Seadragon;

    /// <summary>
    /// The native path is handled by PixelSource, with the component type "TextPixelSource".
    /// </summary>
    public class TextPixelSource : PixelSource, IText
    {
        public TextPixelSource(IntPtr native) : base(native) {
        }

        public TextPixelSource(string path) : base("TextPixelSource", path) {
        }

        public TextPixelSource(string path, OpenCompletedEventHandler asyncOpenCompletion)
            : base("TextPixelSource", path, asyncOpenCompletion) {
        }


        void ReleaseManagedResources() {
        }

        /// <summary>
        /// There is nothing of its own to release, so disposal forwards to PixelSource.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool a) {	
	        if(a) {		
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
