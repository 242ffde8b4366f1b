/*
 * Cash-closing page that sums stored income totals over a chosen date range, split by three type
 * codes, and shows each subtotal and their grand total as currency. Filtering runs one query per
 * code and adds up the Total field of each returned record. The close button only shows a yes/no
 * prompt.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Blue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CorteCaja : ContentPage
    {
        public CorteCaja()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        private async void btnFiltrar_Clicked(object sender, EventArgs e)
        {
            DateTime FechaI = txtPeriodoI.Date;
            DateTime FechaF = txtPeriodoF.Date;

            double Cont = 0.0;
            double Cred = 0.0;
            double Cons = 0.0;

            // The three codes are fetched and awaited one after another, so each query finishes
            // before the next starts.
            var contado = await App.SQLiteDB.GetIngresosFecha(FechaI, FechaF, "CONT");
            foreach (var ingreso in contado)
            {
                Cont = Cont + ingreso.Total;
            }

            var credito = await App.SQLiteDB.GetIngresosFecha(FechaI, FechaF, "CRED");
            foreach (var ingreso in credito)
            {
                Cred = Cred + ingreso.Total;
            }

            var consignado = await App.SQLiteDB.GetIngresosFecha(FechaI, FechaF, "CONS");
            foreach (var ingreso in consignado)
            {
                Cons = Cons + ingreso.Total;
            }

            // Fixed en-US culture keeps dollar formatting whatever the device locale, so 1234.5
            // shows as $1,234.50.
            lblContado.Text = Cont.ToString("C", new CultureInfo("en-US"));
            lblCredito.Text = Cred.ToString("C", new CultureInfo("en-US"));
            lblConsignado.Text = Cons.ToString("C", new CultureInfo("en-US"));

            // The grand total is added from the three subtotals rather than queried.
            double Total = Cont + Cred + Cons;
            lblTotal.Text = Total.ToString("C", new CultureInfo("en-US"));

        }

        private async void btnCorte_Clicked(object sender, EventArgs e)
        {
            await DisplayAlert("Mensaje", "¿Deseas realizar el corte de caja?", "Si", "No");
        }
    }
}
