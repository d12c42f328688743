/*
 * Code-behind for a Xamarin.Forms tabbed page defined in XAML.
 */
using Xamarin.Forms;

namespace LorlaLia.Prism.Views
{
    public partial class AlertsTabbedPage : TabbedPage
    {
        public AlertsTabbedPage()
        {
            // Loads the markup-declared tabs; must run before using them.
            InitializeComponent();
        }
    }
}
