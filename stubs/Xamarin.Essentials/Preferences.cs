// Stand-in for the Xamarin.Essentials package, whose Preferences throws
// NotImplementedInReferenceAssemblyException anywhere but on a device. Only the Get/Set forms
// the app calls; the values are kept in a file under LocalApplicationData, so that they outlive
// a restart as on a phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object Candado = new object();

        static string Archivo => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Preferences.json");

        static Dictionary<string, string> Leer()
        {
            if (!File.Exists(Archivo))
                return new Dictionary<string, string>();
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Archivo));
        }

        public static string Get(string key, string defaultValue)
        {
            lock (Candado)
            {
                return Leer().TryGetValue(key, out var valor) ? valor : defaultValue;
            }
        }

        public static void Set(string key, string value)
        {
            lock (Candado)
            {
                var valores = Leer();
                // As on a device, a null value removes the key.
                if (value == null)
                    valores.Remove(key);
                else
                    valores[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(Archivo));
                File.WriteAllText(Archivo, JsonSerializer.Serialize(valores));
            }
        }
    }
}
