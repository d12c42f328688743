/*
 * Code-behind for a Xamarin.Forms page whose layout comes from XAML.
 */
using Xamarin.Forms;

namespace LorlaLia.Prism.Views
{
	public partial class AddPublicCommentPage : ContentPage {
		/// <summary>
		/// InitializeComponent builds the XAML-declared controls before the page is used.
		/// </summary>
		public AddPublicCommentPage () { InitializeComponent (); }
	}
}
