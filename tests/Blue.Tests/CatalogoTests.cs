/*
 * Seeds three products, opens the catalog through BuscaAntesDeCargar, and checks the row order,
 * the derived second price, the alternating row template and a search.
 */
using System.Linq;
using Blue.Modelo;
using Xamarin.Forms;
using Xunit;

namespace Blue.Tests
{
    public class CatalogoTests : Prueba
    {
        [Fact]
        public void ElCatalogoMuestraPreciosYExistenciaEnFilasAlternasYBusca()
        {
            Producto("P001", "Papas fritas 45g", 10, 15);
            Producto("P002", "Cacahuate japonés 100g", 5, 18.5m);
            Producto("P003", "Palomitas de caramelo 80g", 0, 12);

            var catalogo = BuscaAntesDeCargar<ListadoInventario>("Catálogo", "c");

            var filas = Filas<clsInventario>(catalogo);
            // Rows are expected in description order, not code order. Precio2 is one less than
            // Precio1 (18.5 gives 17.5), and Uno is set only on the second row.
            Assert.Equal(new[] { ("P002", 18.5m, 17.5m, 5.0, false), ("P003", 12m, 11m, 0.0, true), ("P001", 15m, 14m, 10.0, false) },
                filas.Select(p => (p.Codigo, p.Precio1, p.Precio2, p.Existencia, p.Uno)));
            var cole = Vista<ItemsView>(catalogo, "Cole");
            var selector = (DataTemplateSelector)cole.ItemTemplate;
            Assert.NotSame(selector.SelectTemplate(filas[0], cole), selector.SelectTemplate(filas[1], cole));
            Assert.Equal(new[] { "Cacahuate japonés 100g", 18.5m.ToString("C2"), 17.5m.ToString("C2"), "5" }, Muestra(catalogo, filas[0]));

            // "PAPAS" in capitals still matches "Papas fritas 45g", so the search is expected to
            // ignore case.
            Vista<SearchBar>(catalogo, "searchBar").Text = "PAPAS";

            var fila = Assert.Single(Filas<clsInventario>(catalogo));
            Assert.Equal(("P001", 15m, 14m, 10.0), (fila.Codigo, fila.Precio1, fila.Precio2, fila.Existencia));
        }
    }
}
