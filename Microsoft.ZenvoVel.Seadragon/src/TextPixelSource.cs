/*
 * Adds write-only text settings to a pixel source. Each property setter wraps one native call in a
 * lambda and passes it, with its method name, to SetText. SetText queries ITextPixelSource from
 * m_pUnk for that one call, runs the call, releases the interface and throws on a negative result.
 * No text state is kept on the managed side, so disposal has nothing extra to release.
 */
namespace Microsoft.ZenvoVel.Seadragon {
    using System;
    using System.Drawing;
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

        /// <summary>
        /// The handler runs after the background open finishes, once PixelSource has read the
        /// levels.
        /// </summary>
        public TextPixelSource(string path, OpenCompletedEventHandler asyncOpenCompletion)
            : base("TextPixelSource", path, asyncOpenCompletion) {
        }


        public unsafe string Text {
            // There is no getter. The value goes straight to native code and is not stored here.
            set { SetText(t => t->SetText(value), "SetText"); }
        }

        public unsafe string FontFace {
            set { SetText(t => t->SetFontFace(value), "SetFontFace"); }
        }

        public unsafe float FontSize {
            set { SetText(t => t->SetFontSize(value), "SetFontSize"); }
        }

        public unsafe TextStyle FontStyle {
            set { SetText(t => t->SetFontStyle(value), "SetFontStyle"); }
        }

        public unsafe TextWeight FontWeight {
            set { SetText(t => t->SetFontWeight(value), "SetFontWeight"); }
        }

        public unsafe Color FontColor {
            // ToArgb packs the colour into one int. For example, Color.Red gives A=255, R=255,
            // G=0, B=0, which is 0xFFFF0000.
            set { SetText(t => t->SetFontColor(value.ToArgb()), "SetFontColor"); }
        }

        public unsafe Color BackgroundColor {
            set { SetText(t => t->SetBackgroundColor(value.ToArgb()), "SetBackgroundColor"); }
        }

        /// <summary>
        /// Each setting receives the queried pointer and returns the native result code, where a
        /// negative value means failure.
        /// </summary>
        unsafe delegate int TextSetting(ITextPixelSource * text);

        /// <summary>
        /// Hands one setting to the native text source, queried for the call and released after it.
        /// </summary>
        unsafe void SetText(TextSetting setting, string name) {
            ITextPixelSource * text = NativeMethods.QueryInterface<ITextPixelSource>(m_pUnk);
            if (text == null) {
                throw new COMException("QueryInterface for ITextPixelSource failed on the TextPixelSource component", -2147467262);
            }
            int r = setting(text);
            ((ISdUnknown *)text)->Release();
            // The interface has already been released, so throwing here holds no reference. For
            // example, name "SetFontSize" yields the message "ITextPixelSource::SetFontSize
            // failed".
            if (r < 0) {
                ThrowException("ITextPixelSource::" + name + " failed", r);
            }
        }

        void ReleaseManagedResources() {
        }

        /// <summary>
        /// There is nothing of its own to release, so disposal forwards to PixelSource.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {	
	        // TextPixelSource owns nothing of its own, so both paths reduce to the PixelSource
	        // disposal.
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
