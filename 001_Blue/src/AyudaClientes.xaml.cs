/*
 * Shows a modal list of clients read from the local SQLite database and filters it by name as the
 * user types. The constructor loads every client into a master list and a bound collection, then
 * fires a one-shot half-second timer that focuses the search bar. Each search change rebuilds the
 * bound collection from the master list. Picking a client stores its Clave and Nombre in the
 * public properties and closes the modal.
 */
using Blue.Modelo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Blue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AyudaClientes : ContentPage
    {
        public string Clave { get; set; }
        public string Nombre { get; set; }
        /// <summary>
        /// Master copy of all loaded clients; filtering reads from here because MySource is cleared
        /// on every search.
        /// </summary>
        List<clsClientes> Clientes = new List<clsClientes>();
        public ObservableCollection<clsClientes> MySource { get; set; }
        public AyudaClientes(string ClaveClienteActual, string NombreClienteActual)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            ListaClientes();
            // Holds the caller's current client until a selection replaces it.
            Clave = ClaveClienteActual;
            Nombre = NombreClienteActual;

            Device.StartTimer(TimeSpan.FromSeconds(.5), OnTimerTick);
        }

        bool OnTimerTick()
        {

            Device.BeginInvokeOnMainThread(() =>
            {
                searchBar.Focus();
            });
            // Returning false stops the timer, so focusing happens once.
            return false;
        }

        public async void ListaClientes()
        {
            MySource = new ObservableCollection<clsClientes>();
            // Uno alternates per added row: false, true, false, and so on.
            bool Impares = false;
            List<clsClientes> LClientes = await App.SQLiteDB.GetClientes();
            if (LClientes != null)
            {
                MySource = new ObservableCollection<clsClientes>();
                foreach (clsClientes Cliente in LClientes)
                {
                    clsClientes entity = new clsClientes
                    {
                        Clave = Cliente.Clave,
                        Nombre = Cliente.Nombre,
                        Saldo = Cliente.Saldo,
                        Uno = Impares
                    };
                    MySource.Add(entity);
                    Clientes.Add(entity);
                    Impares = !Impares;
                }
            }
            // Reassigning BindingContext makes the page bind to the MySource instance just filled.
            BindingContext = this;
        }

        async void PopThisPage()
        {
            await Application.Current.MainPage.Navigation.PopModalAsync();
        }

        async void Cole_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty selection needs no action, so the handler exits.
            if (e.CurrentSelection.Count == 0)
            {
                return;
            }
            IReadOnlyList<object> currentSelection = e.CurrentSelection;
            clsClientes element = currentSelection.FirstOrDefault() as clsClientes;
            Clave = element.Clave;
            Nombre = element.Nombre;
            // Closes the page with Clave and Nombre now holding the chosen client.
            await Application.Current.MainPage.Navigation.PopModalAsync();
        }

        private void btnAceptar_Clicked(object sender, EventArgs e)
        {

        }

        private void searchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Both sides are lowercased, so matching ignores case: "an" matches "ANA", and an
            // empty filter keeps every client.
            string filtro = e.NewTextValue.ToLower();
            MySource.Clear();
            bool Impares = false;
            for (int i = 0; i < Clientes.Count; i++)
            {
                clsClientes entity = new clsClientes();
                if (Clientes[i].Nombre.ToLower().Contains(filtro))
                {
                    entity.Clave = Clientes[i].Clave;
                    entity.Nombre = Clientes[i].Nombre;
                    entity.Saldo = Clientes[i].Saldo;
                    // Uno restarts at false for each search, so alternation follows only the
                    // matching rows.
                    entity.Uno = Impares;
                    MySource.Add(entity);
                    Impares = !Impares;
                }
                BindingContext = this;
            }
        }
    }
}
