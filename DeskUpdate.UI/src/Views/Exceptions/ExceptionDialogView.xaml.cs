using System.Windows;
using System.Windows.Controls;

namespace DeskUpdate.UI.Views.Exceptions
{
	/// <summary>
	/// Interaction logic for ExceptionDialogView.xaml
	/// </summary>
	public partial class ExceptionDialogView : UserControl
	{
		/// <summary>
		/// ExceptionDialogView
		/// </summary>
		public ExceptionDialogView()
		{
			InitializeComponent();
		}
	}
}
