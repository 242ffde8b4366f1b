/*
 * Builds a receipt as one string of text mixed with ESC/POS control codes and sends it to a
 * printer through a platform print service. Both public methods load the detail lines stored for a
 * folio from the app's SQLite store and read the company name and printer name from saved
 * preferences. They then lay out a header, a description line and a column line for each item, a
 * total and the payment text, and call PrintAsync. Imprimir uses an item layout 40 columns wide
 * and ImprimirBasico one that ends at column 26. A print error is returned as the message instead
 * of being thrown.
 */
using Xamarin.Forms;
using Xamarin.Essentials;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Globalization;

namespace Blue
{
    public class clsImprimir
    {
        /// <summary>
        /// ESC/POS control bytes: ESC @ resets the printer, ESC E 1/0 turns bold on and off, and GS
        /// ! 0x11 sets double width and height while 0x00 returns to normal size.
        /// </summary>
        private const string ESC = "\x1B";
        private const string GS = "\x1D";
        private const string InitializePrinter = ESC + "@";
        private const string BoldOn = ESC + "E" + "\x01";
        private const string BoldOff = ESC + "E" + "\x00";
        private const string DoubleOn = GS + "!" + "\x11";
        private const string DoubleOff = GS + "!" + "\x00";

        /// <summary>
        /// Pads Cadena with spaces to Tamaño characters. When Numeros is true the padding goes in
        /// front so numbers right-align, e.g. Tamaño 8 with "12.50" gives "   12.50". Text of 13 or
        /// more characters is cut to its first 12, but the padding count still uses the original
        /// length.
        /// </summary>
        string Cadenota(int Tamaño, string Cadena, bool Numeros)
        {
            int l = Cadena.Length;
            if (l >= 13)
                Cadena = Cadena.Substring(0, 12);
            string relleno = "";
            for (int i = 0; i < Tamaño - l; i++)
                relleno += " ";
            if (Numeros)
                return relleno + Cadena;
            else
                return Cadena + relleno;
        }

        public async Task<string> Imprimir(long IdFolio, string NombreCliente, double GTotal, string FP)
        {
            // INICIO DE LA CADENA PARA IMPRIMIR

            string Texto = InitializePrinter;

            string Empresa = Preferences.Get("EMPRESA", "");

            List<Modelo.clsDetalle> DetalleTicket = await App.SQLiteDB.GetDetalle(IdFolio);

            Texto = Texto + DoubleOn + Empresa + DoubleOff + "\n\n";

            DateTime date = DateTime.Now;
            // The month abbreviation follows the device culture, and the time uses a 12-hour clock
            // with an AM/PM designator.
            string Fecha = date.ToString("dd/MMM/yy hh:mm tt");
            Texto = Texto + Fecha + "\n\n";
            Texto = Texto + DoubleOn + "[" + IdFolio.ToString() + "] " + DoubleOff + BoldOn + NombreCliente + BoldOff + "\n\n";

            string Cantidadnota;

            foreach (var Det in DetalleTicket)
            {
                Cantidadnota = "";
                Texto = Texto + Det.Descripcion + BoldOn + " " + BoldOff + "\n";

                string cantidad = Det.Cantidad.ToString();
                string PrecioU = Det.Precio.ToString("N2");
                string SubTotalnota = (Det.Cantidad * (double)Det.Precio).ToString("N2");

                Cantidadnota = "                              ";
                // Each Insert places a value so that it ends at a fixed column. For quantity "2",
                // price "12.50" and subtotal "25.00", "2" ends at column 6, "12.50" at 25 and
                // "25.00" at 40. A value longer than its column position gives a negative index,
                // and Insert then throws outside the try block.
                Cantidadnota = Cantidadnota.Insert(6 - cantidad.Length, cantidad);
                Cantidadnota = Cantidadnota.Insert(25 - PrecioU.Length, PrecioU);
                // PadRight makes the line at least as long as the subtotal's start index, so the
                // next Insert has a valid position.
                Cantidadnota = Cantidadnota.PadRight(40 - SubTotalnota.Length);
                Cantidadnota = Cantidadnota.Insert(40 - SubTotalnota.Length, SubTotalnota);

                Texto = Texto + Cantidadnota + BoldOn + " " + BoldOff + "\n";
            }

            // Bold is turned on here and not turned off later in this method, so the total,
            // payment text and footer print in bold.
            Texto = Texto + BoldOn  + "- - - - - - - - - - - - - - -\n";

            // Price and subtotal use the device culture through N2, but the total is always en-US
            // currency, e.g. 1234.5 becomes "$1,234.50".
            CultureInfo MyCI = new CultureInfo("en-US");
            Texto = Texto + " TOTAL: " + DoubleOn + GTotal.ToString("C", MyCI) + DoubleOff + "\n";

            Texto = Texto + FP + "\n\n\n\n";

            Texto = Texto + "RenreRo, Punto de venta";

            //Fin de la cadena de texto

            string Mensaje = "ok";

            string PrinterM = Preferences.Get("DISPOSITIVO", "");

            // Only the print call is guarded. "ok" means PrintAsync completed, and any exception
            // becomes the returned text.
            try
            {
                await DependencyService.Get<Services.IPrintService>().PrintAsync(Texto, "Arial", 12, PrinterM);
            }
            catch (Exception ex)
            {
                Mensaje = ex.Message;
            }

            return Mensaje;
        }

