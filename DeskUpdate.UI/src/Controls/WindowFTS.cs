/*
 * Window base of the application's own windows: the top band of DragHeight drags the window, and
 * MinWidthPixels and MinHeightPixels set its least size in pixels once it has its window handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;

namespace DeskUpdate.UI.Controls
{
	/// <summary>
	///     WindowFTS
	/// </summary>
	public class WindowFTS : Window
	{
		/// <summary>
		///     Device capabilities that GetDeviceCaps reads
		/// </summary>
		public enum DeviceCap
		{
			LOGPIXELSX = 88,
			LOGPIXELSY = 90
		}

		[DllImport("gdi32.dll")]
		public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

		/// <summary>
		///     WindowFTS
		/// </summary>
		public WindowFTS()
		{
			SourceInitialized += InitializeWindowSource;
			MouseLeftButtonDown += WindowFTS_MouseLeftButtonDown;
		}

		/// <summary>
		///     Height of the top band that drags the window
		/// </summary>
		public double DragHeight { get; set; }

		/// <summary>
		///     Least width in pixels
		/// </summary>
		public int MinWidthPixels { get; set; }

		/// <summary>
		///     Least height in pixels
		/// </summary>
		public int MinHeightPixels { get; set; }

		/// <summary>
		///     InitializeWindowSource
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event arguments</param>
		protected virtual void InitializeWindowSource(object sender, EventArgs e)
		{
			var fromDevice = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice;
			MinWidth = Math.Max(MinWidth, MinWidthPixels * fromDevice.M11);
			MinHeight = Math.Max(MinHeight, MinHeightPixels * fromDevice.M22);
		}

		void WindowFTS_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (e.GetPosition(this).Y < DragHeight)
			{
				DragMove();
			}
		}
	}
}
