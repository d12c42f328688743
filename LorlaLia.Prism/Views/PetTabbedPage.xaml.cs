/*
 * Tabbed page whose layout comes from the XAML half of this partial class.
 */
using Xamarin.Forms;

namespace LorlaLia.Prism.Views
{
    public partial class PetTabbedPage : TabbedPage
    {
        public PetTabbedPage()
        {
            // Loads the XAML markup; named elements are usable only after this call.
            InitializeComponent();
        }
    }
}
