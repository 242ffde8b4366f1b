/*
 * Seeds incomes and orders with chosen dates and checks the two reports under Informes, each run
 * with btnFiltrar. Corte de caja totals incomes by form of payment, and Concentrado de ventas
 * totals units by product. Both are expected to cover only today unless the period is changed.
 */
using System;
using System.IO;
using System.Linq;
using Blue.Modelo;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace Blue.Tests
{
    public class InformesTests : Prueba
    {
        /// <summary>
        /// Writes to the app's database file directly, because InsertaIngreso, as called in the
        /// other tests, takes no date and these rows need one.
        /// </summary>
        static void Ingreso(long folio, string fp, double total, DateTime fecha)
        {
            using var db = new SQLiteConnection(Path.Combine(Datos, "Pedidos.db3"));
            db.Insert(new clsIngresos { IdFolio = folio, FP = fp, Total = total, Fecha = fecha, Observaciones = "Pago " + folio });
        }

        static void Orden(long folio, DateTime fecha, params (string codigo, double cantidad)[] lineas)
        {
            App.SQLiteDB.InsertaPedido(new clsPedido { Folio = folio, Clave = "MOSTR", FP = "CONT", Fecha = fecha, Status = "A" }).Wait();
            foreach (var (codigo, cantidad) in lineas)
                App.SQLiteDB.InsertaDetalle(new clsDetalle { IdFolio = folio, Codigo = codigo, Cantidad = cantidad }).Wait();
        }

        [Fact]
        public void CorteDeCajaSumaLosIngresosDelPeriodoPorFormaDePago()
        {
            var hoy = DateTime.Today;
            Ingreso(1, "CONT", 74.5, hoy.AddHours(9));
            Ingreso(2, "CONT", 10, hoy.AddHours(12));
            Ingreso(3, "CONS", 63.5, hoy.AddHours(13));
            Ingreso(4, "CRED", 20, hoy.AddHours(14));
            Ingreso(5, "CONT", 1000, hoy.AddDays(-2));
            Toca<Informes>("Informes");
            var caja = Toca<CorteCaja>("Corte de caja");

            Toca(caja, "btnFiltrar");

            // Today gives CONT 74.5 + 10 = 84.50, CRED 20 and CONS 63.50, for a total of 168; the
            // 1000 from two days ago is left out.
            Hasta(() => Vista<Label>(caja, "lblTotal").Text == "$168.00");
            Assert.Equal(("$84.50", "$20.00", "$63.50"),
                (Vista<Label>(caja, "lblContado").Text, Vista<Label>(caja, "lblCredito").Text, Vista<Label>(caja, "lblConsignado").Text));
        }

        [Fact]
        public void ConcentradoDeVentasSumaLasUnidadesPorProductoEnElPeriodo()
        {
            var hoy = DateTime.Today;
            Producto("P001", "Papas fritas 45g", 7, 15);
            Producto("P002", "Cacahuate japonés 100g", 3, 18.5m);
            Producto("P003", "Palomitas de caramelo 80g", 3, 12);
            Orden(1, hoy.AddHours(9), ("P001", 3), ("P002", 2));
            Orden(2, hoy.AddHours(10), ("P001", 1));
            Orden(3, hoy.AddDays(-3), ("P002", 10));
            Toca<Informes>("Informes");
            var concentrado = Toca<Totalizados>("Concentrado de ventas");

            Toca(concentrado, "btnFiltrar");

            var filas = Filas<clsInventario>(concentrado);
            // Today P001 sold 3 + 1 = 4 and P002 sold 2, with order 3 left out. P003 still
            // appears, with 0, and the rows follow description order.
            Assert.Equal(new[] { ("P002", 2.0), ("P003", 0.0), ("P001", 4.0) }, filas.Select(p => (p.Codigo, p.Cuantos)));

            Vista<DatePicker>(concentrado, "txtPeriodoI").Date = hoy.AddDays(-3);
            Vista<DatePicker>(concentrado, "txtPeriodoF").Date = hoy.AddDays(-3);
            Toca(concentrado, "btnFiltrar");
            // Setting both ends of the period to three days ago leaves only order 3, with its 10
            // units of P002.
            Hasta(() => Filas<clsInventario>(concentrado).Select(p => p.Cuantos).SequenceEqual(new[] { 10.0, 0, 0 }));
        }
    }
}
