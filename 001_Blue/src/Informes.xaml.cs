/*
 * Hides its navigation bar and, through two click handlers, pushes a new Totalizados or CorteCaja
 * page onto the navigation stack.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Blue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Informes : ContentPage
    {
        public Informes()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        void btnTotalizados_Clicked(object sender, EventArgs e)
        {
			// A new page is built on every click, and the handler returns without awaiting the
			// push.
			Navigation.PushAsync(new Totalizados());
        }

		void btnCorte_Clicked(object sender, EventArgs e)
		{
			Navigation.PushAsync(new CorteCaja());
		}
    }
}
