using System.Windows;
using System.Windows.Controls;

namespace DeskUpdate.UI.Views.Panels.ScanResult
{
	/// <summary>
	/// Interaction logic for UpToDatePanelView.xaml
	/// </summary>
	public partial class UpToDatePanelView : UserControl
	{
		/// <summary>
		/// UpToDatePanelView
		/// </summary>
		public UpToDatePanelView()
		{
			InitializeComponent();
		}
	}
}
