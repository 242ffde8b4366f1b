/*
 * Checks the order queries: GetPedidosFiltro directly, then the Consultas2 list with its total and
 * filters, then the ConsultarNota page where returns are recorded, the balance is settled and the
 * note is reprinted. Orden builds orders whose balance follows the payment form, and Guarda stores
 * them. OrdenEnConsignacion seeds one consignment order with two lines, AbreNota reaches its note
 * from the list, and Devuelve enters a return quantity for one line. The note tests rely on that
 * order, folio 9, totalling 82.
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
    public class ConsultasTests : Prueba
    {
        /// <summary>
        /// Credit (CRED) and consignment (CONS) orders start with their whole total as balance; any
        /// other form of payment starts at zero. Client C002 gets the name the client list uses, so
        /// name checks match.
        /// </summary>
        static clsPedido Orden(long folio, string clave, string fp, DateTime fecha, double total) => new clsPedido
        {
            Folio = folio, Clave = clave, Cliente = clave == "C002" ? "Tienda Don Pepe" : "Cliente " + clave, FP = fp, Fecha = fecha,
            Total = total, Saldo = fp == "CRED" || fp == "CONS" ? total : 0, Status = "A",
        };

        static void Guarda(clsPedido orden) => App.SQLiteDB.InsertaPedido(orden).Wait();

        [Fact]
        public void ElFiltroDaSoloLasOrdenesDelClienteYLaFormaDePagoEnElPeriodo()
        {
            var hoy = DateTime.Today;
            Guarda(Orden(1, "C1", "CRED", hoy.AddHours(9), 100));
            Guarda(Orden(2, "C1", "CONT", hoy.AddHours(10), 50));
            Guarda(Orden(3, "C2", "CRED", hoy.AddHours(11), 70));
            Guarda(Orden(4, "C1", "CRED", hoy.AddDays(-3), 30));
            Guarda(Orden(5, "C1", "CRED", hoy.AddHours(23).AddMinutes(59), 20));

            // Folio 5 at 23:59 is included, so the end date covers its whole day. Folio 4 is three
            // days old, 3 belongs to C2 and 2 is CONT, so only 5 and 1 remain, highest folio
            // first.
            var filtradas = App.SQLiteDB.GetPedidosFiltro(hoy, hoy, "C1", "CRED").Result;
            Assert.Equal(new long[] { 5, 1 }, filtradas.Select(p => p.Folio));

            // An empty client and an empty form of payment apply no filter; folio 4 falls before
            // yesterday.
            var todas = App.SQLiteDB.GetPedidosFiltro(hoy.AddDays(-1), hoy, "", "").Result;
            Assert.Equal(new long[] { 5, 3, 2, 1 }, todas.Select(p => p.Folio));
        }

        [Fact]
        public void ConsultasMuestraLasOrdenesDelPeriodoYFiltraPorClienteYFormaDePago()
        {
            var hoy = DateTime.Today;
            Guarda(Orden(1, "C001", "CONT", hoy.AddHours(9), 40));
            Guarda(Orden(2, "C002", "CRED", hoy.AddHours(10), 100));
            Guarda(Orden(3, "C002", "CONS", hoy.AddHours(11), 82));
            Guarda(Orden(4, "C002", "CRED", hoy.AddDays(-5), 30));
            App.SQLiteDB.InsertaCliente(new clsClientes { Clave = "C001", Nombre = "Abarrotes La Esperanza" }).Wait();
            App.SQLiteDB.InsertaCliente(new clsClientes { Clave = "C002", Nombre = "Tienda Don Pepe" }).Wait();

            var consultas = Toca<Consultas2>("Consultas");

            var filas = Filas<clsPedido>(consultas);
            // At first only today's orders show, and their total is 40 + 100 + 82 = 222.
            Assert.Equal(new long[] { 3, 2, 1 }, filas.Select(p => p.Folio));
            Assert.Equal("$222.00", Vista<Label>(consultas, "lblTotal").Text);
            Assert.Equal(new[] { "3", hoy.ToString("dd/MM/yy"), "C002", "82", "82" }, Muestra(consultas, filas[0]));
            // Order 1 is cash with a balance of 0, and it is expected to show one text fewer than
            // order 3, whose balance is 82.
            Assert.Equal(new[] { "1", hoy.ToString("dd/MM/yy"), "C001", "40" }, Muestra(consultas, filas[2]));

            Toca(consultas, "btnAyudaClientes");
            var ayuda = Espera(() => Arriba as AyudaClientes);
            Elige<clsClientes>(ayuda, c => c.Clave == "C002");
            Hasta(() => Arriba == consultas);
            Vista<DatePicker>(consultas, "txtPeriodoI").Date = hoy.AddDays(-7);
            Vista<Picker>(consultas, "myPicker").SelectedIndex = 1;
            Toca(consultas, "btnFiltrar");

            // C002 as CRED over the last seven days gives orders 2 and 4, and 100 + 30 = 130.
            // Folio 4 is older yet comes before folio 2, so the list is ordered by folio, not by
            // date.
            Hasta(() => Vista<Label>(consultas, "lblTotal").Text == "$130.00");
            Assert.Equal("Tienda Don Pepe", Vista<Label>(consultas, "lblNombreCliente").Text);
            Assert.Equal(new long[] { 4, 2 }, Filas<clsPedido>(consultas).Select(p => p.Folio));
        }

        ConsultarNota AbreNota(long folio)
        {
            var consultas = Toca<Consultas2>("Consultas");
            Elige<clsPedido>(consultas, p => p.Folio == folio);
            return Espera(() => Arriba as ConsultarNota);
        }

        void OrdenEnConsignacion()
        {
            Producto("P001", "Papas fritas 45g", 7, 15);
            Producto("P002", "Cacahuate japonés 100g", 3, 18.5m);
            Guarda(Orden(9, "C002", "CONS", DateTime.Now, 82));
            App.SQLiteDB.InsertaDetalle(new clsDetalle { IdFolio = 9, Codigo = "P001", Descripcion = "Papas fritas 45g", Cantidad = 3, Precio = 15, Total = 45 }).Wait();
            // The lines add up to the order total: 3 × 15 = 45 plus 2 × 18.5 = 37 gives 82.
            App.SQLiteDB.InsertaDetalle(new clsDetalle { IdFolio = 9, Codigo = "P002", Descripcion = "Cacahuate japonés 100g", Cantidad = 2, Precio = 18.5m, Total = 37 }).Wait();
        }

        Devoluciones Devuelve(ConsultarNota nota, string codigo, string cantidad)
        {
            Elige<clsDetalle>(nota, d => d.Codigo == codigo);
            var devolucion = Espera(() => Arriba as Devoluciones);
            Vista<Entry>(devolucion, "txtCantidad").Text = cantidad;
            Toca(devolucion, "btnAceptar");
            return devolucion;
        }

        [Fact]
        public void LaNotaRegistraDevolucionesSaldaElPedidoYReimprime()
        {
            Preferences.Set("DISPOSITIVO", ImpresoraBluetooth.Nombre);
            OrdenEnConsignacion();
            var nota = AbreNota(9);
            Assert.Equal(new[] { "P001", "P002" }, Filas<clsDetalle>(nota).Select(d => d.Codigo));
            Assert.Equal(("$82.00", "CONSIGNADO", "Saldo: $82.00"),
                (Vista<Label>(nota, "lblTotal").Text, Vista<Label>(nota, "lblForma").Text, Vista<Label>(nota, "lblSaldo").Text));

            Elige<clsDetalle>(nota, d => d.Codigo == "P001");
            Espera(() => Arriba as Devoluciones);
            // Closing the return page without accepting leaves no pending return, so btnAbonos
            // stays visible.
            app.MainPage.Navigation.PopModalAsync().Wait();
            Assert.True(Vista<Button>(nota, "btnAbonos").IsVisible);
            Devuelve(nota, "P002", "1");
            Hasta(() => Arriba == nota);
            // While a return is pending the settle button is hidden, and the return total of 1 ×
            // 18.50 shows.
            Assert.False(Vista<Button>(nota, "btnAbonos").IsVisible);
            Assert.Equal("$18.50", Vista<Label>(nota, "lblTotalDevolucion").Text);
            Assert.True(Vista<Frame>(nota, "fraDevs").IsVisible);
            Toca(nota, "btnDevolucion");

            Hasta(() => Alerto("Devoluciones registradas con éxito."));
            // Registering the return lowers the balance by its amount, 82 − 18.50 = 63.50. It also
            // puts the unit back in stock (3 + 1 = 4), cuts the line to 1, and marks the order
            // unsynchronized again.
            Assert.Equal("Saldo: $63.50", Vista<Label>(nota, "lblSaldo").Text);
            Hasta(() => App.SQLiteDB.ExisteCodigo("P002").Result.Single().Existencia == 4);
            Hasta(() => App.SQLiteDB.GetDetalle(9).Result.Single(d => d.Codigo == "P002").Cantidad == 1);
            var orden = Espera(() => App.SQLiteDB.GetPedidos(false).Result.SingleOrDefault(p => p.Saldo == 63.5));
            Assert.Equal((18.5, false), (orden.Devoluciones, orden.Sincronizado));
            Assert.Equal(1, App.SQLiteDB.GetDetalle(9).Result.Single(d => d.Codigo == "P002").Devoluciones);

            Assert.True(Vista<Button>(nota, "btnAbonos").IsVisible);
            Toca(nota, "btnAbonos");
            Hasta(() => Alerto("Pedido saldado con éxito."));
            Hasta(() => App.SQLiteDB.GetPedidos(false).Result.Single().Pagada);
            Assert.Equal(0, App.SQLiteDB.GetPedidos(false).Result.Single().Saldo);
            var ingreso = Assert.Single(App.SQLiteDB.GetIngresosANube().Result);
            // Settling records an income for the remaining balance, 63.50, with the order's form
            // of payment.
            Assert.Equal((9L, 63.5, "CONS"), (ingreso.IdFolio, ingreso.Total, ingreso.FP));

            Toca(nota, "btnImprimir");
            var ticket = Espera(() => File.ReadAllText(ImpresoraBluetooth.Archivo(ImpresoraBluetooth.Nombre)));
            Assert.Contains("[9] ", ticket);
            Assert.Contains("Tienda Don Pepe", ticket);
            Assert.Contains("Cacahuate japonés 100g", ticket);
            // The reprint shows the line as it stands after the return: 1 unit at 18.50.
            Assert.Contains("     1              18.50          18.50", ticket);

            // The note sits above Consultas2 as a modal, so the last page of the navigation stack
            // is the list. After the note closes, the list is expected to show the settled
            // balance.
            var consultas = (Consultas2)app.MainPage.Navigation.NavigationStack.Last();
            app.MainPage.Navigation.PopModalAsync().Wait();
            Assert.Equal(0, Filas<clsPedido>(consultas).Single().Saldo);
        }

        [Fact]
        public void UnaDevolucionMayorALoVendidoOTrasSaldarSeRechaza()
        {
            OrdenEnConsignacion();
            var nota = AbreNota(9);

            var devolucion = Devuelve(nota, "P002", "3");

            // 3 is more than the 2 units sold.
            Hasta(() => Alerto("La devolución no puede ser mayor que la cantidad solicitada."));
            var cantidad = Vista<Entry>(devolucion, "txtCantidad");
            cantidad.Text = "-";
            Toca(devolucion, "btnAceptar");
            ((IEntryController)cantidad).SendCompleted();
            Assert.Same(devolucion, Arriba);
            // A quantity that is not a number neither closes the page nor sets Ok.
            Assert.False(devolucion.Ok);

            app.MainPage.Navigation.PopModalAsync().Wait();
            Toca(nota, "btnAbonos");
            Hasta(() => Alerto("Pedido saldado con éxito."));
            Elige<clsDetalle>(nota, d => d.Codigo == "P001");
            // Once the order is settled, tapping a line no longer opens a return page.
            Assert.Same(nota, Arriba);
        }
    }
}
