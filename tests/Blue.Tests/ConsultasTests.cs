using System;
using System.Linq;
using Blue.Modelo;
using Xunit;

namespace Blue.Tests
{
    public class ConsultasTests : Prueba
    {
        static clsPedido Orden(long folio, string clave, string fp, DateTime fecha, double total) => new clsPedido
        {
            Folio = folio, Clave = clave, Cliente = "Cliente " + clave, FP = fp, Fecha = fecha, Total = total,
            Saldo = fp == "CRED" || fp == "CONS" ? total : 0, Status = "A",
        };

        [Fact]
        public void ElFiltroDaSoloLasOrdenesDelClienteYLaFormaDePagoEnElPeriodo()
        {
            var hoy = DateTime.Today;
            App.SQLiteDB.InsertaPedido(Orden(1, "C1", "CRED", hoy.AddHours(9), 100)).Wait();
            App.SQLiteDB.InsertaPedido(Orden(2, "C1", "CONT", hoy.AddHours(10), 50)).Wait();
            App.SQLiteDB.InsertaPedido(Orden(3, "C2", "CRED", hoy.AddHours(11), 70)).Wait();
            App.SQLiteDB.InsertaPedido(Orden(4, "C1", "CRED", hoy.AddDays(-3), 30)).Wait();
            App.SQLiteDB.InsertaPedido(Orden(5, "C1", "CRED", hoy.AddHours(23).AddMinutes(59), 20)).Wait();

            var filtradas = App.SQLiteDB.GetPedidosFiltro(hoy, hoy, "C1", "CRED").Result;
            Assert.Equal(new long[] { 5, 1 }, filtradas.Select(p => p.Folio));

            var todas = App.SQLiteDB.GetPedidosFiltro(hoy.AddDays(-1), hoy, "", "").Result;
            Assert.Equal(new long[] { 5, 3, 2, 1 }, todas.Select(p => p.Folio));
        }
    }
}
