using System.Windows;
using System.Windows.Controls;

namespace DeskUpdate.UI.Views.Launcher
{
	/// <summary>
	/// Interaction logic for LauncherView.xaml
	/// </summary>
	public partial class LauncherView : Window
	{
		/// <summary>
		/// LauncherView
		/// </summary>
		public LauncherView()
		{
			InitializeComponent();
		}
	}
}
