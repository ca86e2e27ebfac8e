/*
 * Code-behind for the dialog window that proposes an installed tool, which only loads its XAML
 * layout and leaves content and behavior to the markup.
 */
using System.Windows;
using System.Windows.Controls;
using DeskUpdate.UI.Controls;

namespace DeskUpdate.UI.Views.ProposeInstalled
{
	/// <summary>
	/// Interaction logic for ProposeInstalledDialogView.xaml
	/// </summary>
	public partial class ProposeInstalledDialogView : WindowFTS
	{
		/// <summary>
		/// ProposeInstalledDialogView
		/// </summary>
		public ProposeInstalledDialogView()
		{
			InitializeComponent();
		}
	}
}
