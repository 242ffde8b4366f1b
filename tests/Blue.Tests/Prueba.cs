using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Blue;
using FormsHost;
using SQLite;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Blue.Tests
{
    /// <summary>
    /// The host's part for each test: a fresh data folder for the whole run (set before anything
    /// reads it), then per test the phone's stand-in, empty tables and preferences, and new App().
    /// </summary>
    public abstract class Prueba
    {
        [ModuleInitializer]
        internal static void CarpetaDeDatos()
        {
            string carpeta = Path.Combine(Path.GetTempPath(), "blue-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(carpeta);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", carpeta);
        }

        protected static string Datos => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        protected readonly App app;

        protected Prueba()
        {
            Telefono.Inicia();
            Telefono.Respuestas.Clear();
            lock (Telefono.Alertas) Telefono.Alertas.Clear();
            File.Delete(Path.Combine(Datos, "Preferences.json"));
            File.Delete(ImpresoraBluetooth.Archivo(ImpresoraBluetooth.Nombre));
            // Writes that the last test's app left unawaited land before the tables are emptied.
            SpinWait.SpinUntil(() => ThreadPool.PendingWorkItemCount == 0, 5000);
            App.SQLiteDB.GetPedidos(false).Wait(); // makes the tables, which are then emptied
            using (var db = new SQLiteConnection(Path.Combine(Datos, "Pedidos.db3")))
                foreach (var tabla in new[] { "clsInventario", "clsClientes", "clsPedido", "clsDetalle", "clsIngresos" })
                    db.Execute("DELETE FROM " + tabla);
            app = new App();
            Telefono.Carga(app);
        }

        protected static void Producto(string codigo, string descripcion, double existencia, decimal precio) =>
            App.SQLiteDB.InsertaProducto(new Modelo.clsInventario
            {
                Codigo = codigo, Descripcion = descripcion, Linea = "BOTANAS", Existencia = existencia,
                Precio1 = precio, Precio2 = precio - 1, PrecioPedido = precio,
            }).Wait();

        protected Page Arriba
        {
            get
            {
                var nav = app.MainPage.Navigation;
                return nav.ModalStack.Count > 0 ? nav.ModalStack.Last() : nav.NavigationStack.Last();
            }
        }

        /// <summary>Taps the button that shows this text on the page on top.</summary>
        protected T Toca<T>(string texto) where T : Page
        {
            var boton = Arriba.Descendants().OfType<Button>().First(b => b.Text == texto);
            ((IButtonController)boton).SendClicked();
            return Espera(() => Arriba as T);
        }

        protected static T Vista<T>(Page pagina, string nombre) where T : Element => pagina.FindByName<T>(nombre);

        protected static void Toca(Page pagina, string boton) => ((IButtonController)Vista<Button>(pagina, boton)).SendClicked();

        protected static List<T> Filas<T>(Page pagina) =>
            Espera(() => Vista<ItemsView>(pagina, "Cole").ItemsSource as IEnumerable<T>)?.ToList();

        /// <summary>Taps the first row that fits.</summary>
        protected static void Elige<T>(Page pagina, Func<T, bool> fila) =>
            Vista<SelectableItemsView>(pagina, "Cole").SelectedItem = Espera(() => Filas<T>(pagina).FirstOrDefault(fila));

        /// <summary>The texts of the labels that a row of the page's list shows.</summary>
        protected static List<string> Muestra(Page pagina, object fila)
        {
            var lista = Vista<ItemsView>(pagina, "Cole");
            var plantilla = lista.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(fila, lista) : lista.ItemTemplate;
            var vista = (View)plantilla.CreateContent();
            vista.BindingContext = fila;
            return vista.Descendants().OfType<Label>().Select(l => l.Text).ToList();
        }

        protected static string UltimaAlerta
        {
            get { lock (Telefono.Alertas) return Telefono.Alertas.LastOrDefault(); }
        }

        protected static bool Alerto(string texto)
        {
            lock (Telefono.Alertas) return Telefono.Alertas.Any(a => a.Contains(texto));
        }

        /// <summary>Waits for the app's unawaited work: what it gives, once it is there.</summary>
        protected static T Espera<T>(Func<T> valor)
        {
            var limite = DateTime.Now.AddSeconds(10);
            while (true)
            {
                T v = default;
                try { v = valor(); } catch (Exception) when (DateTime.Now < limite) { }
                if (!EqualityComparer<T>.Default.Equals(v, default) || DateTime.Now > limite)
                    return v;
                Thread.Sleep(20);
            }
        }

        protected static void Hasta(Func<bool> condicion) => Assert.True(Espera(condicion), "no se cumplió a tiempo");

        /// <summary>
        /// A busy phone: what the app does after its awaits waits here, so a page opened meanwhile
        /// is there before its data, until Suelta runs it.
        /// </summary>
        protected sealed class Retenida : SynchronizationContext, IDisposable
        {
            readonly SynchronizationContext previa = Current;
            readonly ConcurrentQueue<(SendOrPostCallback, object)> cola = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public Retenida() => SetSynchronizationContext(this);

            public override void Post(SendOrPostCallback d, object state) => cola.Enqueue((d, state));

            public void Suelta(Func<bool> cargada)
            {
                SetSynchronizationContext(previa);
                var limite = DateTime.Now.AddSeconds(10);
                while ((!cargada() || !cola.IsEmpty) && DateTime.Now < limite)
                    if (cola.TryDequeue(out var sigue)) sigue.Item1(sigue.Item2); else Thread.Sleep(20);
                Assert.True(cargada(), "no cargó");
            }

            public void Dispose() => SetSynchronizationContext(previa);
        }

        /// <summary>Opens a page from Menu and types in its search bar before its list has loaded.</summary>
        protected T BuscaAntesDeCargar<T>(string boton, string texto) where T : Page
        {
            using (var carga = new Retenida())
            {
                var pagina = Toca<T>(boton);
                Vista<SearchBar>(pagina, "searchBar").Text = texto;
                carga.Suelta(() => Vista<ItemsView>(pagina, "Cole").ItemsSource != null);
                return pagina;
            }
        }
    }
}
