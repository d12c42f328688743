/*
 * Xamarin.Forms page whose content comes entirely from its XAML markup.
 */
using Xamarin.Forms;

namespace LorlaLia.Prism.Views
{
    public partial class PetImagePage : ContentPage
    {
        public PetImagePage()
        {
            // Builds the XAML-declared controls before anything can use them.
            InitializeComponent();
        }
    }
}
