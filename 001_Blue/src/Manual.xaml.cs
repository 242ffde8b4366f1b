/*
 * Lets the user correct inventory quantities one product at a time. The constructor loads products
 * from the local SQLite store into MySource. Selecting an item opens an Existencias modal for that
 * product. When that modal is popped, its Cantidad replaces the item's Existencia if Ok is true.
 * The selection handler subscribes to the app-wide ModalPopping event and the popping handler
 * unsubscribes itself, so each selection pairs with one pop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Blue.Modelo;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;


namespace Blue
{
    /// <summary>
    /// Construir lista de productos manualmente de una vez
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Manual : ContentPage
    {
        private Existencias _myModalPage;
        public ObservableCollection<clsInventario> MySource { get; set; }
        int indice;
        string CodigoSel;
        public Manual()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            ListaProductos();
        }

        /// <summary>
        /// Runs fire-and-forget from the constructor; BindingContext is set only after loading, and
        /// is still set when productos is null, leaving MySource null.
        /// </summary>
        private async void ListaProductos()
        {
            var productos = await App.SQLiteDB.GetInventario(false);

            if (productos != null)
            {
                MySource = new ObservableCollection<clsInventario>();
                foreach (var producto in productos)
                {

                    var inv = new clsInventario()
                    {
                        Linea = producto.Linea,
                        Codigo = producto.Codigo,
                        Descripcion = producto.Descripcion,
                        Existencia = producto.Existencia,
                        Precio1 = producto.PrecioPedido,
                        Precio2 = producto.Precio2,
                        Precio3 = producto.Precio3,
                        Precio4 = producto.Precio4,
                        PrecioPedido = producto.PrecioPedido,
                        Apartados = 0,
                        Vendidos = 0,
                        Cuantos = producto.Cuantos,
                    };
                    MySource.Add(inv);

                }
            }
            BindingContext = this;
        }

        private async void Cole_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Si no se quito la seleccion ver que paso
            if (e.CurrentSelection.Count == 0)
                return;

            var currentSelection = e.CurrentSelection.FirstOrDefault() as clsInventario;
            CodigoSel = currentSelection.Codigo;
            // HandleModalPopping later uses this position to index MySource, so both must list
            // items in the same order.
            indice = Cole.ItemsSource.Cast<clsInventario>().ToList().IndexOf(currentSelection);

            // Subscribed before the push so the pop of this modal is not missed.
            Application.Current.ModalPopping += HandleModalPopping;

            _myModalPage = new Existencias(currentSelection.Codigo, currentSelection.Descripcion, currentSelection.Existencia);
            await Navigation.PushModalAsync(_myModalPage);
        }

        void HandleModalPopping(object sender, ModalPoppingEventArgs e)
        {
            // ModalPopping fires for any modal in the app, so only the page opened here is
            // handled.
            if (e.Modal == _myModalPage)
            {
                double cantidad = _myModalPage.Cantidad;
                if (_myModalPage.Ok == true)
                {
                    MySource[indice].Existencia = cantidad;
                }


                OnPropertyChanged("MySource");
                // Clearing the selection lets the same item be picked again; the resulting empty
                // SelectionChanged is ignored by the early return.
                Cole.SelectedItem = null;
                // Unsubscribing keeps handlers from piling up across selections.
                Application.Current.ModalPopping -= HandleModalPopping;

            }
        }
    }
}
