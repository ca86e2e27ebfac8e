using System.Windows;
using System.Windows.Controls;

namespace DeskUpdate.UI.Views.Panels.Start
{
	/// <summary>
	/// Interaction logic for StartPanelView.xaml
	/// </summary>
	public partial class StartPanelView : UserControl
	{
		/// <summary>
		/// StartPanelView
		/// </summary>
		public StartPanelView()
		{
			InitializeComponent();
		}
	}
}
