using System.Windows;
using System.Windows.Controls;

namespace DeskUpdate.UI.Views.About
{
	/// <summary>
	/// Interaction logic for AboutDialogView.xaml
	/// </summary>
	public partial class AboutDialogView : UserControl
	{
		/// <summary>
		/// AboutDialogView
		/// </summary>
		public AboutDialogView()
		{
			InitializeComponent();
		}
	}
}
