/*
 * Page code-behind whose only work is building the layout declared in its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace Blue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListadoCortes : ContentPage
    {
        public ListadoCortes()
        {
            InitializeComponent();
        }
    }
}
