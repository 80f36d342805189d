/*
 * Describes one clickable region of an ad by title, file path, stacking order and a box given as
 * X, Y, Width and Height. Clicked and BeforeNavigate are raised only through the two Fire methods,
 * which do nothing when no handler is attached.
 */
using System.Windows;
using System.ComponentModel.Design.Serialization;
using WelteRio.Player.Platform;
using System.Xml.Serialization;
using System.ComponentModel;

namespace WelteRio.Player.Model
{
    using System.Windows.Controls;

    public sealed class AdItem : Configuration.ConfigObject
    {
        public string Title { get; set; }
        public string FilePath { get; set; }
        public int ZOrder { get; set; }
        public double X {get; set;}
        public double Y {get; set;}
        public double Width {get; set;}
        public double Height {get; set;}

	    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rect BBox
        {
            // A new Rect is built on each read, so later changes to X or Width show at once; a
            // negative Width or Height makes the Rect constructor throw.
            get { return new Rect(X, Y, Width, Height);}
        }

        public AdItem()
        {
            Title = string.Empty;
            FilePath = string.Empty;
            ZOrder = 0;
        }

        public event RoutedEventHandler Clicked;
        public event RoutedEventHandler BeforeNavigate;

        public void FireClickedEvent(RoutedEventArgs args)
        {
            if (Clicked != null)
                Clicked(this, args);
        }

        public void FireBeforeNavigateEvent(RoutedEventArgs args)
        {
            if (BeforeNavigate != null)
                BeforeNavigate(this, args);
        }
    }
}
