using System;
using System.Linq;
using System.Collections.ObjectModel;

using Xamarin.Forms;

using Blue.Modelo;
using Blue.Services;

using Acr.UserDialogs;

namespace Blue
{
    public partial class ListadoTraspasos : ContentPage
    {
        /// <summary>
        /// Rebuilt on every load; the grid only sees the new collection because its change is
        /// raised after it is filled, since the property raises no change notification itself.
        /// </summary>
        public ObservableCollection<clsDoctosCab> MySource { get; private set; }

        public ListadoTraspasos()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        private void btnFiltrar_Clicked(object sender, EventArgs e)
        {
            
            CargaTraspasos();

        }

        async void CargaTraspasos()
        {
            string periodoI;

            // The service receives the chosen date as yyyyMMdd text, e.g. 29 Nov 2020 becomes
            // "20201129".
            periodoI = txtPeriodoI.Date.ToString("yyyyMMdd");

            UserDialogs.Instance.ShowLoading("Descargando traspasos.");

            clsServicio servicio = new clsServicio();

            var traspasos = await servicio.MostrarTraspasos(periodoI);

            // A fresh collection per load, so results from an earlier date never mix with the new
            // ones.
            MySource = new ObservableCollection<clsDoctosCab>();

                foreach (clsDoctosCab item in traspasos)
                {
                    clsDoctosCab TrasLoc = new clsDoctosCab();
                    TrasLoc.Folio = item.Folio;
                    TrasLoc.Fecha = item.Fecha;
                    TrasLoc.IDDocto = item.IDDocto;
                    TrasLoc.Total = item.Total;
                    TrasLoc.Observaciones = item.Observaciones;
                    MySource.Add(TrasLoc);
                }

            // Raising the change makes {Binding MySource} re-read the property and pick up the new
            // instance.
            BindingContext = this;
            OnPropertyChanged(nameof(MySource));

            UserDialogs.Instance.HideLoading();

        }

        private async void Cole_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes also fire when the selection is cleared; an empty selection opens
            // nothing.
            if (e.CurrentSelection.Count == 0)
            {
                return;
            }

            var modTraspaso = (clsDoctosCab)e.CurrentSelection.FirstOrDefault();

            long IDDocto = modTraspaso.IDDocto;

            await Navigation.PushAsync(new ListadoPartidas(IDDocto));

            // Clearing the selection lets the same document be tapped again after going back.
            Cole.SelectedItem = null;
        }

    }
}
