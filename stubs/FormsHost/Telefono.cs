// Stand-in for the phone: what the Android head and Xamarin.Forms' Android platform do for the
// app, with only what Xamarin.Forms 5 and the app call. No screen is drawn; alerts are written
// to standard output and answered.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    public static class Telefono
    {
        /// <summary>Answers for the next alerts that offer two buttons, taken in order.</summary>
        public static ConcurrentQueue<bool> Respuestas { get; } = new ConcurrentQueue<bool>();

        /// <summary>Every alert shown and answered, as "title: message".</summary>
        public static List<string> Alertas { get; } = new List<string>();

        static bool iniciado;

        /// <summary>
        /// What the Android head does before LoadApplication: the platform's services, its system
        /// resources, the alerts and the Bluetooth printer service (registered by its attribute).
        /// </summary>
        public static void Inicia()
        {
            if (iniciado)
                return;
            iniciado = true;
            // The phone gives every app its own data folder, where Pedidos.db3 is made.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            Device.PlatformServices = new Servicios();
            Device.Info = new Pantalla();
            DependencyService.Register<ISystemResourcesProvider, Recursos>();
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Telefono), Page.AlertSignalName, Alerta);
        }

        /// <summary>
        /// What LoadApplication does with the app: the platform takes up its main page, and every
        /// page pushed later, so that their alerts are shown.
        /// </summary>
        public static void Carga(Application app)
        {
            Habilita(app.MainPage);
            foreach (var vista in app.MainPage.Descendants())
                Habilita(vista);
            app.DescendantAdded += (s, e) => Habilita(e.Element);
            app.ModalPushing += (s, e) => Habilita(e.Modal);
        }

        static void Habilita(Element vista)
        {
            if (vista is Page pagina)
                pagina.IsPlatformEnabled = true;
        }

        static void Alerta(Page pagina, AlertArguments args)
        {
            Console.WriteLine("[alerta] " + args.Title + ": " + args.Message + " [" + args.Accept + "] [" + args.Cancel + "]");
            bool respuesta = true;
            if (args.Accept != null && Respuestas.TryDequeue(out bool dada))
                respuesta = dada;
            args.SetResult(respuesta);
            // Kept once answered: by then the app has gone on up to its next wait.
            lock (Alertas)
                Alertas.Add(args.Title + ": " + args.Message);
        }

        class Pantalla : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(720, 1280);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 2;
        }

        class Recursos : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class Reloj : Ticker
        {
            Timer timer;
            protected override void EnableTimer() => timer = new Timer(_ => SendSignals(), null, 0, 16);
            protected override void DisableTimer() => timer?.Dispose();
        }

        class Servicios : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public string RuntimePlatform => Device.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => action();

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ =>
                {
                    if (!callback())
                        timer.Dispose();
                }, null, interval, interval);
            }

            public Ticker CreateTicker() => new Reloj();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 12;
                    case NamedSize.Large: return 22;
                    case NamedSize.Title: return 24;
                    case NamedSize.Caption: return 12;
                    default: return 16;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) { }
            public void QuitApplication() { }
        }
    }
}
