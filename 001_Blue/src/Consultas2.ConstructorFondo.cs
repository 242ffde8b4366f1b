/*
 * Builds this page from its compiled XAML, then sets its background to the app-wide "fondo" color
 * resource.
 */
using Blue.dbAccess;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Blue
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class Consultas2 : ContentPage
    {
        public Consultas2 ()
        {
            InitializeComponent ();
            // Throws if "fondo" is missing or isn't a Color.
            BackgroundColor = (Color)Application.Current.Resources["fondo"];
        }
    }
}
