/*
 * Drives the Configuración page and checks what reaches Preferences, the local database and the
 * test printer file. The first two tests cover saving the settings and the rule that a company is
 * required. The next two cover the maintenance buttons (re-marking uploaded records as pending,
 * zeroing stock, deleting orders) and manual stock entry through Manual and Existencias. Each
 * action is followed by a check of the alert or the database state it is expected to leave.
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
    public class ConfiguracionTests : Prueba
    {
        [Fact]
        public void GuardaEmpresaUsuarioImpresoraYTipoDeTicket()
        {
            var config = Toca<Configuracion>("Configuración");
            var impresoras = Vista<Picker>(config, "MyDevicePicker");
            // The picker lists only the test printer, so index 0 selects it.
            Assert.Equal(new[] { ImpresoraBluetooth.Nombre }, impresoras.ItemsSource.Cast<string>());
            impresoras.SelectedIndex = 0;
            Vista<Editor>(config, "MyEditior").Text = "Prueba 1";
            Toca(config, "Prntbutton");
            Hasta(() => Alerto("Si se imprimió la prueba"));
            // The printed text starts with the same control bytes that the sale ticket puts before
            // its total.
            Assert.Equal("\x1D!\x11Prueba 1", File.ReadAllText(ImpresoraBluetooth.Archivo(ImpresoraBluetooth.Nombre)));
            Assert.True(Vista<RadioButton>(config, "radPOS").IsChecked);
            Vista<RadioButton>(config, "radMini").IsChecked = true;
            // The spaces and lower case are expected to come back trimmed and in capitals, as the
            // later assertion shows.
            Vista<Entry>(config, "txtEmpresa").Text = " dulces del norte ";
            Vista<Entry>(config, "txtUsuario").Text = "ruta3";

            Toca(config, "btnAceptar");

            Hasta(() => Arriba is Menu);
            // Choosing radMini is expected to store TIPO as "2"; VentasTests sets that value to
            // get the narrow ticket.
            Assert.Equal(("DULCES DEL NORTE", "RUTA3", ImpresoraBluetooth.Nombre, "2"),
                (Preferences.Get("EMPRESA", ""), Preferences.Get("USUARIO", ""), Preferences.Get("DISPOSITIVO", ""), Preferences.Get("TIPO", "")));
            var otraVez = Toca<Configuracion>("Configuración");
            Assert.Equal(ImpresoraBluetooth.Nombre, Vista<Picker>(otraVez, "MyDevicePicker").SelectedItem);
            Assert.Equal(("DULCES DEL NORTE", true), (Vista<Entry>(otraVez, "txtEmpresa").Text, Vista<RadioButton>(otraVez, "radMini").IsChecked));
        }

        [Fact]
        public void SinEmpresaNoGuarda()
        {
            var config = Toca<Configuracion>("Configuración");
            Vista<Entry>(config, "txtUsuario").Text = "ruta3";

            Toca(config, "btnAceptar");

            Hasta(() => Alerto("No has especificado la empresar"));
            // Without a company the page stays on top and nothing is stored, not even the user.
            Assert.Same(config, Arriba);
            Assert.Equal("", Preferences.Get("USUARIO", ""));
        }

        [Fact]
        public void BorraDesmarcaYPoneExistenciasEnCero()
        {
            Producto("P001", "Papas fritas 45g", 7, 15);
            // The order is already marked synchronized, so it is not pending until btnDesmarcar
            // runs.
            App.SQLiteDB.InsertaPedido(new clsPedido { Folio = 1, Clave = "MOSTR", FP = "CONT", Fecha = DateTime.Now, Total = 15, Status = "A", Sincronizado = true }).Wait();
            App.SQLiteDB.InsertaDetalle(new clsDetalle { IdFolio = 1, Codigo = "P001", Cantidad = 1, Precio = 15, Total = 15 }).Wait();
            App.SQLiteDB.InsertaIngreso(1, 15, "Pago 1", "CONT").Wait();
            // ActualizaIngresos marks the payment as uploaded, so nothing is pending until
            // btnDesmarcar turns both the order and the payment back to pending.
            App.SQLiteDB.ActualizaIngresos();
            Hasta(() => App.SQLiteDB.GetIngresosANube().Result.Count == 0);
            Preferences.Set("FOLIO", "2");
            var config = Toca<Configuracion>("Configuración");

            Toca(config, "btnDesmarcar");
            Hasta(() => Alerto("Pedidos desmarcados con éxito."));
            Hasta(() => App.SQLiteDB.GetPedidosANube().Result.Count == 1 && App.SQLiteDB.GetIngresosANube().Result.Count == 1);

            Toca(config, "btnCero");
            Hasta(() => Alerto("Existencia a 0 con éxito."));
            Hasta(() => App.SQLiteDB.ExisteCodigo("P001").Result.Single().Existencia == 0);

            Toca(config, "btnBorrar");
            Hasta(() => Alerto("Pedidos eliminados con éxito."));
            // Deleting the orders resets the next folio from "2" to "1".
            Assert.Equal("1", Preferences.Get("FOLIO", ""));
            Hasta(() => App.SQLiteDB.GetPedidos(false).Result.Count == 0 && App.SQLiteDB.GetDetalle(1).Result.Count == 0
                && App.SQLiteDB.GetIngresosANube().Result.Count == 0);
        }

        [Fact]
        public void CargaManualFijaLaExistenciaDelProducto()
        {
            Producto("P001", "Papas fritas 45g", 7, 15);
            Producto("P002", "Cacahuate japonés 100g", 3, 18.5m);
            var config = Toca<Configuracion>("Configuración");
            Toca(config, "btnManual");
            var manual = Espera(() => Arriba as Manual);

            Elige<clsInventario>(manual, p => p.Codigo == "P001");
            var existencias = Espera(() => Arriba as Existencias);
            Vista<Entry>(existencias, "txtCantidad").Text = "12";
            Toca(existencias, "btnAceptar");

            Hasta(() => Arriba == manual);
            Assert.Equal(12, Filas<clsInventario>(manual).Single(p => p.Codigo == "P001").Existencia);
            Hasta(() => App.SQLiteDB.ExisteCodigo("P001").Result.Single().Existencia == 12);
            // Only the chosen product changes; P002 keeps its stock of 3.
            Assert.Equal(3, App.SQLiteDB.ExisteCodigo("P002").Result.Single().Existencia);
        }
    }
}
