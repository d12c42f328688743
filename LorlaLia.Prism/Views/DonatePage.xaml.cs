/*
 * Builds the donate page; the constructor loads its XAML-defined layout through
 * InitializeComponent.
 */
using Xamarin.Forms.Xaml;

namespace LorlaLia.Prism.Views
{
    public partial class DonatePage
    {
        public DonatePage()
        {
            InitializeComponent();
        }
    }
}
