// Stand-in for the Android head's Bluetooth printer service. It lists one paired printer, and
// what it is sent to print is appended to a file named after the device under
// LocalApplicationData, and written to standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Blue.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(FormsHost.ImpresoraBluetooth))]

namespace FormsHost
{
    public class ImpresoraBluetooth : IPrintService
    {
        public const string Nombre = "Impresora Bluetooth";

        public IList<string> GetDeviceList() => new List<string> { Nombre };

        public Task PrintAsync(string text, string fontName, int fontSize, string devicename)
        {
            if (!GetDeviceList().Contains(devicename))
                throw new InvalidOperationException("No se encontró la impresora " + devicename);
            Console.WriteLine("[impresora " + devicename + "]\n" + text);
            File.AppendAllText(Archivo(devicename), text);
            return Task.CompletedTask;
        }

        public static string Archivo(string devicename) => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), devicename + ".txt");
    }
}
