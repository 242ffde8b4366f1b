using Blue.Selectors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Blue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListadoInventario : ContentPage
    {
    }
}
