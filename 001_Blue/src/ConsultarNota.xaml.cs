/*
 * Shows one order's line items and lets the user reprint it, capture and register returns, and pay
 * off its balance. The constructor labels the page by payment-form code and starts ListaProductos,
 * which copies the stored details into MySource and sums GTotal. Selecting an item opens a
 * Devoluciones modal, and HandleModalPopping writes the captured quantity back into MySource and
 * recomputes TotDev. btnDevolucion_Clicked saves those returns and lowers the balance and total,
 * and btnAbonos_Clicked settles the order. Devoluciones, Abonos and Ok carry the outcome back to
 * whoever opened the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Blue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsultarNota : ContentPage
    {
        /// <summary>
        /// Kept so HandleModalPopping reacts only when this page's own return modal is popped.
        /// </summary>
        private Devoluciones _myModalPage;
        private bool Pagada;
        private double GTotal;
        private long IDFolio;
        private double SaldoTotal;
        /// <summary>
        /// The position comes from Cole.ItemsSource but is applied to MySource, so both must list
        /// the items in the same order.
        /// </summary>
        private int indice;
        private string CodigoSel;
        public ObservableCollection<Modelo.clsDetalle> MySource { get; set; }
        public double Devoluciones { get; set; }
        public double Abonos { get; set; }
        public bool Ok { get; set; }
        private double TotDev;
        /// <summary>
        /// Set once returns are registered, after which Cole_SelectionChanged ignores selections.
        /// </summary>
        private bool HayDev;

        private string FP = "";
        
        public ConsultarNota(long IdFolio, string NombreCliente, string fp, bool Sincronizado, double Saldo)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            IDFolio = IdFolio;
            lblNombreCliente.Text = NombreCliente;
            FP = fp;
            SaldoTotal = Saldo;

            // A code not listed here leaves the form and balance labels as they were. Cash and
            // gift orders hide paying and the balance.
            switch(FP)
            {
                case "CONT":
                    lblForma.Text = "CONTADO";
                    btnAbonos.IsVisible = false;
                    lblSaldo.IsVisible = false;
                    break;
                case "CRED":
                    lblForma.Text = "CREDITO";
                    lblSaldo.Text = "Saldo: "+SaldoTotal.ToString("C", new CultureInfo("en-US"));
                    break;
                case "CONS":
                    lblForma.Text = "CONSIGNADO";
                    lblSaldo.Text = "Saldo: " + SaldoTotal.ToString("C", new CultureInfo("en-US"));
                    break;
                case "REG":
                    lblForma.Text = "REGALOS";
                    btnAbonos.IsVisible = false;
                    lblSaldo.IsVisible = false;
                    break;
            }

            // A zero balance hides paying whatever the form.
            if(SaldoTotal==0.0)
            {
                btnAbonos.IsVisible = false; 
            }    

            // ListaProductos is async void and not awaited, so the constructor returns before the
            // details are loaded.
            ListaProductos();
        }

        public async void ListaProductos()
        {
            List<Modelo.clsDetalle> detalles = await App.SQLiteDB.GetDetalle(IDFolio);
            
            // With no details, MySource stays unset and the total shows $0.00, but the binding
            // context is still set.
            if(detalles != null)
            {
                MySource = new ObservableCollection<Modelo.clsDetalle>();
                foreach (var vobj in detalles)
                {
                    Modelo.clsDetalle obj = new Modelo.clsDetalle();
                    obj.Codigo = vobj.Codigo;
                    obj.Descripcion = vobj.Descripcion;
                    obj.Cantidad = vobj.Cantidad;
                    obj.Total = vobj.Total;
                    obj.Precio = vobj.Precio;
                    // Each row is a fresh copy with returns zeroed, so capture starts from zero
                    // even when stored rows already hold returns.
                    obj.Devoluciones = 0.0;

                    MySource.Add(obj);
                    // GTotal is net of returns already stored. For example, Total 100, 2 returned
                    // at Precio 10 adds 80. GTotal is never reset here, so this runs once per
                    // page.
                    GTotal = GTotal+(vobj.Total-(vobj.Devoluciones*(double)vobj.Precio));
                }
            }
            lblTotal.Text = GTotal.ToString("C", new CultureInfo("en-US"));


            BindingContext = this;
        }

        private async void btnImprimir_Clicked(object sender, EventArgs e)
        {
            var respuesta = await DisplayAlert("Mensaje", "¿Deseas reimprimir el pedido?", "Si", "No");
            if (respuesta)
            {
                clsImprimir objimprime = new clsImprimir();

                // TIPO defaults to "1", the full print format. Any other value prints the basic
                // one.
                if(Preferences.Get("TIPO","1") == "1")
                {
                    await objimprime.Imprimir(IDFolio, lblNombreCliente.Text, GTotal, FP);
                }
                else
                {
                    await objimprime.ImprimirBasico(IDFolio, lblNombreCliente.Text, GTotal, FP);
                } 
            }
        }

        private async void Cole_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.CurrentSelection.Count == 0)
            {
                return;
            }
            // Returns are taken only while the order is not cash, gift or credit, still has a
            // balance and has none registered yet.
            if(lblForma.Text == "CONTADO" || lblForma.Text == "REGALOS" || lblForma.Text == "CREDITO" || SaldoTotal == 0 || HayDev)
            {
                return;
            }

            var obj = e.CurrentSelection.FirstOrDefault() as Modelo.clsDetalle;
            CodigoSel = obj.Codigo;

            indice = Cole.ItemsSource.Cast<Modelo.clsDetalle>().ToList().IndexOf(obj);

            // Subscribed before the push so the pop is caught. The handler unsubscribes itself.
            Application.Current.ModalPopping += HandleModalPopping;
            _myModalPage = new Devoluciones(obj.Codigo, obj.Descripcion, obj.Precio, obj.Cantidad);
            await Navigation.PushModalAsync(_myModalPage);
        }
        private void HandleModalPopping(object sender, ModalPoppingEventArgs e)
        {
            if (e.Modal == _myModalPage)
            {
                // The quantity is read even when the modal is cancelled, but it is applied only
                // when the modal reports Ok.
                double devs = _myModalPage.Cantidad;
                if(_myModalPage.Ok)
                {
                    MySource[indice].Devoluciones = devs;
                    TotalDevoluciones();
                }

                // Raised so bindings on MySource refresh after the item's return count changes.
                OnPropertyChanged("MySource");
                Cole.SelectedItem = null;
                // Removed here so later modal pops don't run this handler again.
                Application.Current.ModalPopping -= HandleModalPopping;

                // Paying is hidden while captured returns are pending, so a cancelled capture with
                // none pending leaves it shown. It shows again once btnDevolucion_Clicked registers
                // them.
                btnAbonos.IsVisible = TotDev == 0;
            }
        }

        private void Totales()
        {
            GTotal = 0;
            foreach(var vobj in MySource)
            {
                double Precio = (double)vobj.Precio;
                GTotal = GTotal + (vobj.Devoluciones * Precio);
            }   
            lblTotal.Text = GTotal.ToString("C", new CultureInfo("en-US"));
        }

        private void TotalDevoluciones()
        {
            // The sum restarts from zero on each call. For example, 3 at 10 plus 1 at 25.50 gives
            // 55.50, and the frame shows only when the sum is above zero.
            TotDev = 0;
            foreach (var vobj in MySource)
            {
                if (vobj.Devoluciones > 0)
                {
                    double Precio = (double)vobj.Precio;
                    TotDev = TotDev + (vobj.Devoluciones * Precio);
                }
            }

            lblTotalDevolucion.Text = TotDev.ToString("C", new CultureInfo("en-US"));

            if (TotDev > 0)
            {
                fraDevs.IsVisible = true;
            }
            else
            {
                fraDevs.IsVisible = false;
            }
        }

        private async void btnDevolucion_Clicked(object sender, EventArgs e)
        {
            var respuesta = await DisplayAlert("Mensaje", "¿Deseas registrar las devoluciones capturadas?", "Si", "No");
            if(respuesta)
            {
                // The order-level amount is recorded first, then one entry for each item with
                // returns.
                App.SQLiteDB.RealizaDevolucion(IDFolio,TotDev);
                foreach (var obj in MySource)
                {
                    if (obj.Devoluciones > 0)
                    {
                        App.SQLiteDB.RealizaDevolucionPartida(IDFolio, obj.Codigo, obj.Devoluciones);
                    }
                }
                await DisplayAlert("Mensaje", "Devoluciones registradas con éxito.", "ok");
                Devoluciones = TotDev;
                // Both the balance and GTotal drop by TotDev, and the total label shows the new
                // balance. For example, a 500 balance less 55.50 shows 444.50.
                SaldoTotal = SaldoTotal - TotDev;
                GTotal = GTotal - TotDev;
                Ok = true;
                lblSaldo.Text = "Saldo: " + SaldoTotal.ToString("C", new CultureInfo("en-US"));
                lblTotal.Text = SaldoTotal.ToString("C", new CultureInfo("en-US"));
                btnDevolucion.IsVisible = false;
                // Paying is shown again and the return button hidden, and HayDev stops any further
                // capture.
                btnAbonos.IsVisible = true;
                HayDev = true;
            }
        }

        private async void btnAbonos_Clicked(object sender, EventArgs e)
        {
            var respuesta = await DisplayAlert("Mensaje", "¿Deseas realizar el pago total del pedido.?", "Si", "No");
            if (respuesta)
            {
                // The document is marked paid before any income entry is logged.
                App.SQLiteDB.SaldaDocumento(IDFolio);

                if(lblForma.Text == "CONSIGNADO")
                {
                    // Only consignment orders log an income entry. The amount logged is GTotal,
                    // the total as computed on load less the returns registered since.
                    await App.SQLiteDB.InsertaIngreso(IDFolio, GTotal, "Pago "+IDFolio.ToString(), FP);
                }
                

                // The amount reported back to the caller is the same GTotal that was logged, or
                // would have been logged, as income.
                Abonos = GTotal;
                Ok = true;
                btnAbonos.IsVisible = false;
                await DisplayAlert("Mensaje", "Pedido saldado con éxito.", "ok");
                lblSaldo.Text = "Saldo: $0.00";
                // A settled order takes no more returns (see Cole_SelectionChanged).
                SaldoTotal = 0;
            }
        }
    }
}
