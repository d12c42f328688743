/*
 * Xamarin.Forms page whose content comes entirely from its paired XAML markup.
 */
using Xamarin.Forms;

namespace LorlaLia.Prism.Views {
    public partial class LoginPage : ContentPage {
        public LoginPage() {
            // Builds the XAML-declared controls, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}
