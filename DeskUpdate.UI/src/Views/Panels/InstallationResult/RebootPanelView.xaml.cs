using System.Windows;
using System.Windows.Controls;

namespace DeskUpdate.UI.Views.Panels.InstallationResult
{
	/// <summary>
	/// Interaction logic for RebootPanelView.xaml
	/// </summary>
	public partial class RebootPanelView : UserControl
	{
		/// <summary>
		/// RebootPanelView
		/// </summary>
		public RebootPanelView()
		{
			InitializeComponent();
		}
	}
}
