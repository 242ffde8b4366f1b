/*
 * Lets the user set the company, user name, Bluetooth printer and ticket type, all kept in
 * Xamarin.Essentials Preferences, and run maintenance tasks on the local order database. The
 * constructor fills the printer picker from IPrintService first and then restores the saved values
 * into the controls. Picker and radio events write their choice to Preferences at once, while
 * company and user are saved only by the accept button. The test print reads the saved printer
 * name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using Acr.UserDialogs;
using Blue.Services;
namespace Blue {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Configuracion : ContentPage	{
		/// <summary>
		/// Filled only by the picker handler, including when the constructor restores the saved
		/// index; the print and accept checks read it.
		/// </summary>
		public string selectedDevice;
		/// <summary>
		/// ESC and GS are the prefix bytes of ESC/POS commands; each constant joins a prefix with a
		/// command byte and its argument.
		/// </summary>
		const string ESC = "\x1B";
		const string GS = "\x1D";
		const string InitializePrinter = ESC + "@";
		const string BoldOn = ESC + "E" + "\x1"; // Bold font
		const string BoldOff = ESC + "E" + "\x0"; // Bold font off
		const string DoubleOn = GS + "!" + "\x11"; // 2x sized text (double-high + double-wide)
		const string DoubleOff = GS + "!" + "\x0";  // Cancel 2x sized text

		public Configuracion () {
      InitializeComponent ();

      NavigationPage.SetHasNavigationBar(this, false);

      // Must run before the device restore below, which can only match names already in the
      // picker; with no devices found, no saved printer is selected.
      GetDeviceList();
      string valor = Preferences.Get("EMPRESA", "");
      if (valor != "")
        txtEmpresa.Text = valor;
      valor = Preferences.Get("USUARIO", "");
      if (valor != "")
        txtUsuario.Text = valor;

      valor = Preferences.Get("DISPOSITIVO", "");
      if (valor != "") {
        for (int i = 0; i < MyDevicePicker.Items.Count; i++) {
          if (MyDevicePicker.Items[i] == valor) {
            MyDevicePicker.SelectedIndex = i;
            break;
          }
        }
      }
      // A missing value defaults to "1", so a first run checks the POS option.
      if (Preferences.Get("TIPO", "1") == "1")
        radPOS.IsChecked = true;
      else
        radMini.IsChecked = true;

    }

    private void GetDeviceList () {
      try {
        IList<string> deviceList = DependencyService.Get<IPrintService>().GetDeviceList();
        // A null list leaves the picker empty with no message; only an empty list alerts.
        if (deviceList != null) {
          if (deviceList.Count == 0) {
            Application.Current.MainPage.DisplayAlert("Mensaje", "No se econtró un disposito Bluetooth.", "Ok");
          } else {
            MyDevicePicker.ItemsSource = new List<string>(deviceList);
          }
        }
      } catch (Exception ex) {
        DisplayAlert("Mensaje", ex.Message, "ok");
      }

    }

    void MyDevicePicker_SelectedIndexChanged(object sender, EventArgs e) {
      selectedDevice = (sender as Picker).SelectedItem as string;
      Preferences.Set("DISPOSITIVO", selectedDevice);
    }

    async Task PruebaImpresion() {
      // Reads the stored name, not selectedDevice; the picker handler keeps both the same.
      string mDPrint = Preferences.Get("DISPOSITIVO", "");


      // The DoubleOn prefix prints the editor text at double size.
      await DependencyService.Get<IPrintService>().PrintAsync(DoubleOn + MyEditior.Text, "Arial", 12, mDPrint);
    }

    async void Prntbutton_Clicked(object sender, EventArgs e) {
      if (string.IsNullOrEmpty(selectedDevice)) {
        await DisplayAlert("Mensaje", "No has especificado el dispositivo de impresión", "Ok");
        return;
      }

      await PruebaImpresion();
      await DisplayAlert("Mensaje", "Si se imprimió la prueba el dispositivo está enlazado correctamente.", "Aceptar");
    }

    async void btnAceptar_Clicked(object sender, EventArgs e) {

      if (string.IsNullOrEmpty(txtEmpresa.Text)) {
        await DisplayAlert("Mensaje", "No has especificado la empresar que tendrá este dispositivo.", "Aceptar");
        return;

      }

      // Unlike the company check, this one does not return, so saving goes on after the alert.
      if (string.IsNullOrEmpty(selectedDevice)) {
        await DisplayAlert("Mensaje", "No has especificado el dispositivo Bluetooth donde se realizará la impresión.", "Aceptar");
      }
      // The user field may be null, so it falls back to empty; " juan " is stored as "JUAN". The
      // company needs no fallback, since an empty one returned above.
      string valor = (this.txtUsuario.Text ?? "").Trim();
      valor = valor.ToUpper();
      Preferences.Set("USUARIO", valor);
      valor = this.txtEmpresa.Text.Trim();
      valor = valor.ToUpper();
      Preferences.Set("EMPRESA", valor);
      await DisplayAlert("Mensaje", "Configuración realizada con éxito.", "Ok");
      await this.Navigation.PopAsync();
    }

    /// <summary>
    /// Only this handler updates TIPO; checking the other option unchecks radPOS, firing this with
    /// IsChecked false, which stores "2".
    /// </summary>
    void radPOS_CheckedChanged(object sender, CheckedChangedEventArgs e) {
      if (radPOS.IsChecked)
        Preferences.Set("TIPO", "1");
      else
        Preferences.Set("TIPO", "2");
    }

    async void btnBorrar_Clicked(object sender, EventArgs e) {
      var response = await DisplayAlert("Mensaje", "Es un proceso delicado.\n¿Deseas borrar los pedidos existentes?", "Si", "No");
      if (response) {
        App.SQLiteDB.DeleteAllPedidos();
        // Resets the folio counter so new orders number from 1 after the delete.
        Preferences.Set("FOLIO", "1");
        await DisplayAlert("Mensaje", "Pedidos eliminados con éxito.", "Ok");
      }
    }

    async void btnDesmarcar_Clicked(object sender, EventArgs e) {
      var response = await DisplayAlert("Mensaje", "Es un proceso delicado.\n¿Deseas desmarcar los pedidos existentes?", "Si", "No");
      if (response) {
        App.SQLiteDB.DesmarcaPedido();
        await DisplayAlert("Mensaje", "Pedidos desmarcados con éxito.", "Ok");
      }
    }

    async void btnCero_Clicked(object sender, EventArgs e) {
      var response = await DisplayAlert("Mensaje", "Es un proceso delicado.\n¿Deseas actualizar la existencia del inventario a 0?", "Si", "No");
      if (response) {
        App.SQLiteDB.ExistenciasaCero();
        await DisplayAlert("Mensaje", "Existencia a 0 con éxito.", "Ok");
      }

    }

    void btnManual_Clicked(object sender, EventArgs e) {

      this.Navigation.PushAsync(new Manual());
    }

  }
}
