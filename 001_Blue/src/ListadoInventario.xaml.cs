/*
 * Shows the locally stored inventory in a list page and filters it by description as the user
 * types. The constructor starts an unawaited load from App.SQLiteDB. That load fills both the
 * bound MySource and the private Inventario master list with the same copied objects. Each search
 * clears MySource and refills it with fresh copies of the matching master entries, so later
 * searches always start from the unfiltered list.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Blue.Modelo;
using Xamarin.Forms.Xaml;
namespace Blue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListadoInventario : ContentPage
    {
        /// <summary>
        /// Bound by the CollectionView; rebuilt on load and cleared and refilled on each search, so
        /// the view tracks changes through the collection's events. It starts empty, so a search
        /// typed before the load finishes finds nothing to filter.
        /// </summary>
        public ObservableCollection<Modelo.clsInventario> MySource { get; set; } = new ObservableCollection<Modelo.clsInventario>();
        /// <summary>
        /// Unfiltered master list that every search reads from. Searching never changes it.
        /// </summary>
        List<Modelo.clsInventario> Inventario = new List<Modelo.clsInventario>();
        public ListadoInventario()
		{
			InitializeComponent ();
            NavigationPage.SetHasNavigationBar(this, false);
            // Not awaited, so the page appears before the rows arrive.
            ListaProductos();
		}
        async void ListaProductos()
        {
            List<clsInventario> invent = await App.SQLiteDB.GetInventario(false);
            if (invent != null)
            {
                // The replacement collection reaches the view because BindingContext is assigned
                // only after the loop.
                MySource = new ObservableCollection<clsInventario>();
                // Alternates per row: the first item gets Uno false, the second true, the third
                // false.
                bool una = false;
                foreach (clsInventario itemP in invent)
                {
                    clsInventario Producto = new clsInventario();
                    Producto.Linea = itemP.Linea;
                    Producto.Codigo = itemP.Codigo;
                    Producto.Descripcion = itemP.Descripcion;
                    Producto.Existencia= itemP.Existencia;
                    Producto.Precio1 = itemP.Precio1;
                    Producto.Precio2 = itemP.Precio2;
                    Producto.Precio3 = itemP.Precio3;
                    Producto.Precio4 = itemP.Precio4;
                    // Every loaded row starts with zero here, whatever the stored values are.
                    Producto.Apartados = 0;
                    Producto.Vendidos = 0;
                    Producto.Cuantos = itemP.Cuantos;
                    Producto.Uno = una;
                    if (una == false) una = true; else una = false;

                    MySource.Add(Producto);
                    Inventario.Add(Producto);
                }
            }
            BindingContext = this;
        }

        private void searchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Case is ignored on both sides. Empty text matches every description, so clearing the
            // bar restores the full list. For example, "caj" matches "Caja Grande".
            var keyword = e.NewTextValue.ToLower();
            MySource.Clear();
            for (int i = 0; i < Inventario.Count; i++)
            {
                // Filtered copies carry only what the row shows and the quantity, so other fields
                // keep their defaults.
                clsInventario pro = new clsInventario();
                if (Inventario[i].Descripcion.ToLower().Contains(keyword))
                {
                    pro.Codigo= Inventario[i].Codigo;
                    pro.Descripcion = Inventario[i].Descripcion;
                    pro.Precio1 = Inventario[i].Precio1;
                    pro.Precio2 = Inventario[i].Precio2;
                    pro.Existencia = Inventario[i].Existencia;
                    pro.Cuantos = Inventario[i].Cuantos;
                    MySource.Add(pro);
                }
                BindingContext = this;
            }
        }

        private void Cole_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
