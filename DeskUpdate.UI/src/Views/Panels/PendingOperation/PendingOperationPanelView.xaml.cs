using System.Windows;
using System.Windows.Controls;

namespace DeskUpdate.UI.Views.Panels.PendingOperation
{
	/// <summary>
	/// Interaction logic for PendingOperationPanelView.xaml
	/// </summary>
	public partial class PendingOperationPanelView : UserControl
	{
		/// <summary>
		/// PendingOperationPanelView
		/// </summary>
		public PendingOperationPanelView()
		{
			InitializeComponent();
		}
	}
}
