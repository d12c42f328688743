using Xamarin.Forms;

namespace LorlaLia.Prism.Extended
{
    /// <summary>
    /// Entry drawn without the platform's underline.
    /// </summary>
    public class CustomEntry : Entry
    {
    }
}
