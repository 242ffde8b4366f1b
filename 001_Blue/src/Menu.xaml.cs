using Xamarin.Forms;
using Xamarin.Essentials;
using System;


namespace Blue
{
    public partial class Menu : ContentPage
    {

        /// <summary>
        /// Every handler builds a new page on each tap, so no page state survives going back.
        /// </summary>
        public Menu()
        {
            // Este método CARGA LA VISTA DEFINIDA EN MENU.XAML
            InitializeComponent();

            // Hides the top bar on this page only; pages pushed from here show their own bar
            // unless they hide it too.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Not referenced by any button in Menu.xaml; clicking nothing here reaches it.
        /// </summary>
        private void btnRegistro_Clicked(object sender, EventArgs e)
        {
        }

        private void btnListado_Clicked(object sender, EventArgs e)
        {
        }
        private void btnWC_Clicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// PushAsync is not awaited, so a fast double tap can push two pages.
        /// </summary>
        private void btnConsultas_Clicked(object sender, EventArgs e)
        {
            // Navega a la página de consultas
            Navigation.PushAsync(new Consultas2());
        }

        private void btnConfiguracion_Clicked(object sender, EventArgs e)
        {
            // Navega a la página de configuración
            Navigation.PushAsync(new Configuracion());
        }

        private void btnPedido_Clicked(object sender, EventArgs e)
        {
            // Navega a la página de pedidos
            Navigation.PushAsync(new Pedido());
        }

        private void btnSincronizar_Clicked(object sender, EventArgs e)
        {
            // Navega a la página de sincronización
            Navigation.PushAsync(new Sincronizar());
        }

        private void btnCatalogo_Clicked(object sender, EventArgs e)
        {
            //Navega a la página de inventario
            Navigation.PushAsync(new ListadoInventario());
        }
        /// <summary>
        /// Opens the same Pedido page as btnPedido_Clicked. The Ventas button in Menu.xaml is wired
        /// to this handler.
        /// </summary>
        private void btnVentas_Clicked(object sender, EventArgs e)
        {
            // Navega a la página de pedidos
            Navigation.PushAsync(new Pedido());
        }

        private void btnInformes_Clicked(object sender, EventArgs e)
        {
            // Navega a la página de informes
            Navigation.PushAsync(new Informes());
        }

    }
}
