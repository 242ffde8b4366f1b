/*
 * Loads clsPedido records from App.SQLiteDB for the date range in txtPeriodoI and txtPeriodoF,
 * copies them into MySource and shows their summed Total as US-dollar currency in lblTotal. The
 * filter button queries again using the dates, the payment-form code chosen in the picker and the
 * customer key chosen on the AyudaClientes modal. Tapping a row opens ConsultarNota, and when it
 * closes the row's Saldo is reduced by the returns and payments that page reports. Each modal
 * returns its results through Application.Current.ModalPopping: the page subscribes just before
 * pushing and unsubscribes once its own modal closes.
 */
using Blue.Modelo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Blue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Consultas2 : ContentPage
    {
        /// <summary>
        /// Starts empty, so a filter tapped before the first load finishes has a list to fill.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<clsPedido> MySource { get; set; } = new System.Collections.ObjectModel.ObservableCollection<clsPedido>();
        /// <summary>
        /// Kept so HandleModalPopping can tell its own modal apart from others and read that
        /// modal's results.
        /// </summary>
        private ConsultarNota _myModalPage;
        private AyudaClientes _myModalPageAC;
        /// <summary>
        /// Stays empty until a customer is picked and is sent unchanged to GetPedidosFiltro.
        /// </summary>
        private String ClaveCliente = "";
        /// <summary>
        /// A value of -1 means nothing has been picked yet, so the switch's default branch leaves
        /// the payment-form code empty.
        /// </summary>
        private int opcionPicker = -1;
        /// <summary>
        /// Position of the tapped row. It is later used as an index into MySource, so the list view
        /// and MySource must keep rows in the same order.
        /// </summary>
        private Int32 indice = 0;

        public Consultas2()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // The constructor does not wait for this async void call, so the page can appear
            // before its rows load.
            ListaPedidos();
        }

        /// <summary>
        /// Each record is copied field by field while Total is summed. For example, totals of 100.5
        /// and 20 give "$120.50". If the query returns null, MySource is left as it was and the
        /// label shows $0.00.
        /// </summary>
        private async void ListaPedidos()
        {
            DateTime fDel = txtPeriodoI.Date;
            DateTime fAl = txtPeriodoF.Date;
            Double Total = 0;
            List<clsPedido> pedidos = await App.SQLiteDB.GetPedidosFecha(fDel, fAl);
            if (pedidos != null)
            {
                // A new collection replaces the old one. The auto-property setter raises no change
                // event, so the BindingContext assignment after the loop is what hands it to the
                // bindings.
                MySource = new System.Collections.ObjectModel.ObservableCollection<clsPedido>();
                foreach (clsPedido p in pedidos)
                {
                    clsPedido pedido = new clsPedido();
                    pedido.Clave = p.Clave;
                    pedido.Cliente = p.Cliente;
                    pedido.Corte = p.Corte;
                    pedido.Fecha = p.Fecha;
                    pedido.Folio = p.Folio;
                    pedido.Sincronizado = p.Sincronizado;
                    pedido.Total = p.Total;
                    pedido.Status = p.Status;
                    pedido.FP = p.FP;
                    pedido.Saldo = p.Saldo;
                    Total += p.Total;
                    MySource.Add(pedido);
                }
                this.BindingContext = this;
            }
            lblTotal.Text = Total.ToString("C", new CultureInfo("en-US"));
        }

        private async void Cole_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting SelectedItem to null at the end of this handler fires the event again with
            // an empty selection, and this return skips that second call.
            if (e.CurrentSelection.Count == 0)
            {
                return;
            }

            var currentSelection = e.CurrentSelection;
            var selectedEmployee = currentSelection.FirstOrDefault() as clsPedido;
            var selectedE = currentSelection.FirstOrDefault();

            // The handler is subscribed before the push so that it is already listening when the
            // modal closes.
            Application.Current.ModalPopping += HandleModalPopping;

            indice = EnumerableExtensions.IndexOf(Cole.ItemsSource.Cast<clsPedido>().ToList(), selectedE);

            _myModalPage = new ConsultarNota(selectedEmployee.Folio, selectedEmployee.Cliente, selectedEmployee.FP, selectedEmployee.Sincronizado, selectedEmployee.Saldo);

            await Navigation.PushModalAsync(_myModalPage);

            // Clearing the selection lets the same row be tapped again.
            Cole.SelectedItem = null;

        }

        /// <summary>
        /// Pops of other modals are ignored. For example, a Saldo of 500 with 50 in Devoluciones
        /// and 100 in Abonos becomes 350.
        /// </summary>
        private void HandleModalPopping(object sender, ModalPoppingEventArgs e)
        {
            if (e.Modal == _myModalPage)
            {
                bool estado = _myModalPage.Ok;
                Double devoluciones = _myModalPage.Devoluciones;
                Double abonos = _myModalPage.Abonos;

                MySource[indice].Devoluciones = devoluciones;
                MySource[indice].Saldo = MySource[indice].Saldo - devoluciones - abonos;

                OnPropertyChanged("MySource");

                Cole.SelectedItem = null;
                // The handler unsubscribes here, so it runs only once for each tap.
                Application.Current.ModalPopping -= HandleModalPopping;
            }
        }

        private async void btnFiltrar_Clicked(object sender, EventArgs e)
        {
            DateTime fDel = txtPeriodoI.Date;
            DateTime fAl = txtPeriodoF.Date;
            String Fp = "";
            // Cases 0 to 3 follow the picker's item order. Case 4 and an unset picker both send an
            // empty code.
            switch (opcionPicker)
            {
                case 0:
                    Fp = "CONT";
                    break;
                case 1:
                    Fp = "CRED";
                    break;
                case 2:
                    Fp = "CONS";
                    break;
                case 3:
                    Fp = "REG";
                    break;
                case 4:
                    Fp = "";
                    break;
                default:
                    break;
            }
            Double Total = 0;
            // The collection is cleared in place, so the bound list empties at once. If the query
            // returns null, the list stays empty and the total shows $0.00.
            MySource.Clear();
            List<clsPedido> pedidos = await App.SQLiteDB.GetPedidosFiltro( fDel,  fAl,  ClaveCliente,  Fp);
            if (pedidos != null)
            {
                foreach (clsPedido p in pedidos)
                {
                    clsPedido pedido = new clsPedido();
                    pedido.Clave = p.Clave;
                    pedido.Cliente = p.Cliente;
                    pedido.Corte = p.Corte;
                    pedido.Fecha = p.Fecha;
                    pedido.Folio = p.Folio;
                    pedido.Sincronizado = p.Sincronizado;
                    pedido.Total = p.Total;
                    pedido.Status = p.Status;
                    pedido.FP = p.FP;
                    pedido.Saldo = p.Saldo;
                    Total += p.Total;
                    MySource.Add(pedido);
                }
                this.BindingContext = this;
            }
            lblTotal.Text = Total.ToString("C", new CultureInfo("en-US"));
        }

        void OnPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            // The index is only stored here and takes effect on the next tap of the filter button.
            opcionPicker = picker.SelectedIndex;
        }

        private async void btnAyudaClientes_Clicked(object sender, EventArgs e)
        {
            Application.Current.ModalPopping += HandleModalPoppingAC;

            _myModalPageAC = new AyudaClientes(ClaveCliente, lblNombreCliente.Text);

            await Navigation.PushModalAsync(_myModalPageAC);
        }

        private void HandleModalPoppingAC(object sender, ModalPoppingEventArgs e)
        {
            if (e.Modal == _myModalPageAC)
            {
                // The chosen key is kept for the next filter, and the chosen name is shown in
                // lblNombreCliente.
                ClaveCliente = _myModalPageAC.Clave;
                lblNombreCliente.Text = _myModalPageAC.Nombre;
                Application.Current.ModalPopping -= HandleModalPoppingAC;
            }
        }
    }

}
