using System.Windows;
using System.Windows.Controls;

namespace DeskUpdate.UI.Views.Panels.SelfUpdate
{
	/// <summary>
	/// Interaction logic for SelfUpdateProgressPanelView.xaml
	/// </summary>
	public partial class SelfUpdateProgressPanelView : UserControl
	{
		/// <summary>
		/// SelfUpdateProgressPanelView
		/// </summary>
		public SelfUpdateProgressPanelView()
		{
			InitializeComponent();
		}
	}
}
