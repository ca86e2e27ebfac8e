using System.Windows;
using System.Windows.Controls;

namespace DeskUpdate.UI.Views.Config
{
	/// <summary>
	/// Interaction logic for ConfigDialogView.xaml
	/// </summary>
	public partial class ConfigDialogView : UserControl
	{
		/// <summary>
		/// ConfigDialogView
		/// </summary>
		public ConfigDialogView()
		{
			InitializeComponent();
		}
	}
}
