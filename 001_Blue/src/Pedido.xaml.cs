/*
 * Loads the order's items from the local SQLite store, shows them in a searchable list and keeps a
 * running order total in lblTotal. Inventario holds the full loaded set and MySource holds what
 * the list shows. Tapping a row opens the Cuantos dialog. When that dialog pops, the chosen
 * quantity and price are written to the shown item and to the Inventario entry with the same
 * Codigo, and the total is recomputed. The accept button opens RevisarPedido, and when it closes
 * the list is reloaded from the database. Each handler joins Application.Current.ModalPopping
 * before its page is pushed and leaves only when that same page pops.
 */
using System;
using Xamarin.Forms;
using System.Linq;
using System.Collections.Generic;
using System.Timers;
using Xamarin.Forms.Internals;
using System.Collections.ObjectModel;
using Blue.Modelo;
using Acr.UserDialogs;
using Xamarin.Forms.Xaml;

namespace Blue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Pedido : ContentPage
    {
        /// <summary>
        /// Bound to the CollectionView. It holds either every loaded item or only the items that
        /// match the search text, so its positions need not match those in Inventario. It starts
        /// empty, so a search typed before the load finishes finds nothing to filter.
        /// </summary>
        public ObservableCollection<clsInventario> MySource { get; set; } = new ObservableCollection<clsInventario>();
        /// <summary>
        /// Set just before the dialog is pushed; HandleModalPopping compares the popped page
        /// against it so other modals are ignored.
        /// </summary>
        private Cuantos _myModalPage;
        private RevisarPedido _revisarPedido;
        /// <summary>
        /// The full loaded list; Totales and the search read from it rather than from MySource.
        /// </summary>
        List<clsInventario> Inventario = new List<clsInventario>();
        /// <summary>
        /// Sum of quantity times order price; btnAceptar_Clicked also reads it to decide whether a
        /// review is allowed.
        /// </summary>
        double GTotal = 0;
        /// <summary>
        /// Position of the tapped item in the list's ItemsSource at tap time; HandleModalPopping
        /// uses it as an index into MySource, so it relies on the list showing MySource unchanged
        /// while the dialog is open.
        /// </summary>
        int indice;
        string CodigoSel;

        public Pedido()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // Not awaited, so the constructor returns before the data arrives; the label and the
            // binding are set once the load completes.
            ListaProductos();
        }

        private async void ListaProductos()
        {
            double Precio = 0;

            var Lista = await App.SQLiteDB.GetInventario(false);
            if (Lista != null)
            {
                // A new collection replaces the bound one, which is why BindingContext is assigned
                // again after the loop.
                MySource = new ObservableCollection<clsInventario>();
                foreach (var clsInv in Lista)
                {
                    clsInventario producto = new clsInventario();
                    producto.Linea = clsInv.Linea;
                    producto.Codigo = clsInv.Codigo;
                    producto.Descripcion = clsInv.Descripcion;
                    producto.Existencia = clsInv.Existencia;
                    // Precio1 is filled from PrecioPedido, the same value as PrecioPedido below.
                    producto.Precio1 = clsInv.PrecioPedido;
                    producto.Precio2 = clsInv.Precio2;
                    producto.Precio3 = clsInv.Precio3;
                    producto.Precio4 = clsInv.Precio4;
                    producto.PrecioPedido = clsInv.PrecioPedido;
                    producto.Apartados = 0;
                    producto.Vendidos = 0;
                    producto.Cuantos = clsInv.Cuantos;
                    MySource.Add(producto);
                    Inventario.Add(producto);
                    Precio = (double)clsInv.PrecioPedido;
                    // For example, a price of 12.5 with Cuantos 2 adds 25 to the total.
                    GTotal +=  Precio * clsInv.Cuantos;
                }
            }
            // The en-US culture fixes the currency format whatever the device culture is, so 25
            // shows as $25.00.
            lblTotal.Text = GTotal.ToString("C", new System.Globalization.CultureInfo("en-US"));
            this.BindingContext = this;
        }
        private void Totales()
        {
            double Precio;
            GTotal = 0;
            foreach (clsInventario producto in Inventario)
            {
                // Unlike the load loops, this leaves out negative quantities as well as zero ones.
                if (producto.Cuantos > 0)
                {
                    Precio = (double)producto.PrecioPedido;
                    GTotal += producto.Cuantos * Precio;
                }
            }
            lblTotal.Text = GTotal.ToString("C", new System.Globalization.CultureInfo("en-US"));
        }
        private async void Cole_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting SelectedItem to null in HandleModalPopping raises this event again with an
            // empty selection, and this return ignores it.
            if (e.CurrentSelection.Count == 0)
                return;
            clsInventario producto = e.CurrentSelection.FirstOrDefault() as clsInventario;
            CodigoSel = producto.Codigo;
            indice = ((IEnumerable<clsInventario>)Cole.ItemsSource).ToList().IndexOf(producto);
            // A subscription is added on each tap and removed in the handler only when this dialog
            // itself pops.
            Application.Current.ModalPopping += HandleModalPopping;
            _myModalPage = new Cuantos(producto.Codigo, producto.Descripcion, producto.PrecioPedido, producto.Existencia, producto.Cuantos);
            await Navigation.PushModalAsync(_myModalPage);
        }
        private void HandleModalPopping(object sender, ModalPoppingEventArgs e)
        {
            double Cant1;
            decimal Precio1;
            if (e.Modal == _myModalPage)
            {
                Cant1 = _myModalPage.Cantidad;
                Precio1 = _myModalPage.Precio;

                // If the dialog was not confirmed, nothing is written, but the selection is still
                // cleared and the handler still detached.
                if (_myModalPage.Ok)
                {
                    MySource[indice].Cuantos = Cant1;
                    MySource[indice].PrecioPedido = Precio1;
                    // Search results are copies, so a change to MySource does not reach
                    // Inventario; this writes the same values to the Inventario entry with the
                    // same code, so Totales sees them.
                    LlenaIndice(MySource[indice].Codigo,Cant1,Precio1);
                    Totales();
                }
                // Tells the bindings that MySource changed so they read it again.
                this.OnPropertyChanged("MySource");
                Cole.SelectedItem = null;
                Application.Current.ModalPopping -= HandleModalPopping;
            }
        }

        private async void Regreso(object sender, ModalPoppingEventArgs e)
        {
            if (e.Modal == _revisarPedido)
            {
                // Clears the existing collections instead of replacing them, so the list stays
                // bound to the same object while the data is reloaded to pick up any changes the
                // review page made in the database.
                MySource.Clear();
                Inventario.Clear();
                double Precio = 0;
                GTotal = 0;
                var Lista = await App.SQLiteDB.GetInventario(false);
                if (Lista != null)
                {
                    foreach (var clsInv in Lista)
                    {
                        clsInventario producto = new clsInventario();
                        producto.Linea = clsInv.Linea;
                        producto.Codigo = clsInv.Codigo;
                        producto.Descripcion = clsInv.Descripcion;
                        producto.Existencia = clsInv.Existencia;
                        producto.Precio1 = clsInv.PrecioPedido;
                        producto.Precio2 = clsInv.Precio2;
                        producto.Precio3 = clsInv.Precio3;
                        producto.Precio4 = clsInv.Precio4;
                        producto.PrecioPedido = clsInv.PrecioPedido;
                        producto.Apartados = 0;
                        producto.Vendidos = 0;
                        producto.Cuantos = clsInv.Cuantos;
                        MySource.Add(producto);
                        Inventario.Add(producto);
                        Precio = (double)clsInv.PrecioPedido;
                        GTotal += Precio * clsInv.Cuantos;
                    }
                }
                lblTotal.Text = GTotal.ToString("C", new System.Globalization.CultureInfo("en-US"));
                this.BindingContext = this;
                Application.Current.ModalPopping -= Regreso;
            }
        }
        private async void btnAceptar_Clicked(object sender, EventArgs e)
        {
            // There is no review when nothing has been ordered, and no second one when a quick
            // second tap comes while the first is open (its reload would run twice).
            if (GTotal == 0 || Navigation.ModalStack.Count > 0)
                return;
            Application.Current.ModalPopping += Regreso;
            _revisarPedido = new RevisarPedido();
            await Navigation.PushModalAsync(_revisarPedido);
        }
        private void searchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text matches every description, so clearing the search restores the full list.
            var keyword = e.NewTextValue.ToLower();
            MySource.Clear();

            // Copies carry only the fields the row template and the quantity dialog use.
            for (int i = 0; i < Inventario.Count; i++)
            { 
                clsInventario Anexar = new clsInventario();
                if(Inventario[i].Descripcion.ToLower().Contains(keyword))
                {
                    Anexar.Codigo = Inventario[i].Codigo;
                    Anexar.Descripcion = Inventario[i].Descripcion;
                    Anexar.Existencia = Inventario[i].Existencia;
                    Anexar.Precio1 = Inventario[i].Precio1;
                    Anexar.Cuantos = Inventario[i].Cuantos;
                    Anexar.PrecioPedido = Inventario[i].PrecioPedido;
                    MySource.Add(Anexar);
                }
                this.BindingContext = this;
            }

        }
        /// <summary>
        /// Searches by Codigo and updates only the first match; if no entry matches, Inventario is
        /// left unchanged.
        /// </summary>
        public void LlenaIndice(string Codigo, double Cuantos, decimal Precio)
        { 
            for(int i = 0; i < Inventario.Count; i++)
            {
                if(Inventario[i].Codigo == Codigo)
                {
                    Inventario[i].Cuantos = Cuantos;
                    Inventario[i].PrecioPedido = Precio;
                    break;
                }
            }
        }
    }
}
