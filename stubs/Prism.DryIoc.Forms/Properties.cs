// Stand-in for Prism's XAML namespace: views name http://prismlibrary.com for ViewModelLocator.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Mvvm")]
