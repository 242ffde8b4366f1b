/*
 * Loads one document's line items from clsServicio, shows copies of them in a bound list and sums
 * quantity times cost into a currency total. The constructor starts this load without awaiting it.
 * After the user confirms, the accept button fetches the items again and passes each item's
 * quantity and code to App.SQLiteDB.AñadeExistencia, then disables itself.
 */
using Blue.Modelo;
using Blue.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Blue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListadoPartidas : ContentPage
    {
        public ObservableCollection<clsDoctosPart> MySource { get; private set; }
        private long IDDocto;
        private double Total;

        public ListadoPartidas(long iDDocto)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            IDDocto = iDDocto;
            // Runs as async void, so the constructor returns before the items arrive and nothing
            // awaits its exceptions.
            CargaPartidas();
        }

        private async void CargaPartidas()
        {
            // Reset so a repeated load does not add to an old sum.
            Total = 0;
            clsServicio funcionesPartidas = new clsServicio();
            List<clsDoctosPart> Partidas = await funcionesPartidas.MostrarPartidas(IDDocto);

            MySource = new ObservableCollection<clsDoctosPart>();
            foreach (clsDoctosPart Partida in Partidas)
            {
                clsDoctosPart NuevaPartida = new clsDoctosPart();

                NuevaPartida.Codigo = Partida.Codigo;
                NuevaPartida.Descripcion = Partida.Descripcion;
                NuevaPartida.Cantidad = Partida.Cantidad;
                NuevaPartida.Costo = Partida.Costo;
                NuevaPartida.Observaciones = Partida.Observaciones;
                NuevaPartida.Precio1 = Partida.Precio1;
                MySource.Add(NuevaPartida);
                // The sum uses Costo, not Precio1: a quantity of 3 at a cost of 12.50 adds 37.50.
                Total += (Partida.Cantidad * (double)Partida.Costo);
            }
            lblTotal.Text = Total.ToString("C2");
            // Set only after MySource is filled, because MySource raises no change notice and the
            // bindings read it once here.
            BindingContext = this;

        }

        private async void btnAceptar_Clicked(object sender, EventArgs e)
        {
            var Mensaje = await DisplayAlert("Mensaje", "¿Deseas cargar el inventario del traspaso?", "Si", "No");
            if (Mensaje)
            {
                clsServicio funcionesPartidas = new clsServicio();
                // Fetched again, so the stock update uses the server's current items and not the
                // copies shown in the list.
                List<clsDoctosPart> Partidas = await funcionesPartidas.MostrarPartidas(IDDocto);

                foreach (clsDoctosPart Partida in Partidas)
                {
                    // Items are applied one at a time, in order. If one call fails, the earlier
                    // items stay applied and the button stays enabled.
                    await App.SQLiteDB.AñadeExistencia(Partida.Cantidad, Partida.Codigo);
                }
                await DisplayAlert("Mensaje", "Documento cargado con éxito.", "ok");
                btnAceptar.IsEnabled = false;
            }
        }
    }
}
