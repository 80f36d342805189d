/*
 * AdState groups an ad with its current and visible rectangles, viewport size and displayed image
 * size; AdItemEventArgs adds an item to routed event data.
 */
#region

using System.Windows;

#endregion

namespace WelteRio.Player.Model
{
    public sealed class AdState
    {
        public Ad Ad { get; set; }
        public Rect CurrentRect { get; set; }
        public Rect VisibleRect { get; set; }
        public Size ViewportSize { get; set; }
        public Size DisplayedImageSize { get; set; }
    }

    sealed class AdItemEventArgs : RoutedEventArgs
    {
        public AdItem Item;
    }
}
