using System.Windows;
using System.Windows.Controls;

namespace DeskUpdate.UI.Views.Exceptions
{
	/// <summary>
	/// Interaction logic for KB2533623RequiredDialogView.xaml
	/// </summary>
	public partial class KB2533623RequiredDialogView : UserControl
	{
		/// <summary>
		/// KB2533623RequiredDialogView
		/// </summary>
		public KB2533623RequiredDialogView()
		{
			InitializeComponent();
		}
	}
}
