/*
 * Shows the pending order lines stored in the local SQLite inventory and lets the user change a
 * line's quantity and price in a modal dialog, remove a line by swiping, pick a customer in
 * another modal, choose a payment form and register the order. GTotal is shared state: it is
 * rebuilt after every edit or removal, feeds the total label and guards the accept button. Modal
 * results come back through Application.Current.ModalPopping handlers that are subscribed just
 * before each push and matched by reference to the stored page. Registering writes the header,
 * then one detail and one stock decrement per line, then optional printing, and ends by resetting
 * the stored customer and closing the pages.
 */
using Blue.Modelo;
using Essentials = Xamarin.Essentials;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Blue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RevisarPedido : ContentPage
    {
        /// <summary>
        /// Filled by ListaProductos with copies of the stored rows; Regreso addresses its rows by
        /// the position kept in indice.
        /// </summary>
        public ObservableCollection<clsInventario> MySource { get; set; }
        /// <summary>
        /// "MOSTR" is the counter customer; btnAceptar_Clicked lets it use only picker option 0.
        /// </summary>
        private string ClaveCliente = "MOSTR";
        /// <summary>
        /// Sum of PrecioPedido times Cuantos over all lines; a value of zero makes the accept
        /// button do nothing.
        /// </summary>
        private double GTotal = 0;
        AyudaClientes _myModalPage;
        Boolean Corte;
        Cuantos _cuantos;
        /// <summary>
        /// Position of the selected row, set on selection and read by Regreso; it is -1 when the
        /// row is not found.
        /// </summary>
        private int indice;
        /// <summary>
        /// -1 means no payment form chosen yet; options 0 to 3 map to CONT, CRED, CONS and REG in
        /// btnAceptar_Clicked.
        /// </summary>
        private int opcionPicker = -1;


        public RevisarPedido()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // The customer comes from Preferences, which HandleModalPopping writes, so a choice
            // made earlier is kept when the page is built again.
            ClaveCliente = Essentials.Preferences.Get("CLIENTE", "MOSTR");
            lblNombreCliente.Text = Essentials.Preferences.Get("NOMBRECLIENTE", "VENTAS MOSTRADOR");
            // ListaProductos is async void, so the constructor returns before the list and the
            // total are loaded.
            ListaProductos();
        }

        /// <summary>
        /// Each row is copied into a new object with Precio1 taken from PrecioPedido and Apartados
        /// and Vendidos set to zero. GTotal is added to and not reset here, so it relies on
        /// starting at 0; lines of 10.5×2 and 3×4 give 33, shown as $33.00.
        /// </summary>
        public async void ListaProductos()
        {
            double Precio = 0;
            List<clsInventario> vProducto;
            vProducto = await App.SQLiteDB.GetInventario(true);
            if (vProducto != null)
            {
                MySource = new ObservableCollection<clsInventario>();
                foreach (var Row in vProducto)
                {
                    clsInventario Producto = new clsInventario();
                    Producto.Linea = Row.Linea;
                    Producto.Codigo = Row.Codigo;
                    Producto.Descripcion = Row.Descripcion;
                    Producto.Existencia = Row.Existencia;
                    Producto.Precio1 = Row.PrecioPedido;
                    Producto.Precio2 = Row.Precio2;
                    Producto.Precio3 = Row.Precio3;
                    Producto.Precio4 = Row.Precio4;
                    Producto.PrecioPedido = Row.PrecioPedido;
                    Producto.Apartados = 0;
                    Producto.Vendidos = 0;
                    Producto.Cuantos = Row.Cuantos;
                    Producto.Total = Row.Total;
                    MySource.Add(Producto);
                    Precio = Convert.ToDouble(Row.PrecioPedido);
                    GTotal = GTotal + (Precio * Row.Cuantos);
                }
            }

            // The en-US culture fixes the currency format whatever the device locale is.
            lblTotal.Text = GTotal.ToString("C", CultureInfo.CreateSpecificCulture("en-US"));

            // Set after MySource is filled, so the bindings read the new collection; if
            // GetInventario returns null, MySource stays null and the label shows $0.00.
            this.BindingContext = this;
        }

        /// <summary>
        /// Runs for every modal popped while subscribed and ignores any modal other than the
        /// current quantity dialog.
        /// </summary>
        private void Regreso(object sender, ModalPoppingEventArgs e)
        {
            if (e.Modal == _cuantos)
            {
                var vCantidad = _cuantos.Cantidad;
                var vPrecio = _cuantos.Precio;

                // Only a confirmed dialog changes the row; when it is cancelled, the row is still
                // saved and the total is still rebuilt from unchanged values.
                if (_cuantos.Ok)
                {
                    MySource[indice].Cuantos = vCantidad;
                    MySource[indice].PrecioPedido = vPrecio;
                    // For example, 3 units at 12.5 give a line total of 37.5.
                    MySource[indice].Total = vCantidad * (double)vPrecio;
                }

                OnPropertyChanged(nameof(MySource));
                // Clearing the selection lets the same row be picked again; this raises
                // SelectionChanged with an empty selection, which returns early.
                Cole.SelectedItem = null;
                Application.Current.ModalPopping -= Regreso;
                App.SQLiteDB.Actualiza(MySource[indice].Codigo, MySource[indice].Cuantos, MySource[indice].PrecioPedido);

                // The total is rebuilt from every line instead of being adjusted, so it always
                // matches the collection.
                GTotal = 0;
                double Precio = 0;
                for (int g = 0; g < MySource.Count; g++)
                {
                    Precio = Convert.ToDouble(MySource[g].PrecioPedido);
                    GTotal = GTotal + (MySource[g].Cuantos * Precio);
                }

                lblTotal.Text = GTotal.ToString("C", CultureInfo.CreateSpecificCulture("en-US"));
            }
        }

        private async void Cole_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Handles the empty selection raised when Regreso clears SelectedItem, so no dialog
            // opens then.
            if (e.CurrentSelection.Count == 0)
            {
                return;
            }

            var producto = e.CurrentSelection.FirstOrDefault() as clsInventario;
            // Finds the row by reference in a copied list; if ItemsSource is not a list of
            // inventory rows, this gives -1.
            indice = (Cole.ItemsSource as IEnumerable<clsInventario>)?.ToList().IndexOf(producto) ?? -1;
            // Subscribed on every selection. It is removed only inside Regreso, and only when the
            // popped modal is this _cuantos.
            Application.Current.ModalPopping += Regreso;

            // PrecioPedido is filled when loading and kept by Regreso, so the dialog opens with the
            // order price, not a list price.
            _cuantos = new Cuantos(producto.Codigo, producto.Descripcion, producto.PrecioPedido, producto.Existencia, producto.Cuantos);
            await Navigation.PushModalAsync(_cuantos);
        }

        /// <summary>
        /// Order is registered only with a nonzero total and a chosen payment form, and with cash
        /// only for the counter customer.
        /// </summary>
        private async void btnAceptar_Clicked(object sender, EventArgs e)
        {
            if (GTotal == 0)
            {
                return;
            }

            if (opcionPicker == -1)
            {
                await DisplayAlert("Mensaje", "No has especificado la forma de pago.", "ok");
                return;
            }

            if (ClaveCliente == "MOSTR")
            {
                if (opcionPicker != 0)
                {
                    await DisplayAlert("Mensaje", "No puedes hacer una venta a crédito, consignación o regalo al cliente MOSTR.", "ok");
                    return;
                }
            }

            if (await DisplayAlert("Mensaje", "¿Deseas registrar el pedido?", "Si", "No"))
            {
                // The folio comes from Preferences with a default of "1"; Int64.Parse throws if
                // the stored text is not numeric.
                string vFolio = Essentials.Preferences.Get("FOLIO", "1");
                long Folio = Int64.Parse(vFolio);

                clsPedido Pedido = new clsPedido();
                Pedido.Folio = Folio;
                Pedido.Clave = ClaveCliente;
                Pedido.Cliente = lblNombreCliente.Text;
                Pedido.Fecha = DateTime.Now;
                Pedido.Total = GTotal;
                Pedido.Sincronizado = false;
                Pedido.Corte = Corte;
                Pedido.Status = "A";
                Pedido.Devoluciones = 0;

                // CRED and CONS leave the full total as an unpaid balance, while CONT and REG
                // close with zero balance and count as paid.
                switch (opcionPicker)
                {
                    case 0:
                        Pedido.FP = "CONT";
                        Pedido.Saldo = 0;
                        Pedido.Pagada = true;
                        break;
                    case 1:
                        Pedido.FP = "CRED";
                        Pedido.Saldo = GTotal;
                        Pedido.Pagada = false;
                        break;
                    case 2:
                        Pedido.FP = "CONS";
                        Pedido.Saldo = GTotal;
                        Pedido.Pagada = false;
                        break;
                    case 3:
                        Pedido.FP = "REG";
                        Pedido.Saldo = 0;
                        Pedido.Pagada = true;
                        break;
                }

                // The next folio is saved before any insert, so this folio is spent even if a
                // later step stops.
                long nFolio = Folio + 1;
                Essentials.Preferences.Set("FOLIO", nFolio.ToString());

                await App.SQLiteDB.InsertaPedido(Pedido);
                List<clsInventario> vProducto;
                // Details are read again from the database instead of from MySource, so they
                // reflect what Actualiza and QuitaPartida stored.
                vProducto = await App.SQLiteDB.GetInventario(true);
                if (vProducto != null)
                {
                    foreach (var Temp in vProducto)
                    {
                        clsDetalle Detalle = new clsDetalle();
                        Detalle.Total = Temp.Total;
                        Detalle.Cantidad = Temp.Cuantos;
                        Detalle.Codigo = Temp.Codigo;
                        Detalle.Descripcion = Temp.Descripcion;
                        Detalle.IdFolio = Folio;
                        Detalle.Precio = Temp.PrecioPedido;
                        Detalle.Devoluciones = 0;

                        await App.SQLiteDB.InsertaDetalle(Detalle);
                        await App.SQLiteDB.RebajaInventario(Temp.Cuantos, Temp.Codigo);
                    }
                }

                // Only cash orders record an income entry, tagged with the folio.
                if (Pedido.FP == "CONT")
                {
                    await App.SQLiteDB.InsertaIngreso(Folio, GTotal, "Pago " + Folio.ToString(), "CONT");
                }

                // Disabled before the print prompt so the same order can't be registered twice or
                // given another customer.
                btnAceptar.IsEnabled = false;
                btnAyudaClientes.IsEnabled = false;

                if (await DisplayAlert("Mensaje", "¿Deseas imprimir el pedido?", "Si", "No"))
                {
                    // An empty DISPOSITIVO means no printer is set; TIPO "1", the default, prints
                    // the full ticket and any other value prints the basic one.
                    if (Essentials.Preferences.Get("DISPOSITIVO", "") == "")
                    {
                        await DisplayAlert("Mensaje", "No se ha configurado el dispositivo de impresión.", "ok");
                    }
                    else
                    {
                        clsImprimir vImpresion = new clsImprimir();
                        if (Essentials.Preferences.Get("TIPO", "1") == "1")
                        {
                            await vImpresion.Imprimir(Folio, lblNombreCliente.Text, GTotal, Pedido.FP);
                        }
                        else
                        {
                            await vImpresion.ImprimirBasico(Folio, lblNombreCliente.Text, GTotal, Pedido.FP);
                        }
                    }
                }

                // Resets the inventory and the stored customer and payment form so the next order
                // starts from the counter customer.
                await App.SQLiteDB.LiberaInventario();
                Essentials.Preferences.Set("CLIENTE", "MOSTR");
                Essentials.Preferences.Set("NOMBRECLIENTE", "VENTAS MOSTRADOR");
                Essentials.Preferences.Set("FORMA", "CONTADO");

                await DisplayAlert("Mensaje", "Pedido registrado con éxito", "ok");
                // Drops the "Pedido" page from the stack, then closes this modal page.
                ClosePageByName("Pedido");
                await Navigation.PopModalAsync();
            }
        }

        /// <summary>
        /// Compares the runtime type name, removes only the first match and iterates over a copy so
        /// that removing a page doesn't disturb the loop.
        /// </summary>
        public void ClosePageByName(string pageName)
        {
            foreach (var page in Navigation.NavigationStack.ToList())
            {
                if (page.GetType().Name == pageName)
                {
                    Navigation.RemovePage(page);
                    return;
                }
            }
        }

        private async void btnAyudaClientes_Clicked(object sender, EventArgs e)
        {
            // Subscribed before pushing; HandleModalPopping removes itself only when this customer
            // page is the one popped.
            Application.Current.ModalPopping += HandleModalPopping;
            _myModalPage = new AyudaClientes(ClaveCliente, lblNombreCliente.Text);
            await Navigation.PushModalAsync(_myModalPage);
        }

        /// <summary>
        /// The chosen key and name go to the field, the label and Preferences, so the constructor
        /// finds them again next time.
        /// </summary>
        private void HandleModalPopping(object sender, ModalPoppingEventArgs e)
        {
            if (e.Modal == _myModalPage)
            {
                ClaveCliente = _myModalPage.Clave;
                lblNombreCliente.Text = _myModalPage.Nombre;
                Essentials.Preferences.Set("CLIENTE", ClaveCliente);
                Essentials.Preferences.Set("NOMBRECLIENTE", lblNombreCliente.Text);
                Application.Current.ModalPopping -= HandleModalPopping;
            }
        }

        /// <summary>
        /// The line is deleted from the database by code and from the collection, then the total is
        /// rebuilt from the remaining lines.
        /// </summary>
        private void SwipeItem_Invoked(object sender, EventArgs e)
        {
            clsInventario Producto = (clsInventario)(sender as SwipeItem).BindingContext;
            App.SQLiteDB.QuitaPartida(Producto.Codigo);
            MySource.Remove(Producto);
            GTotal = 0;
            double Precio = 0;
            for (int g = 0; g < MySource.Count; g++)
            {
                Precio = Convert.ToDouble(MySource[g].PrecioPedido);
                GTotal = GTotal + (Precio * MySource[g].Cuantos);
            }

            lblTotal.Text = GTotal.ToString("C", CultureInfo.CreateSpecificCulture("en-US"));
        }

        private void OnPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            // SelectedIndex is -1 when nothing is selected; the picker items must follow the 0 to
            // 3 order used by the switch in btnAceptar_Clicked.
            opcionPicker = picker.SelectedIndex;
        }
    }
}
