// Stand-in for Acr.UserDialogs, which is not served: only the members the app calls. It shows
// nothing; it writes what it would show to standard output.
using System;

namespace Acr.UserDialogs
{
    public interface IProgressDialog : IDisposable
    {
        int PercentComplete { get; set; }
    }

    public interface IUserDialogs
    {
        void ShowLoading(string title);
        void HideLoading();
        IProgressDialog Progress(string title, Action onCancel, string cancelText, bool show);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new ConsolaDialogs();

        /// <summary>The title of the loading dialog while it is shown, else null.</summary>
        public static string Cargando { get; private set; }

        class ConsolaDialogs : IUserDialogs
        {
            public void ShowLoading(string title)
            {
                Cargando = title;
                Console.WriteLine("[cargando] " + title);
            }

            public void HideLoading()
            {
                Cargando = null;
                Console.WriteLine("[cargando] fin");
            }

            public IProgressDialog Progress(string title, Action onCancel, string cancelText, bool show)
            {
                Console.WriteLine("[progreso] " + title);
                return new Avance();
            }
        }

        class Avance : IProgressDialog
        {
            public int PercentComplete { get; set; }

            public void Dispose() => Console.WriteLine("[progreso] " + PercentComplete + "%, fin");
        }
    }
}
