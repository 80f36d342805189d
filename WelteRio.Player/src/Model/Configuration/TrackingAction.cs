/*
 * Reports a URL by using it as the source of a hidden image placed in the Panel resolved through
 * Ref. Nothing happens while simulating, without a URL, or when no panel resolves, and Result is
 * never set here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace WelteRio.Player.Model.Configuration
{
	public sealed class TrackingAction : URLReportingAction
	{
		#region
		#endregion

		internal override void Execute(ActionContext context)
		{
			if (!context.Simulate && !string.IsNullOrEmpty(URL))
			{
				var image = new Image
					{
						Visibility = Visibility.Hidden,
						Source = new BitmapImage(new System.Uri(URL, System.UriKind.RelativeOrAbsolute))
					};
				var parent = Platform.Ref.Resolve<Panel>();
				if (parent != null)
				{
					parent.Children.Add(image);
					// The image only carries the request, so it leaves the panel once loaded.
					image.Loaded += (sender, e) => parent.Children.Remove(image);
				}
			}
		}
	}
}
