/*
 * Tests the Sincronizar page against a running ServidorDePrueba. xUnit creates that server once
 * for the class and shares it between its tests, so the orders and incomes it receives pile up
 * across them. ProbarIP enters an address and waits for the alert; Conectada does this with the
 * server's address and waits until the last button is enabled. The tests then download products,
 * clients and transfer documents, upload pending orders and incomes, and check both the local
 * database and what the server stored.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using Blue.Modelo;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Blue.Tests
{
    public class SincronizarTests : Prueba, IClassFixture<ServidorDePrueba>
    {
        readonly ServidorDePrueba servidor;

        public SincronizarTests(ServidorDePrueba servidor) => this.servidor = servidor;

        /// <summary>
        /// The five buttons that stay disabled until a connection test succeeds.
        /// </summary>
        static readonly string[] Botones = { "btnDescargarInventario", "btnDescargarClientes", "btnDescargarTraspaso", "btnSubirVentas", "btnSubirIngresos" };

        Sincronizar ProbarIP(string direccion)
        {
            var pagina = Toca<Sincronizar>("Sincronizar");
            Vista<Entry>(pagina, "txtDireccionIP").Text = direccion;
            Toca(pagina, "btnProbarIP");
            Espera(() => UltimaAlerta);
            return pagina;
        }

        Sincronizar Conectada()
        {
            var pagina = ProbarIP(servidor.Direccion);
            // btnSubirIngresos, the last of Botones, is used as the sign that the connection test
            // succeeded.
            Hasta(() => Vista<Button>(pagina, "btnSubirIngresos").IsEnabled);
            return pagina;
        }

        [Fact]
        public void ProbarIPMuestraElMensajeDelServidorYHabilitaLosBotones()
        {
            // A "#" between host and port is expected to be accepted and stored as ":", as the
            // check on DIRECCIONIP shows.
            var pagina = ProbarIP(servidor.Direccion.Replace(":", "#"));

            Assert.Equal("Mensaje: Conectado al servidor de Dulces y Botanas del Norte", UltimaAlerta);
            Hasta(() => Botones.All(b => Vista<Button>(pagina, b).IsEnabled));
            Assert.Equal(servidor.Direccion, Preferences.Get("DIRECCIONIP", ""));
        }

        [Fact]
        public void ProbarIPSinServidorAvisaYDejaLosBotonesApagados()
        {
            // Nothing listens on loopback port 1, so the test fails and the buttons stay off.
            var pagina = ProbarIP("127.0.0.1:1");

            Assert.StartsWith("Mensaje: Error", UltimaAlerta);
            Assert.All(Botones, b => Assert.False(Vista<Button>(pagina, b).IsEnabled));
        }

        [Fact]
        public void DescargarInventarioReemplazaElCatalogo()
        {
            App.SQLiteDB.InsertaProducto(new clsInventario { Codigo = "VIEJO", Descripcion = "Producto viejo", Existencia = 9 }).Wait();
            var pagina = Conectada();

            Toca(pagina, "btnDescargarInventario");

            // Five records come from the server, and the local product VIEJO is expected to be
            // gone, so the download replaces the catalog instead of adding to it.
            Hasta(() => Alerto("Inventario descargado con éxito. Número de registros 5"));
            Assert.Null(UserDialogs.Cargando);
            var catalogo = App.SQLiteDB.GetInventario(false).Result;
            Assert.Equal(servidor.Almacen.Datos.Productos.Select(p => p.Codigo).OrderBy(c => c), catalogo.Select(p => p.Codigo).OrderBy(c => c));
            var papas = catalogo.Single(p => p.Codigo == "P001");
            // Stock starts at 0, and the order price starts at Precio1.
            Assert.Equal(("Papas fritas 45g", "BOTANAS", 0.0, 15.00m, 14.00m, 15.00m),
                (papas.Descripcion, papas.Linea, papas.Existencia, papas.Precio1, papas.Precio2, papas.PrecioPedido));
        }

        [Fact]
        public void DescargarClientesReemplazaLosClientes()
        {
            App.SQLiteDB.InsertaCliente(new clsClientes { Clave = "VIEJO", Nombre = "Cliente viejo" }).Wait();
            var pagina = Conectada();

            Toca(pagina, "btnDescargarClientes");

            Hasta(() => Alerto("Clientes descargados con éxito."));
            Assert.Null(UserDialogs.Cargando);
            var clientes = App.SQLiteDB.GetClientes().Result.OrderBy(c => c.Clave).ToList();
            Assert.Equal(new[] { "C001", "C002", "C003" }, clientes.Select(c => c.Clave));
            // After sorting by key, clientes[1] is C002.
            Assert.Equal(("Tienda Don Pepe", 250.50), (clientes[1].Nombre, clientes[1].Saldo));
        }

        [Fact]
        public void CargarTraspasoSumaLasCantidadesALaExistencia()
        {
            App.SQLiteDB.InsertaProducto(new clsInventario { Codigo = "P001", Descripcion = "Papas fritas 45g", Existencia = 1 }).Wait();
            App.SQLiteDB.InsertaProducto(new clsInventario { Codigo = "P003", Descripcion = "Palomitas de caramelo 80g", Existencia = 2 }).Wait();
            Conectada();

            var traspasos = Toca<ListadoTraspasos>("Cargar traspaso");
            Vista<DatePicker>(traspasos, "txtPeriodoI").Date = new DateTime(2026, 11, 30);
            Toca(traspasos, "btnFiltrar");
            // Only folio 4870 falls on the first chosen date. The server gives undated documents
            // the day it starts, which is how 5001 shows up under today.
            Assert.Equal(4870L, Assert.Single(Filas<clsDoctosCab>(traspasos)).Folio);
            Vista<DatePicker>(traspasos, "txtPeriodoI").Date = DateTime.Today;
            Toca(traspasos, "btnFiltrar");
            var documento = Espera(() => Filas<clsDoctosCab>(traspasos).SingleOrDefault(d => d.Folio != 4870));
            // The server computes the total as the sum of quantity × cost over the document's
            // lines.
            Assert.Equal((5001L, 496.50m), (documento.Folio, documento.Total));

            Elige<clsDoctosCab>(traspasos, d => d.Folio == 5001);
            var partidas = Espera(() => Arriba as ListadoPartidas);
            Assert.Equal(new[] { "P001", "P002", "P005" }, Filas<clsDoctosPart>(partidas).Select(p => p.Codigo));
            Assert.Contains("496.50", Vista<Label>(partidas, "lblTotal").Text);

            Toca(partidas, "btnAceptar");

            Hasta(() => Alerto("Documento cargado con éxito."));
            // Loading adds each line's quantity to stock: P001 goes from 1 to 25, while P003,
            // which is not in the document, keeps 2.
            Assert.Equal(25, App.SQLiteDB.ExisteCodigo("P001").Result.Single().Existencia);
            Assert.Equal(2, App.SQLiteDB.ExisteCodigo("P003").Result.Single().Existencia);
            traspasos.Navigation.PopAsync().Wait();
            Elige<clsDoctosCab>(traspasos, d => d.Folio == 5001);
            // After loading, the document can be opened again, and it opens on a new page.
            Hasta(() => Arriba is ListadoPartidas otra && otra != partidas);
        }

        [Fact]
        public void SubirVentasEIngresosLlegaAlServidorYLosMarca()
        {
            Preferences.Set("USUARIO", "RUTA3");
            App.SQLiteDB.InsertaPedido(new clsPedido { Folio = 7, Clave = "C002", FP = "CRED", Fecha = DateTime.Now, Total = 37, Saldo = 37, Status = "A" }).Wait();
            App.SQLiteDB.InsertaDetalle(new clsDetalle { IdFolio = 7, Codigo = "P001", Cantidad = 2, Precio = 15, Total = 30 }).Wait();
            App.SQLiteDB.InsertaDetalle(new clsDetalle { IdFolio = 7, Codigo = "P004", Cantidad = 1, Precio = 7, Total = 7 }).Wait();
            App.SQLiteDB.InsertaIngreso(6, 40, "Pago 6", "CONT").Wait();
            var pagina = Conectada();

            Toca(pagina, "btnSubirVentas");
            Hasta(() => Alerto("Pedidos enviados con éxito al servidor."));
            Toca(pagina, "btnSubirIngresos");
            Hasta(() => Alerto("Ingresos enviados con éxito al servidor."));

            var pedido = servidor.Almacen.Pedidos.Single(p => p.Folio == 7);
            // Usuario comes from the USUARIO preference, not from the order row.
            Assert.Equal(("RUTA3", "C002", "CRED", 37.0), (pedido.Usuario, pedido.Clave, pedido.FP, pedido.Total));
            Assert.Equal(new[] { "P001", "P004" }, pedido.Detalle.Select(d => d.Codigo));
            var ingreso = servidor.Almacen.Ingresos.Single(i => i.IdFolio == 6);
            Assert.Equal(("RUTA3", 40.0, "CONT"), (ingreso.Usuario, ingreso.Total, ingreso.FP));
            // After a successful upload nothing is left pending.
            Hasta(() => App.SQLiteDB.GetPedidosANube().Result.Count == 0 && App.SQLiteDB.GetIngresosANube().Result.Count == 0);
        }

        [Fact]
        public void SinPendientesNoSubeNada()
        {
            var pagina = Conectada();
            // The shared server may already hold uploads from other tests, so the counts are
            // compared before and after.
            int recibidos = servidor.Almacen.Pedidos.Count + servidor.Almacen.Ingresos.Count;

            Toca(pagina, "btnSubirVentas");
            Hasta(() => Alerto("No hay pedidos pendientes por subir."));
            Toca(pagina, "btnSubirIngresos");
            Hasta(() => Alerto("No hay ingresos pendientes por subir."));

            Assert.True(Vista<Button>(pagina, "btnSubirVentas").IsEnabled);
            // With nothing pending, no request reaches the server and the button stays enabled.
            Assert.Equal(recibidos, servidor.Almacen.Pedidos.Count + servidor.Almacen.Ingresos.Count);
        }
    }
}
