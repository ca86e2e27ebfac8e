using System.Windows;
using System.Windows.Controls;

namespace DeskUpdate.UI.Views.Panels.ScanProgress
{
	/// <summary>
	/// Interaction logic for ScanProgressPanelView.xaml
	/// </summary>
	public partial class ScanProgressPanelView : UserControl
	{
		/// <summary>
		/// ScanProgressPanelView
		/// </summary>
		public ScanProgressPanelView()
		{
			InitializeComponent();
		}
	}
}
