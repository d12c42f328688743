/*
 * Code-behind for a master-detail page whose content comes from its XAML, compiled at build time.
 */
using FFImageLoading.Transformations;
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorlaLia.Prism.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LorlaLiaMasterDetailPage : MasterDetailPage
    {
        public LorlaLiaMasterDetailPage()
        {
            // Loads the XAML; elements named in the markup stay unset until this runs.
            InitializeComponent();
        }
    }
}
