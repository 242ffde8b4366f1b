/*
 * A modal page that shows one item's code, description, price and stock, and lets the user edit
 * the quantity and price. The constructor fills the fields and disables input when stock is zero
 * or less, and OnAppearing puts the cursor in the quantity. Completing the quantity entry and
 * tapping the button run the same checks: the quantity must be numeric and not above stock, and
 * the price must parse as currency in the current culture. On success they set Ok, save through
 * App.SQLiteDB.Actualiza keyed by the shown code, and close the page. Callers should test Ok,
 * since Cantidad and Precio can be set even when the input is rejected.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Globalization;



namespace Blue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Cuantos : ContentPage
    {
        public double Cantidad { get; set; }
        public decimal Precio { get; set; }
        /// <summary>
        /// The stock passed in, used as the upper bound for an accepted quantity; a quantity equal
        /// to stock passes.
        /// </summary>
        private double Exist;
        public bool Ok { get; set; }
        public Cuantos(string Codigo, string Descripcion, decimal Precio1, double Existencia, double Cantidad)
        {
            InitializeComponent();
            SetValue(NavigationPage.HasNavigationBarProperty, false);
            Exist = Existencia;
            this.lblDescrpcion.Text = Descripcion;
            this.lblCodigo.Text = Codigo;
            // "N2" adds group separators, so 1234.5 shows as "1,234.50" in en-US; this is why the
            // price is read back with NumberStyles.Currency.
            this.txtPrecio.Text = Precio1.ToString("N2");
            this.lblExistencia.Text = Existencia.ToString("0");
            this.txtCantidad.Text = Cantidad.ToString();
            // With stock at zero or below, quantity entry and the button are both disabled.
            if (Existencia <= 0)
            {
                txtCantidad.IsEnabled = false;
                btnAceptar.IsEnabled = false;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            txtCantidad.Focus();
        }

        private async void PopThisPage()
        {
            Cantidad = double.Parse(this.txtCantidad.Text);
            await Application.Current.MainPage.Navigation.PopModalAsync();
        }

        private void txtPrecio_Focused(object sender, FocusEventArgs e)
        {
            var entry = sender as Entry;
            if (entry != null)
            {
                // Selecting all the text lets typing replace the price; a null Text gives a
                // selection length of 0.
                entry.CursorPosition = 0;
                entry.SelectionLength = entry.Text?.Length ?? 0;
            }
        }

        private void txtPrecio_Completed(object sender, EventArgs e)
        {
            txtCantidad.Focus();
        }

        private async void txtCantidad_Completed(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.txtCantidad.Text))
                return;
            // Text that is not a number, such as a lone "-", leaves the page open.
            if (!double.TryParse(this.txtCantidad.Text, out double cantidad))
                return;
            Cantidad = cantidad;
            // As with the button, a quantity above stock leaves the page open.
            if (Cantidad > Exist)
                return;
            
            bool isDoubleConverted = double.TryParse(this.txtPrecio.Text,
               NumberStyles.Currency,
               CultureInfo.CurrentCulture,
               out double valor);

            // If parsing fails, valor is 0, so Precio becomes 0 while the page stays open.
            Precio = (decimal) valor;
            
            if (isDoubleConverted)
            { 
                Ok = true;
                App.SQLiteDB.Actualiza(this.lblCodigo.Text, Cantidad, Precio);
                await Application.Current.MainPage.Navigation.PopModalAsync();
            }

        }

        private async void btnAceptar_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.txtCantidad.Text))
                return;
            // Only the button checks for an empty price first; the Completed path relies on
            // TryParse failing instead.
            if(string.IsNullOrEmpty(this.txtPrecio.Text))
                return;
            if (!double.TryParse(this.txtCantidad.Text, out double cantidad))
                return;
            Cantidad = cantidad;
            if (Cantidad > Exist)
            {
                return;
            }
            
            bool isDoubleConverted = double.TryParse(this.txtPrecio.Text,
               NumberStyles.Currency,
               CultureInfo.CurrentCulture,
               out double valor);

            Precio = (decimal)valor;

            if (isDoubleConverted)
            {
                Ok = true;
                App.SQLiteDB.Actualiza(this.lblCodigo.Text, Cantidad, Precio);
                await Application.Current.MainPage.Navigation.PopModalAsync();
            }

        }

    }
}
