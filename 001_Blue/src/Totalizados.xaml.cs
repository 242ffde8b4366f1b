/*
 * Totals how many units of each inventory product were ordered between the two picked dates and
 * shows them in a list. A button click loads the inventory, builds a zeroed total per product,
 * then walks every order in the range and its detail lines, adding each line's quantity to the
 * product with the same code. The finished totals replace MySource, which the page binds to.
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
    public partial class Totalizados
    {
        /// <summary>
        /// Stays null until the first filter and is replaced, not changed in place, on every
        /// filter.
        /// </summary>
        public ObservableCollection<clsInventario> MySource { get; set; } 
        public Totalizados()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        private  async void btnFiltrar_Clicked(object sender, EventArgs e)
        {
            DateTime FechaI, FechaF;
            FechaI = txtPeriodoI.Date;
            FechaF = txtPeriodoF.Date;
            List<clsInventario> productosList = await App.SQLiteDB.GetInventario(false);   ///get data from sqlite database
            // Holds one total per product, at the same index as in productosList.
            clsInventario[] totales = new clsInventario[productosList.Count];
            int i = 0;
            foreach (clsInventario producto in productosList)
            {
                totales[i] = new clsInventario
                {
                    Codigo = producto.Codigo,
                    Descripcion = producto.Descripcion,   
                    Cuantos=0
                };
                i++;
            }
            List<clsPedido> pedidosList = await App.SQLiteDB.GetPedidosFecha(FechaI, FechaF);   ///get data from sqlite database
            foreach (clsPedido pedido in pedidosList)
            {
                // Fetches each order's detail lines with its own awaited query, one order after
                // another.
                List<clsDetalle> detallepedidosList = await App.SQLiteDB.GetDetalle(pedido.Folio);   ///get data from sqlite database
                i = 0;
                foreach (clsDetalle detalle in detallepedidosList)
                {
                    i = 0;
                    // Scans every product for each detail line, so a product gets the quantity of
                    // every line with its code: lines of 3 and 2 give 5. Codes not in the
                    // inventory are dropped.
                    for (; i < productosList.Count; i++)
                    {
                        if (detalle.Codigo == totales[i].Codigo)
                        {
                            totales[i].Cuantos = totales[i].Cuantos + detalle.Cantidad;
                        }
                    }

                }
            }
            MySource = new ObservableCollection<clsInventario>();
            for (i = 0; i < productosList.Count; i++)
            {
                MySource.Add(totales[i]);
            }
            // MySource raises no change notification of its own, so the change is raised after
            // the collection is replaced; this makes the CollectionView read the new list.
            BindingContext = this;
            OnPropertyChanged(nameof(MySource));
        }
        private void Cole_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
         
        }
    }
}
