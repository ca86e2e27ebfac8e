using System.Windows;
using System.Windows.Controls;

namespace DeskUpdate.UI.Views.Panels.ScanResult
{
	/// <summary>
	/// Interaction logic for ScanResultAdvancedPanelView.xaml
	/// </summary>
	public partial class ScanResultAdvancedPanelView : UserControl
	{
		/// <summary>
		/// ScanResultAdvancedPanelView
		/// </summary>
		public ScanResultAdvancedPanelView()
		{
			InitializeComponent();
		}
	}
}
