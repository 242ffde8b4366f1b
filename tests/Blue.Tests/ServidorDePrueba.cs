/*
 * Runs the stub server on loopback for a test class and exposes its address and stored data.
 */
using System;
using System.Linq;
using BlueServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace Blue.Tests
{
    /// <summary>The company server's replacement, started on a free loopback port.</summary>
    public sealed class ServidorDePrueba : IDisposable
    {
        readonly WebApplication app;
        public string Direccion { get; }
        public Almacen Almacen => app.Services.GetRequiredService<Almacen>();

        public ServidorDePrueba()
        {
            // Port 0 lets the system pick a free port. The real port appears in app.Urls only
            // after StartAsync, and Authority keeps host and port.
            app = Servidor.Crea(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            app.StartAsync().Wait();
            Direccion = new Uri(app.Urls.First()).Authority;
        }

        public void Dispose() => app.StopAsync().Wait();
    }
}
