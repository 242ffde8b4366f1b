/*
 * Xamarin.Forms page whose content is defined in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Blue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewSplash : ContentPage
    {
        public NewSplash()
        {
            // Builds the XAML-defined content; named elements are unset before this runs.
            InitializeComponent();
        }
    }
}
