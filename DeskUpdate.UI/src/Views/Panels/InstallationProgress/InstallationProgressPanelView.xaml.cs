using System.Windows;
using System.Windows.Controls;

namespace DeskUpdate.UI.Views.Panels.InstallationProgress
{
	/// <summary>
	/// Interaction logic for InstallationProgressPanelView.xaml
	/// </summary>
	public partial class InstallationProgressPanelView : UserControl
	{
		/// <summary>
		/// InstallationProgressPanelView
		/// </summary>
		public InstallationProgressPanelView()
		{
			InitializeComponent();
		}
	}
}
