using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using SQLite;
using Newtonsoft.Json.Linq;

namespace Blue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Consultas2 : ContentPage
    {
    }
}
