using System.Windows;
using System.Windows.Controls;

namespace DeskUpdate.UI.Views.Panels.SelfUpdate
{
	/// <summary>
	/// Interaction logic for SelfUpdatePanelView.xaml
	/// </summary>
	public partial class SelfUpdatePanelView : UserControl
	{
		/// <summary>
		/// SelfUpdatePanelView
		/// </summary>
		public SelfUpdatePanelView()
		{
			InitializeComponent();
		}
	}
}
