/*
 * Main window view that converts its XAML minimum size from device-independent units to physical
 * pixels for the screen's DPI. It also switches the header between a compact layout when maximized
 * and a larger one in the normal state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DeskUpdate.UI.Controls;

namespace DeskUpdate.UI.Views
{
	/// <summary>
	///     Interaction logic for MainWindowView.xaml
	/// </summary>
	public partial class MainWindowView : WindowFTS
	{
		/// <summary>
		///     MainWindowView
		/// </summary>
		public MainWindowView()
		{
			InitializeComponent();

			var graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
			var hdc = graphics.GetHdc();

			int x = GetDeviceCaps(hdc, (int)DeviceCap.LOGPIXELSX);
			int y = GetDeviceCaps(hdc, (int)DeviceCap.LOGPIXELSY);
			graphics.ReleaseHdc(hdc);
			graphics.Dispose();

			// WPF units are 1/96 inch, so at 144 DPI a MinWidth of 800 becomes 800 * 144 / 96 =
			// 1200 pixels; the cast drops any fraction.
			MinWidthPixels = (int)(MinWidth * x / 96.0);
			MinHeightPixels = (int)(MinHeight * y / 96.0);

			StateChanged += MainWindowView_StateChanged;
		}

		/// <summary>
		/// A minimized state matches neither branch, so the layout stays as it was.
		/// </summary>
		void MainWindowView_StateChanged(object sender, EventArgs e)
		{
			var margin = ApplicationTitle.Margin;

			if (WindowState == WindowState.Maximized)
			{
				// The header and the drag area share one height, so the draggable band always
				// matches the header.
				ApplicationHeader.Height = DragHeight = 77;
				ApplicationTitle.FontSize = 24;
				margin.Bottom = 16;
				ProductLogo.Visibility = System.Windows.Visibility.Collapsed;
				ProductLogoMax.Visibility = System.Windows.Visibility.Visible;
			}
			else if (WindowState == WindowState.Normal)
			{
				ApplicationHeader.Height = DragHeight = 80;
				ApplicationTitle.FontSize = 36;
				margin.Bottom = 12;
				ProductLogo.Visibility = System.Windows.Visibility.Visible;
				ProductLogoMax.Visibility = System.Windows.Visibility.Collapsed;
			}

			// Thickness is a struct, so the edited copy must be assigned back for the margin
			// change to take effect.
			ApplicationTitle.Margin = margin;
		}

		/// <summary>
		///     InitializeWindowSource
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		protected override void InitializeWindowSource(object sender, EventArgs e)
		{
			base.InitializeWindowSource(sender, e);
		}
	}
}
