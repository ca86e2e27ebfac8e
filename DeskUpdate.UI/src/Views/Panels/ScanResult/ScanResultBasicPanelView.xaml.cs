using System.Windows;
using System.Windows.Controls;

namespace DeskUpdate.UI.Views.Panels.ScanResult
{
	/// <summary>
	/// Interaction logic for ScanResultBasicPanelView.xaml
	/// </summary>
	public partial class ScanResultBasicPanelView : UserControl
	{
		/// <summary>
		/// ScanResultBasicPanelView
		/// </summary>
		public ScanResultBasicPanelView()
		{
			InitializeComponent();
		}
	}
}
