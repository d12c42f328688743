/*
 * Xamarin.Forms page whose constructor only builds its XAML-declared layout, with IDE1006
 * naming-style warnings suppressed.
 */
#pragma warning disable IDE1006 // Naming Styles

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorlaLia.Prism.Views
{
    public partial class AccountRegisteredPage : ContentPage
    {
        public AccountRegisteredPage()
        {
            // Creates the controls declared in XAML, so any code using them must come after this
            // call.
            InitializeComponent();
        }
    }
}

#pragma warning restore IDE1006 // Naming Styles
