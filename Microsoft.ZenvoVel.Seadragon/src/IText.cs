/*
 * Declares write-only text and font settings, with colors as System.Drawing.Color values.
 */
namespace Microsoft.ZenvoVel.Seadragon {
using System.Drawing;

public interface IText {
	string Text { 
		set; 
	}
	string FontFace { 
		set; 
	}
	float FontSize { 
		set; 
	}
	TextStyle FontStyle { 
		set; 
	}
	TextWeight FontWeight{ 
		set; 
	}
	Color FontColor { 
		set; 
	}
	Color BackgroundColor { 
		set; 
	}
}
}
