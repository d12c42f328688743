/*
 * Master-detail page whose master and detail content come entirely from its XAML markup.
 */
using Xamarin.Forms;

namespace LorlaLia.Prism.Views
{
    public partial class WelcomeMasterDetailPage : MasterDetailPage
    {
        public WelcomeMasterDetailPage()
        {
            // Loads the XAML-declared content.
            InitializeComponent();
        }
    }
}
