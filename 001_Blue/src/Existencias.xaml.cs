/*
 * A Xamarin.Forms page that shows a product's code, description and stock, reads a quantity typed
 * by the user, saves it with App.SQLiteDB.EditaExistencia and closes itself. Pressing Enter in the
 * entry and tapping the accept button run the same steps, setting the public Cantidad and Ok
 * properties before the page is popped.
 */
using System;

using Xamarin.Forms;

using Xamarin.Forms.Xaml;

 

namespace Blue

{

    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class Existencias : ContentPage

    {



        public double Cantidad { get; set; }

        public bool Ok { get; set; }

        double Exist;

        public Existencias(string Codigo, string Descripcion, double Existencia)

        {

            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            Exist = Existencia;

            lblDescrpcion.Text = Descripcion;

            lblCodigo.Text = Codigo;

            // The "0" format rounds to a whole number, so a stock of 12.6 is shown as "13".
            lblExistencia.Text = Existencia.ToString("0");

        }



        protected override void OnAppearing()

        {

            base.OnAppearing();

            // Focusing the entry on each appearance lets the quantity be typed at once.
            this.txtCantidad.Focus();

        }



        private async void txtCantidad_Completed(object sender, EventArgs e)

        {

            if (string.IsNullOrEmpty(this.txtCantidad.Text)) return;

            // Empty or non-numeric text returns early, so nothing is saved and the page stays
            // open; the parsing uses the current culture.
            if (!double.TryParse(this.txtCantidad.Text, out double cantidad)) return;

            this.Cantidad = cantidad;

            Ok = true;

            // The product code is taken from the label, which holds the Codigo passed to the
            // constructor.
            App.SQLiteDB.EditaExistencia(lblCodigo.Text, Cantidad);

            // Popping the modal stack of Application.Current.MainPage closes the top modal page
            // there.
            await Application.Current.MainPage.Navigation.PopModalAsync();

        }



        /// <summary>
        /// Does the same as txtCantidad_Completed, so the button and the Enter key give the same
        /// result.
        /// </summary>
        private async void btnAceptar_Clicked(object sender, EventArgs e)

        {

            if (string.IsNullOrEmpty(this.txtCantidad.Text)) return;

            if (!double.TryParse(this.txtCantidad.Text, out double cantidad)) return;

            this.Cantidad = cantidad;

            Ok = true;

            App.SQLiteDB.EditaExistencia(lblCodigo.Text, Cantidad);

            await Application.Current.MainPage.Navigation.PopModalAsync();

        }

    }

}
