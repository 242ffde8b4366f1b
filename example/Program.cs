// The start: what the Android head does (the phone's stand-in, then LoadApplication(new App())),
// then the main page that App shows, with the text of each of its buttons.
using System;
using System.Linq;
using Xamarin.Forms;

FormsHost.Telefono.Inicia();
var app = new Blue.App();
FormsHost.Telefono.Carga(app);

var navegacion = (NavigationPage)app.MainPage;
var menu = (ContentPage)navegacion.CurrentPage;
Console.WriteLine(navegacion.GetType().Name + " > " + menu.GetType().FullName);
foreach (var boton in menu.Descendants().OfType<Button>())
    Console.WriteLine("[" + boton.Text + "]");
