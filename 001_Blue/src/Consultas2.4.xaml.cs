using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Blue.Helpers;
using Blue.ViewModels;
using Blue.Data;
using Blue.Models;
using Blue.Pages;

namespace Blue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Consultas2 : ContentPage
    {

    }
}
