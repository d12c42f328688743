using Xamarin.Forms.Xaml;

namespace LorlaLia.Prism.Views
{
    [XamlFilePath("Views\\DonatePage.xaml")]
    public partial class DonatePage
    {
        public DonatePage()
        {
            // Loads the XAML, which autowires the page model behind Title and DonateCommand.
            InitializeComponent();
        }
    }
}
