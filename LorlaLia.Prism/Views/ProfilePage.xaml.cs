/*
 * Xamarin.Forms content page whose constructor only builds its declared components.
 */
using Xamarin.Forms;

namespace LorlaLia.Prism.Views
{
    public partial class ProfilePage : ContentPage
    {
        public ProfilePage()
        {
            InitializeComponent();
        }
    }
}
