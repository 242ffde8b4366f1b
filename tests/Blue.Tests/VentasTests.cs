/*
 * Exercises the sale flow. Pedido lists products, Cuantos takes the price and quantity for one of
 * them, and RevisarPedido edits the order, picks the client and form of payment, and saves it. The
 * constructor seeds three products (stock 10, 5 and 0) and two clients for every test, and
 * Captura, Vende and Revisa chain the pages. After saving, the tests check the order, its lines,
 * the income, the folio counter, the stock and the printed ticket.
 */
using System;
using System.IO;
using System.Linq;
using Blue.Modelo;
using FormsHost;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Blue.Tests
{
    public class VentasTests : Prueba
    {
        public VentasTests()
        {
            Producto("P001", "Papas fritas 45g", 10, 15);
            Producto("P002", "Cacahuate japonés 100g", 5, 18.5m);
            Producto("P004", "Paleta de tamarindo", 0, 5);
            App.SQLiteDB.InsertaCliente(new clsClientes { Clave = "C001", Nombre = "Abarrotes La Esperanza" }).Wait();
            App.SQLiteDB.InsertaCliente(new clsClientes { Clave = "C002", Nombre = "Tienda Don Pepe", Saldo = 250.5 }).Wait();
        }

        /// <summary>Taps a product in the page on top and takes price and quantity in Cuantos.</summary>
        Cuantos Captura(string descripcion, string cantidad, string precio = null)
        {
            // The page on top is kept before the tap, since Cuantos then replaces it as Arriba.
            var lista = Arriba;
            Elige<clsInventario>(lista, p => p.Descripcion == descripcion);
            var cuantos = Espera(() => Arriba as Cuantos);
            if (precio != null)
                Vista<Entry>(cuantos, "txtPrecio").Text = precio;
            Vista<Entry>(cuantos, "txtCantidad").Text = cantidad;
            Toca(cuantos, "btnAceptar");
            return cuantos;
        }

        Pedido Vende()
        {
            var pedido = Toca<Pedido>("Ventas");
            Filas<clsInventario>(pedido);
            // 3 at 12.50 = 37.50, plus 2 at the stored 18.50 = 37.00, gives the 74.50 the tests
            // expect.
            Captura("Papas fritas 45g", "3", "12.50");
            Hasta(() => Arriba == pedido);
            Captura("Cacahuate japonés 100g", "2");
            Hasta(() => Arriba == pedido);
            // Cuantos writes the quantities without waiting; a person takes longer than that.
            Hasta(() => App.SQLiteDB.GetInventario(true).Result.Count == 2);
            return pedido;
        }

        RevisarPedido Revisa(Pedido pedido)
        {
            Toca(pedido, "btnAceptar");
            var revisar = Espera(() => Arriba as RevisarPedido);
            Filas<clsInventario>(revisar);
            return revisar;
        }

        [Fact]
        public void VentasTomaPrecioYCantidadYLlevaElTotal()
        {
            var pedido = Vende();

            var filas = Filas<clsInventario>(pedido);
            var papas = filas.Single(p => p.Codigo == "P001");
            // Stock stays at 10 while the order is open; it drops only when the order is saved.
            Assert.Equal((3.0, 12.50m, 10.0), (papas.Cuantos, papas.PrecioPedido, papas.Existencia));
            Assert.Equal("$74.50", Vista<Label>(pedido, "lblTotal").Text);
            // The line total, 3 × 12.50, is stored with the product.
            Hasta(() => App.SQLiteDB.ExisteCodigo("P001").Result.Single().Total == 37.5);
        }

        [Fact]
        public void UnaLineaAbiertaDeNuevoConservaSuPrecioYUnPrecioMalEscritoNoCambiaNada()
        {
            var pedido = Toca<Pedido>("Ventas");
            Filas<clsInventario>(pedido);
            Captura("Papas fritas 45g", "2", "22.00");
            Hasta(() => Arriba == pedido);

            // This capture gives no price, yet the line keeps 22.00, so 4 × 22 = 88.
            Captura("Papas fritas 45g", "4");
            Hasta(() => Arriba == pedido);
            // "3O.00" has a letter O in it, so it is not a number. The page stays open and the
            // line keeps 4 × 22.
            var cuantos = Captura("Papas fritas 45g", "2", "3O.00");
            Assert.Same(cuantos, Arriba);
            pedido.Navigation.PopModalAsync().Wait();
            Assert.Equal("$88.00", Vista<Label>(pedido, "lblTotal").Text);

            var revisar = Revisa(pedido);
            Captura("Papas fritas 45g", "3", "20.00");
            Hasta(() => Arriba == revisar);
            // The same rule holds in RevisarPedido: 3 at 20.00, then 1 keeping 20.00, gives 20.00.
            Captura("Papas fritas 45g", "1");
            Hasta(() => Arriba == revisar);
            Assert.Equal("$20.00", Vista<Label>(revisar, "lblTotal").Text);
        }

        [Fact]
        public void UnaBusquedaFiltraPorDescripcionYDejaVender()
        {
            var pedido = BuscaAntesDeCargar<Pedido>("Ventas", "c");

            // Capitals still match, so the search ignores case.
            Vista<SearchBar>(pedido, "searchBar").Text = "CACAHUATE";

            var fila = Assert.Single(Filas<clsInventario>(pedido));
            Assert.Equal(5, fila.Existencia);
            var cuantos = Captura("Cacahuate japonés 100g", "4");
            Hasta(() => Arriba == pedido);
            Assert.True(cuantos.Ok);
            // 4 × 18.50 = 74.00.
            Assert.Equal("$74.00", Vista<Label>(pedido, "lblTotal").Text);
        }

        [Fact]
        public void UnaCantidadMayorALaExistenciaSeRechaza()
        {
            var pedido = Toca<Pedido>("Ventas");
            Filas<clsInventario>(pedido);

            // 6 is more than P002's stock of 5.
            var cuantos = Captura("Cacahuate japonés 100g", "6");
            var cantidad = Vista<Entry>(cuantos, "txtCantidad");
            ((IEntryController)cantidad).SendCompleted();
            cantidad.Text = "-";
            Toca(cuantos, "btnAceptar");
            ((IEntryController)cantidad).SendCompleted();

            Assert.Same(cuantos, Arriba);
            // Neither the excess quantity nor "-" closes Cuantos or sets Ok, and nothing reaches
            // the order.
            Assert.False(cuantos.Ok);
            pedido.Navigation.PopModalAsync().Wait();
            Assert.Equal("$0.00", Vista<Label>(pedido, "lblTotal").Text);
            Assert.Equal(0, App.SQLiteDB.ExisteCodigo("P002").Result.Single().Cuantos);

            Elige<clsInventario>(pedido, p => p.Descripcion == "Paleta de tamarindo");
            var sinExistencia = Espera(() => Arriba as Cuantos);
            // A product with no stock cannot be accepted at all.
            Assert.False(Vista<Button>(sinExistencia, "btnAceptar").IsEnabled);
        }

        [Fact]
        public void RevisarPedidoGuardaElPedidoAContadoYLoImprime()
        {
            Preferences.Set("DISPOSITIVO", ImpresoraBluetooth.Nombre);
            Preferences.Set("EMPRESA", "DULCES DEL NORTE");
            Preferences.Set("FOLIO", "41");
            var pedido = Vende();
            var revisar = Revisa(pedido);
            // A second tap while RevisarPedido is open is expected to open no other page.
            Toca(pedido, "btnAceptar");
            Assert.Same(revisar, Arriba);
            // Rows follow description order, and the client defaults to counter sales.
            Assert.Equal(new[] { "P002", "P001" }, Filas<clsInventario>(revisar).Select(p => p.Codigo));
            Assert.Equal("VENTAS MOSTRADOR", Vista<Label>(revisar, "lblNombreCliente").Text);

            // Index 0 is cash (CONT), as the saved order shows.
            Vista<Picker>(revisar, "myPicker").SelectedIndex = 0;
            Toca(revisar, "btnAceptar");

            Hasta(() => Alerto("Pedido registrado con éxito"));
            Hasta(() => Arriba == pedido);
            Hasta(() => Vista<Label>(pedido, "lblTotal").Text == "$0.00");
            Assert.Equal(new[] { 0.0, 0, 0 }, Filas<clsInventario>(pedido).Select(p => p.Cuantos));
            var orden = App.SQLiteDB.GetPedidos(false).Result.Single();
            // The folio comes from the FOLIO preference, 41, and the preference moves on to 42. A
            // cash order is saved as paid, with no balance.
            Assert.Equal((41L, "MOSTR", "CONT", 74.5, 0.0, true), (orden.Folio, orden.Clave, orden.FP, orden.Total, orden.Saldo, orden.Pagada));
            var lineas = App.SQLiteDB.GetDetalle(41).Result.OrderBy(d => d.Codigo).ToList();
            Assert.Equal(new[] { ("P001", 3.0, 12.50m, 37.5), ("P002", 2.0, 18.5m, 37.0) }, lineas.Select(d => (d.Codigo, d.Cantidad, d.Precio, d.Total)));
            var ingreso = Assert.Single(App.SQLiteDB.GetIngresosANube().Result);
            // Only a cash sale creates an income here, for the full 74.50.
            Assert.Equal((41L, 74.5, "CONT"), (ingreso.IdFolio, ingreso.Total, ingreso.FP));
            Assert.Equal("42", Preferences.Get("FOLIO", ""));
            // Saving takes the sold units out of stock (10 − 3 = 7 and 5 − 2 = 3) and clears the
            // quantities in progress.
            Assert.Equal(7, App.SQLiteDB.ExisteCodigo("P001").Result.Single().Existencia);
            Hasta(() => App.SQLiteDB.GetInventario(true).Result.Count == 0);
            Assert.Equal(3, App.SQLiteDB.ExisteCodigo("P002").Result.Single().Existencia);

            var ticket = File.ReadAllText(ImpresoraBluetooth.Archivo(ImpresoraBluetooth.Nombre));
            Assert.Contains("DULCES DEL NORTE", ticket);
            Assert.Contains("[41] ", ticket);
            Assert.Contains("Papas fritas 45g", ticket);
            // Wide ticket layout: quantity, price and line total in wide columns.
            Assert.Contains("     3              12.50          37.50", ticket);
            // The total is preceded by the same control bytes as the printer test in
            // ConfiguracionTests.
            Assert.Contains(" TOTAL: \x1D!\x11$74.50", ticket);
            Assert.Contains("CONT\n", ticket);
        }

        [Fact]
        public void RevisarPedidoEditaQuitaLineasYVendeACreditoAUnCliente()
        {
            Preferences.Set("DISPOSITIVO", ImpresoraBluetooth.Nombre);
            // TIPO "2" is the value radMini stores in ConfiguracionTests, and here it gives the
            // narrow ticket.
            Preferences.Set("TIPO", "2");
            var revisar = Revisa(Vende());

            Captura("Cacahuate japonés 100g", "1", "18.00");
            Hasta(() => Arriba == revisar);
            // Changing the peanut line in the review to 1 at 18.00 gives 37.50 + 18.00 = 55.50.
            Assert.Equal("$55.50", Vista<Label>(revisar, "lblTotal").Text);
            var plantilla = (SwipeView)Vista<ItemsView>(revisar, "Cole").ItemTemplate.CreateContent();
            plantilla.BindingContext = Filas<clsInventario>(revisar).Single(p => p.Codigo == "P001");
            // No swipe gesture happens in tests, so the template is built by hand, bound to the
            // P001 row, and its single left swipe item is invoked to remove that line.
            plantilla.LeftItems.OfType<SwipeItem>().Single().OnInvoked();
            Assert.Equal(new[] { "P002" }, Filas<clsInventario>(revisar).Select(p => p.Codigo));
            Assert.Equal("$18.00", Vista<Label>(revisar, "lblTotal").Text);

            Toca(revisar, "btnAyudaClientes");
            var ayuda = Espera(() => Arriba as AyudaClientes);
            Assert.Equal(2, Filas<clsClientes>(ayuda).Count);
            // The lower-case "pepe" is expected to find "Tienda Don Pepe".
            Vista<SearchBar>(ayuda, "searchBar").Text = "pepe";
            Elige<clsClientes>(ayuda, c => c.Clave == "C002");
            Hasta(() => Arriba == revisar);
            Assert.Equal("Tienda Don Pepe", Vista<Label>(revisar, "lblNombreCliente").Text);
            // After P001 is removed and the client is chosen, only P002 remains in progress, 1 at
            // 18.00.
            Hasta(() => App.SQLiteDB.GetInventario(true).Result.Select(p => (p.Codigo, p.Cuantos, p.Total)).SequenceEqual(new[] { ("P002", 1.0, 18.0) }));

            // Index 1 is credit (CRED).
            Vista<Picker>(revisar, "myPicker").SelectedIndex = 1;
            Toca(revisar, "btnAceptar");

            Hasta(() => Alerto("Pedido registrado con éxito"));
            var orden = App.SQLiteDB.GetPedidos(false).Result.Single();
            // With no FOLIO set, the first folio is 1. A credit order keeps its whole total as
            // balance, is not paid, and creates no income.
            Assert.Equal((1L, "C002", "Tienda Don Pepe", "CRED", 18.0, 18.0, false), (orden.Folio, orden.Clave, orden.Cliente, orden.FP, orden.Total, orden.Saldo, orden.Pagada));
            var linea = Assert.Single(App.SQLiteDB.GetDetalle(1).Result);
            Assert.Equal(("P002", 1.0, 18.00m, 18.0), (linea.Codigo, linea.Cantidad, linea.Precio, linea.Total));
            Assert.Empty(App.SQLiteDB.GetIngresosANube().Result);
            Assert.Equal(4, App.SQLiteDB.ExisteCodigo("P002").Result.Single().Existencia);
            // Only P002 leaves stock (5 − 1 = 4); the removed P001 keeps 10.
            Assert.Equal(10, App.SQLiteDB.ExisteCodigo("P001").Result.Single().Existencia);
            // After the sale, the chosen client goes back to counter sales.
            Assert.Equal(("MOSTR", "VENTAS MOSTRADOR"), (Preferences.Get("CLIENTE", ""), Preferences.Get("NOMBRECLIENTE", "")));

            var ticket = File.ReadAllText(ImpresoraBluetooth.Archivo(ImpresoraBluetooth.Nombre));
            Assert.Contains("\x1B" + "ECacahuate japonés 100g", ticket);
            // Narrow layout: the same line in tighter columns, with a control prefix before the
            // description.
            Assert.Contains("     1    18.00      18.00", ticket);
            Assert.Contains("CRED\n", ticket);
            Assert.Contains("$18.00", ticket);
        }

        [Fact]
        public void RevisarPedidoRechazaSinFormaDePagoYAMostrNoContado()
        {
            var revisar = Revisa(Vende());

            Toca(revisar, "btnAceptar");
            Hasta(() => Alerto("No has especificado la forma de pago."));

            // Index 2 is neither cash nor credit, and such forms are refused for the counter
            // client MOSTR.
            Vista<Picker>(revisar, "myPicker").SelectedIndex = 2;
            Toca(revisar, "btnAceptar");
            Hasta(() => Alerto("No puedes hacer una venta a crédito, consignación o regalo al cliente MOSTR."));

            Assert.Same(revisar, Arriba);
            Assert.Empty(App.SQLiteDB.GetPedidos(false).Result);
        }

        [Fact]
        public void SinPedirloNoImprime()
        {
            Preferences.Set("DISPOSITIVO", ImpresoraBluetooth.Nombre);
            var revisar = Revisa(Vende());
            Vista<Picker>(revisar, "myPicker").SelectedIndex = 0;
            // The queued answers are taken in order by the prompts shown while saving. With the
            // second answer false, the order is still saved but no ticket file is written.
            Telefono.Respuestas.Enqueue(true);
            Telefono.Respuestas.Enqueue(false);

            Toca(revisar, "btnAceptar");

            Hasta(() => Alerto("Pedido registrado con éxito"));
            Assert.Single(App.SQLiteDB.GetPedidos(false).Result);
            Assert.False(File.Exists(ImpresoraBluetooth.Archivo(ImpresoraBluetooth.Nombre)));
        }

        [Fact]
        public void SinImpresoraElegidaAvisaAlImprimir()
        {
            var revisar = Revisa(Vende());
            Vista<Picker>(revisar, "myPicker").SelectedIndex = 0;

            Toca(revisar, "btnAceptar");

            Hasta(() => Alerto("Pedido registrado con éxito"));
            // With no DISPOSITIVO preference the order still saves, and only the print step warns.
            Assert.True(Alerto("No se ha configurado el dispositivo de impresión."));
            Assert.False(File.Exists(ImpresoraBluetooth.Archivo(ImpresoraBluetooth.Nombre)));
        }
    }
}
