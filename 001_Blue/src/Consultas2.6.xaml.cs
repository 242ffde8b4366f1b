using Blue.DB;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Blue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Consultas2 : ContentPage
    {
    }
}