        /// <summary>
        /// Follows the same flow as Imprimir, with single line spacing, bold item descriptions, a
        /// shorter rule and blank lines after the footer.
        /// </summary>
        public async Task<string> ImprimirBasico(long IdFolio, string NombreCliente, double GTotal, string FP)
        {
            // INICIO DE LA CADENA PARA IMPRIMIR

            string Texto = InitializePrinter;

            string Empresa = Preferences.Get("EMPRESA", "");

            List<Modelo.clsDetalle> DetalleTicket = await App.SQLiteDB.GetDetalle(IdFolio);

            Texto = Texto + DoubleOn + Empresa + DoubleOff + "\n";

            DateTime date = DateTime.Now;
            string Fecha = date.ToString("dd/MMM/yy hh:mm tt");
            Texto = Texto + Fecha + "\n";
            Texto = Texto + DoubleOn + "[" + IdFolio.ToString() + "] " + DoubleOff + BoldOn + NombreCliente + BoldOff + "\n";

            string Cantidadnota;

            foreach (var Det in DetalleTicket)
            {
                Cantidadnota = "";

                Texto = Texto + BoldOn + Det.Descripcion + BoldOff + "\n";

                string cantidad = Det.Cantidad.ToString();
                string PrecioU = Det.Precio.ToString("N2");
                string SubTotalnota = (Det.Cantidad * (double)Det.Precio).ToString("N2");

                Cantidadnota = "                              ";
                Cantidadnota = Cantidadnota.Insert(6 - cantidad.Length, cantidad);
                // With the same sample values, "2" ends at column 6, "12.50" at 15 and "25.00" at
                // 26.
                Cantidadnota = Cantidadnota.Insert(15 - PrecioU.Length, PrecioU);
                Cantidadnota = Cantidadnota.Insert(26 - SubTotalnota.Length, SubTotalnota);

                Texto = Texto + Cantidadnota + "\n";
            }

            Texto = Texto  + "- - - - - - - - - -\n" ;

            CultureInfo MyCI = new CultureInfo("en-US");
            Texto = Texto + " TOTAL: " + DoubleOn + GTotal.ToString("C", MyCI) + DoubleOff + "\n";

            Texto = Texto + FP + "\n\n\n\n";

            Texto = Texto + "RenreRo, Punto de venta\n\n";

            //Fin de la cadena de texto

            string Mensaje = "ok";

            string PrinterM = Preferences.Get("DISPOSITIVO", "");

            try
            {
                await DependencyService.Get<Services.IPrintService>().PrintAsync(Texto, "Arial", 12, PrinterM);
            }
            catch (Exception ex)
            {
                Mensaje = ex.Message;
            }

            return Mensaje;
        }
    }
}
