// Replacement for the company server that Blue syncs with (Services/clsServicio.cs): only the
// routes the app calls. Products, customers and transfer documents come from datos.json beside
// it; the orders and incomes that the app uploads are kept in memory and written to standard
// output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace BlueServer
{
    /// <summary>
    /// The data file's products, customers and transfer documents are loaded once, and documents
    /// that carry no date take the day the server starts. Each GET route serves one of these lists,
    /// and each POST route appends what the app uploads to Almacen's lists and prints a line per
    /// item. Both POST routes share that Almacen and add under a lock on it.
    /// </summary>
    public record Producto(string Codigo, string Descripcion, string Linea, decimal Precio1, decimal Precio2, decimal Precio3, decimal Precio4);
    public record Cliente(string Clave, string Nombre, double Saldo);
    public record Partida(string Codigo, double Cantidad, decimal Costo, string Observaciones);
    public record Documento(long IDDocto, long Folio, DateTime? Fecha, string Observaciones, List<Partida> Partidas);
    public record Datos(string Empresa, List<Producto> Productos, List<Cliente> Clientes, List<Documento> Documentos);

    public record DetalleRecibido(long IdFolio, double Cantidad, string Codigo, decimal Precio, double Total);
    public record PedidoRecibido(string Usuario, long Folio, string Clave, string Fecha, double Total, string FP,
        string Observaciones, double Saldo, double Devoluciones, List<DetalleRecibido> Detalle);
    public record IngresoRecibido(string Usuario, long IdFolio, string Fecha, double Total, string Observaciones, string FP);

    /// <summary>What the server holds: the data file's contents and what the app has uploaded.</summary>
    public class Almacen
    {
        public Datos Datos { get; }
        public List<PedidoRecibido> Pedidos { get; } = new List<PedidoRecibido>();
        public List<IngresoRecibido> Ingresos { get; } = new List<IngresoRecibido>();

        public Almacen(string archivo)
        {
            Datos = JsonSerializer.Deserialize<Datos>(File.ReadAllText(archivo));
            // A document with no date in the data file is dated the day the server starts.
            for (int i = 0; i < Datos.Documentos.Count; i++)
                if (Datos.Documentos[i].Fecha == null)
                    Datos.Documentos[i] = Datos.Documentos[i] with { Fecha = DateTime.Today };
        }
    }

    public static class Servidor
    {
        public static WebApplication Crea(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Services.AddSingleton(new Almacen(Path.Combine(AppContext.BaseDirectory, "datos.json")));
            var app = builder.Build();
            var almacen = app.Services.GetRequiredService<Almacen>();
            var datos = almacen.Datos;

            app.MapGet("/api/inventario/EstadoIP", () => new { mensaje = "Conectado al servidor de " + datos.Empresa });

            app.MapGet("/api/pedidos/GetInventarioTalvinia", () => datos.Productos);

            app.MapGet("/api/pedidos/GetClientes", () => datos.Clientes);

            app.MapGet("/api/documentos/GetListadoAlmacen", (string Fecha) =>
            {
                var dia = DateTime.ParseExact(Fecha, "yyyyMMdd", CultureInfo.InvariantCulture);
                return datos.Documentos.Where(d => d.Fecha.Value.Date == dia).Select(d => new
                {
                    d.IDDocto, d.Folio, d.Fecha, d.Observaciones,
                    Total = d.Partidas.Sum(p => (decimal)p.Cantidad * p.Costo),
                });
            });

            app.MapGet("/api/documentos/GetPartidas", (long IDDocto) =>
            {
                var documento = datos.Documentos.FirstOrDefault(d => d.IDDocto == IDDocto);
                if (documento == null)
                    return Results.NotFound();
                return Results.Ok(documento.Partidas.Select(p =>
                {
                    var producto = datos.Productos.First(x => x.Codigo == p.Codigo);
                    return new { p.Codigo, producto.Descripcion, p.Cantidad, p.Costo, producto.Precio1, p.Observaciones };
                }));
            });

            app.MapPost("/api/pedidos/RecibePedidosTalvinia", (List<PedidoRecibido> pedidos) =>
            {
                lock (almacen)
                    almacen.Pedidos.AddRange(pedidos);
                foreach (var p in pedidos)
                    Console.WriteLine($"Pedido {p.Folio} de {p.Usuario}: cliente {p.Clave}, {p.FP}, total {p.Total}, saldo {p.Saldo}, {p.Detalle.Count} partidas");
                return Results.Ok();
            });

            app.MapPost("/api/pedidos/RecibeIngresos", (List<IngresoRecibido> ingresos) =>
            {
                lock (almacen)
                    almacen.Ingresos.AddRange(ingresos);
                foreach (var i in ingresos)
                    Console.WriteLine($"Ingreso del pedido {i.IdFolio} de {i.Usuario}: {i.FP} {i.Total} ({i.Fecha}) {i.Observaciones}");
                return Results.Ok();
            });

            return app;
        }
    }
}
