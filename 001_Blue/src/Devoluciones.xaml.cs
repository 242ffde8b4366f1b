/*
 * Shows a modal page where the user enters how many pieces of an item to return and at what price.
 * The caller reads the outcome from the Cantidad, Precio and Ok properties after the page closes.
 * Enter in the price entry moves focus to quantity. The accept button checks the quantity against
 * the original count, parses the price, and closes the page only when the price parses.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Blue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Devoluciones : ContentPage
    {
        /// <summary>
        /// Quantity passed to the constructor; the accepted return may not exceed it.
        /// </summary>
        private double CantOriginal;
        public double Cantidad { get; set; }
        public decimal Precio { get; set; }
        /// <summary>
        /// Stays false unless the accept button gets a valid quantity and price.
        /// </summary>
        public bool Ok { get; set; }

        public Devoluciones(
                            string Codigo,
                            string Descripcion,
                            decimal Precio,
                            double Cantidad
                          )
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            CantOriginal = Cantidad;
            lblCantidad.Text = "Pzas:" + Cantidad.ToString();
            lblDescrpcion.Text = Descripcion;
            lblCodigo.Text = Codigo;
            // N2 formats with group separators and two decimals in the current culture, so 1234.5
            // becomes 1,234.50 under en-US. The later parses use NumberStyles.Currency, which
            // accepts those separators.
            txtPrecio.Text = Precio.ToString("N2");
            txtCantidad.Text = "0";
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            txtCantidad.Focus();
        }

        async void PopThisPage()
        {
            Cantidad = Double.Parse(txtCantidad.Text);
            await Application.Current.MainPage.Navigation.PopModalAsync();
        }
        void txtPrecio_Focused(object sender, FocusEventArgs e)
        {
            var entry = sender as Entry;

            // Selecciona todo el texto.
            if (entry != null)
            {
                entry.CursorPosition = 0;
                entry.SelectionLength = entry.Text?.Length ?? 0;
            }
        }
        void txtPrecio_Completed(object sender, EventArgs e)
        {
            txtCantidad.Focus();

        }
        void txtCantidad_Completed(object sender, EventArgs e)
        {
            // Stores the parsed values without checking them against the original quantity and
            // without closing the page.
            if (String.IsNullOrEmpty(txtCantidad.Text))
                return;
            if (!Double.TryParse(txtCantidad.Text, out double cantidad))
                return;
            Cantidad = cantidad;
            double result;
            Double.TryParse(txtPrecio.Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out result);
            Precio = (decimal)result;

        }
        async void btnAceptar_Clicked(System.Object sender, System.EventArgs e)
        {
            if (String.IsNullOrEmpty(txtCantidad.Text))
                return;
            // Text that is not a number, such as a lone "-", leaves the page open.
            if (!Double.TryParse(txtCantidad.Text, out double cantidad))
                return;
            Cantidad = cantidad;
            // With an original of 5, entering 6 shows the alert and keeps the page open, while 5
            // or less continues.
            if (Cantidad > CantOriginal)
            {
                await DisplayAlert("Mensaje", "La devolución no puede ser mayor que la cantidad solicitada.", "ok");
                return;
            }
            double result;
            bool ok = Double.TryParse(txtPrecio.Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out result);
            // An unparsable price leaves result at 0, so Precio becomes 0, but the page stays open
            // because ok is false.
            Precio = (decimal)result;
            if (ok)
            {
                Ok = true;
                await Application.Current.MainPage.Navigation.PopModalAsync();
            }
        }
    }
}
