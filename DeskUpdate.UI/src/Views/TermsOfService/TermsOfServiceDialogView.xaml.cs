/*
 * Code-behind for the license dialog window, which only loads its XAML layout and leaves content
 * and behavior to the markup.
 */
using System.Windows;
using System.Windows.Controls;
using DeskUpdate.UI.Controls;

namespace DeskUpdate.UI.Views.TermsOfService
{
	/// <summary>
	/// Interaction logic for TermsOfServiceDialogView.xaml
	/// </summary>
	public partial class TermsOfServiceDialogView : WindowFTS
	{
		/// <summary>
		/// TermsOfServiceDialogView
		/// </summary>
		public TermsOfServiceDialogView()
		{
			InitializeComponent();
		}
	}
}
