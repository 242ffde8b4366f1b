using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Blue.Services;
using Blue.Modelo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Newtonsoft.Json;

namespace Blue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Sincronizar : ContentPage
    {
        public ObservableCollection<clsInventario> MySource { get; private set; }

        HttpClient cliente = new HttpClient();

        /// <summary>
        /// Constructor de la clase Sincronizar.
        /// </summary>
        public Sincronizar()
        {                        
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);            
            // The stored address is only placed in the entry. The sync buttons stay disabled until
            // "Probar IP" succeeds, even if the address was already tested before.
            txtDireccionIP.Text = Preferences.Get("DIRECCIONIP", "");
        }

        /// <summary>
        /// Función que se utiliza para cargar los clientes desde el servidor.
        /// <param name="sender">Evento normal del formulario</param>
        /// <param name="e">Evento normal del formulario</param>
        /// </summary>
        private async void btnDescargarClientes_Clicked(object sender, EventArgs e)
        {
            bool answer = await DisplayAlert("Mensaje", "¿Deseas descargar los clientes desde el servidor?", "Si", "No");

            if (answer == true)
            {
                // CargaClientes is async void and is not awaited, so this handler returns as soon
                // as the download starts. An exception inside it is not caught here.
                CargaClientes();
            }            
        }

        /// <summary>
        /// Función que se utiliza para probar el IP del servidor.
        /// <param name="sender">Evento normal del formulario</param>
        /// <param name="e">Evento normal del formulario</param>
        /// </summary>
        private void btnProbarIP_Clicked(object sender, EventArgs e)
        {            
            ProbarIP(txtDireccionIP.Text);
        }

        /// <summary>
        /// Función que se utiliza para cargar los clientes desde el servidor.
        /// </summary>
        private async void CargaClientes()
        {
            // The loading dialog is hidden once the download is back, before the progress dialog
            // and the final alert are shown.
            UserDialogs.Instance.ShowLoading("Descargando clientes.");

            clsServicio servicio = new clsServicio();

            List<clsClientes> Lista = await servicio.LlenaClientes();

            UserDialogs.Instance.HideLoading();

            int total = Lista.Count();

            // The local clients are deleted only when the server returned at least one client. An
            // empty download keeps the existing data, and the loop below inserts nothing.
            if (total > 0)
            {
                await App.SQLiteDB.EliminaClientes();
            }

            using (var dialog = Acr.UserDialogs.UserDialogs.Instance.Progress("Actualizando clientes.", null, null, true))
            {
                for (var i = 0; i < Lista.Count(); i++)
                {
                    {
                        clsClientes row = Lista.ElementAt(i);

                        clsClientes item = new clsClientes
                        {
                            Clave = row.Clave,
                            Nombre = row.Nombre
                            ,Saldo = row.Saldo
                        };

                        if (i > 0)
                        {
                            // Progress is an integer percentage, and the multiplication comes
                            // before the division so it does not truncate to zero. For example, i
                            // = 37 with total = 150 gives 3700 / 150 = 24. It is skipped at i = 0,
                            // and the last value is below 100.
                            dialog.PercentComplete = i * 100 / total;
                        }

                        await App.SQLiteDB.InsertaCliente(item);
                    }
                }
            }

            await DisplayAlert("Mensaje", "Clientes descargados con éxito.", "ok");
            // The button stays disabled until the page is created again and the address is tested
            // again. This keeps the same download from being run twice.
            btnDescargarClientes.IsEnabled = false;
        }

        private void btnDescargarTraspaso_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ListadoTraspasos());
        }

        private void btnCorte_Clicked(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// Función que se utiliza para cargar el inventario desde el servidor.
        /// <param name="sender">Evento normal del formulario</param>
        /// <param name="e">Evento normal del formulario</param>
        /// </summary>
        private async void btnDescargarInventario_Clicked(object sender, EventArgs e)
        {
            bool answer = await DisplayAlert("Mensaje", "¿Deseas descargar el inventario del servidor?", "Si", "No");                        

            if (answer == true)
            {
                CargarProductos();                
            }
        }

        /// <summary>
        /// Función que se utiliza para cargar los productos.
        /// </summary>
        private async void CargarProductos()
        {
            UserDialogs.Instance.ShowLoading("Descargando catálogo.");

            clsServicio servicio = new clsServicio();

            List<clsInventario> Lista = await servicio.LlenaInventario();

            UserDialogs.Instance.HideLoading();

            int total = Lista.Count();

            // Unlike clients, the inventory is deleted even when the download is empty, so an
            // empty response leaves no products on the device.
            await App.SQLiteDB.EliminaInventario();

            int cont = 0;

            using (var dialog = Acr.UserDialogs.UserDialogs.Instance.Progress("Actualizando inventario.", null, null, true))
            {
                for (var i = 0; i < Lista.Count(); i++)
                {
                    {
                        clsInventario row = Lista.ElementAt(i);

                        // Only codes, descriptions, line and the four prices come from the server.
                        // Stock and counters start at zero, and the order price defaults to
                        // Precio1.
                        clsInventario item = new clsInventario
                        {
                            Codigo = row.Codigo,
                            Descripcion = row.Descripcion,                            
                            Linea = row.Linea,
                            Existencia = 0,
                            Precio1 = row.Precio1,
                            Precio2 = row.Precio2,
                            Precio3 = row.Precio3,
                            Precio4 = row.Precio4,
                            PrecioPedido = row.Precio1,
                            Apartados = 0,
                            Vendidos = 0,
                            Disponibles = 0,
                            Cuantos = 0
                        };

                        // cont counts every row received, including duplicates skipped below, so
                        // the number in the final message can be higher than the number of rows
                        // stored.
                        cont++;

                        if (i > 0)
                        {
                            dialog.PercentComplete = i * 100 / total;
                        }

                        // A code that is already stored is not inserted again. When a code repeats
                        // in the download, the first occurrence wins.
                        var existe = await App.SQLiteDB.ExisteCodigo(item.Codigo);

                        if (existe.Count == 0)
                        {                            
                            await App.SQLiteDB.InsertaProducto(item);
                        }                        
                    }
                }
            }

            await DisplayAlert("Mensaje", "Inventario descargado con éxito. Número de registros " + cont.ToString(), "ok");
            btnDescargarInventario.IsEnabled = false;
        }

        /// <summary>
        /// Función que se utiliza para subir los pedidos pendientes al servidor.
        /// <param name="sender">Evento normal del formulario</param>
        /// <param name="e">Evento normal del formulario</param>
        /// </summary>
        private async void btnSubirVentas_Clicked(object sender, EventArgs e)
        {
            bool answer = await DisplayAlert("Mensaje", "¿Deseas subir los pedidos pendientes al servidor?", "Si", "No");

            if (answer == true)
            {
                SubirPedidos();
            }
        }

        /// <summary>
        /// Función que se utiliza para subir los pedidos al servidor.
        /// </summary>
        private async void SubirPedidos()
        {
            UserDialogs.Instance.ShowLoading("Subiendo pedidos.");

            clsServicio servicio = new clsServicio();
            string resultado = await servicio.SubePedidos();

            UserDialogs.Instance.HideLoading();
            if (resultado == "ok")
            {
                // Pending orders are marked as uploaded only after the service returns exactly
                // "ok". Any other text is shown to the user as the error, and the orders stay
                // pending.
                App.SQLiteDB.ActualizaPedidos();
                await DisplayAlert("Mensaje", "Pedidos enviados con éxito al servidor.", "ok");
                btnSubirVentas.IsEnabled = false;
            }
            else
            {
                await DisplayAlert("Mensaje", resultado, "ok");
            }
        }

        /// <summary>
        /// Función que se utiliza para subir los ingresos pendientes al servidor.
        /// <param name="sender">Evento normal del formulario</param>
        /// <param name="e">Evento normal del formulario</param>
        /// </summary>
        private async void btnSubirIngresos_Clicked(object sender, EventArgs e)
        {
            bool answer = await DisplayAlert("Mensaje", "¿Deseas subir los ingresos pendientes al servidor?", "Si", "No");

            if (answer == true)
            {
                SubirIngresos();
            }
        }

        /// <summary>
        /// Función que se utiliza para subir los ingresos al servidor.
        /// </summary>
        private async void SubirIngresos()
        {
            UserDialogs.Instance.ShowLoading("Subiendo ingresos.");

            clsServicio servicio = new clsServicio();
            string resultado = await servicio.SubeIngresos();

            UserDialogs.Instance.HideLoading();
            if (resultado == "ok")
            {
                // Income is marked as uploaded only when the service returns exactly "ok".
                // Otherwise the text returned is shown as the message, and the records stay
                // pending.
                App.SQLiteDB.ActualizaIngresos();
                await DisplayAlert("Mensaje", "Ingresos enviados con éxito al servidor.", "ok");
                btnSubirIngresos.IsEnabled = false;
            }
            else
            {
                await DisplayAlert("Mensaje", resultado, "ok");
            }
        }   

        /// <summary>
        /// Función que se utiliza para probar el IP del servidor.
        /// <param name="IP">Dirección IP a probar</param>
        /// </summary>
        private async void ProbarIP(string IP)
        {
            // A "#" typed in the address is turned into ":", so a port can be given as
            // "host#port". The Telephone keyboard on the entry may not offer a colon.
            IP = IP.Replace("#", ":");

            // The address is saved before the test runs, so even an address that fails the test is
            // stored and shown again the next time the page opens.
            Preferences.Set("DIRECCIONIP", IP);

            txtDireccionIP.Text = IP;
            UserDialogs.Instance.ShowLoading("Probando cónexion.");

            try
            {
                clsServicio servicio = new clsServicio();
                clsResultadoAPI resultado = await servicio.EstadoIP(IP);

                var inicio = resultado.mensaje;
                // Substring(0, 5) throws when the message is shorter than five characters. The
                // catch below then handles it as a failed connection, and the buttons stay
                // disabled.
                inicio = inicio.Substring(0, 5);

                UserDialogs.Instance.HideLoading();

                await DisplayAlert("Mensaje", resultado.mensaje, "ok");

                // Only a message that does not start with "Error" unlocks the sync buttons. The
                // address entry and the test button are then locked until the page is created
                // again.
                if (inicio != "Error")
                {
                    btnDescargarClientes.IsEnabled = true;
                    btnDescargarInventario.IsEnabled = true;
                    btnDescargarTraspaso.IsEnabled = true;
                    btnSubirVentas.IsEnabled = true;
                    btnSubirIngresos.IsEnabled = true;
                    btnProbarIP.IsEnabled = false;
                    txtDireccionIP.IsEnabled = false; 
                }
            }
            catch
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Error", "No se pudo realizar la conexión con el servidor.", "ok");                
            }
        }
    }
}
