/*
 * Taps each menu button in turn, checks the page it opens, and pops back to the menu.
 */
using System;
using Xamarin.Forms;
using Xunit;

namespace Blue.Tests
{
    public class MenuTests : Prueba
    {
        [Fact]
        public void CadaBotonDelMenuAbreSuPagina()
        {
            var navegacion = Assert.IsType<NavigationPage>(app.MainPage);
            var paginas = new (string, Type)[]
            {
                ("Ventas", typeof(Pedido)), ("Consultas", typeof(Consultas2)), ("Catálogo", typeof(ListadoInventario)),
                ("Sincronizar", typeof(Sincronizar)), ("Configuración", typeof(Configuracion)), ("Informes", typeof(Informes)),
            };
            foreach (var (boton, pagina) in paginas)
            {
                // Each pass starts from the menu, so the pop at the end of the previous pass must
                // return to it.
                Assert.IsType<Menu>(navegacion.CurrentPage);
                Toca<Page>(boton);
                Assert.IsType(pagina, navegacion.CurrentPage);
                navegacion.PopAsync().Wait();
            }
        }
    }
}
