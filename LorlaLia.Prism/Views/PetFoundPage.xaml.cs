/*
 * Code-behind for a XAML page whose constructor only loads its markup.
 */
namespace LorlaLia.Prism.Views
{
    public partial class PetFoundPage
    {
        public PetFoundPage()
        {
            this.InitializeComponent();
        }
    }
}
