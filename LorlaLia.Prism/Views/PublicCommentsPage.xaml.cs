/*
 * Code-behind for a Xamarin.Forms page whose layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorlaLia.Prism.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PublicCommentsPage : ContentPage
    {
        public PublicCommentsPage()
        {
            // Builds the XAML-declared controls, which cannot be used before this runs.
            InitializeComponent();
        }
    }
}
