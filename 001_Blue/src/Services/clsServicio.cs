/*
 * Talks to a server whose host and port are kept in the DIRECCIONIP preference. EstadoIP probes an
 * address given by the caller. SubePedidos and SubeIngresos read pending rows from App.SQLiteDB,
 * map them to upload payloads and POST each batch as one JSON array. The Mostrar and Llena methods
 * GET JSON lists and return an empty list on any error. Uploads return "ok" or a message string,
 * and exceptions from the POST reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Blue.Modelo;
using Xamarin.Essentials;

namespace Blue.Services
{
    public class clsServicio
    {
        /// <summary>
        /// Shared by EstadoIP and the four read methods; the upload methods create their own
        /// clients instead.
        /// </summary>
        private HttpClient cliente = new HttpClient();

        /// <summary>
        /// Metodo para verificar si la ip es buena
        /// </summary>
        /// <param name="IP">Ip/Puerto</param>
        /// <returns></returns>
        public async Task<clsResultadoAPI> EstadoIP(string IP)
        {
            // Created first so the catch block has an object to write the error into; on success
            // it is replaced by the deserialized reply.
            clsResultadoAPI mensaje = new clsResultadoAPI();
            // IP is inserted as given, so it may include a port; the scheme is prefixed here and
            // must not be part of IP.
            string urlCheck = "http://" + IP + "/api/inventario";
            urlCheck += "/EstadoIP";
            try
            {
                // GetStringAsync throws on a non-success status, so HTTP errors, network failures
                // and malformed JSON all land in the catch; a body of JSON null makes the method
                // return null.
                mensaje = JsonConvert.DeserializeObject<clsResultadoAPI>(await cliente.GetStringAsync(urlCheck));
            }
            catch (Exception ex)
            {
                // Callers can recognise failure by the "Error: " prefix followed by the
                // exception's own text.
                mensaje.mensaje = "Error: " + ex.Message;
                return mensaje;

            }

            return mensaje;
        }

        /// <summary>
        /// Metodo para subir pedidos a la nube
        /// </summary>
        /// <returns></returns>
        public async Task<string> SubePedidos()
        {
            // Collects one payload per pending order; the whole list goes out in a single POST.
            List<clsSubirPedido> Arreglo = new List<clsSubirPedido>();
            List<clsPedido> Pedidos = await App.SQLiteDB.GetPedidosANube();
            if (Pedidos.Count != 0)
            {
                foreach (var temp in Pedidos)
                {
                    clsSubirPedido pedido = new clsSubirPedido();
                    // Lines are read per order by its Folio, so there is one database call per
                    // order.
                    List<clsDetalle> Detalle = await App.SQLiteDB.GetDetalle(temp.Folio);
                    // An unset user preference is sent as an empty string.
                    pedido.Usuario = Preferences.Get("USUARIO", "");
                    pedido.Folio = temp.Folio;
                    pedido.Clave = temp.Clave;
                    pedido.Total = temp.Total;
                    // Fecha is the moment of upload, not the order's own date, formatted with the
                    // current culture's short date pattern.
                    pedido.Fecha = DateTime.Now.ToString("d");
                    // Observaciones is sent empty whatever the local order holds.
                    pedido.Observaciones = "";
                    pedido.FP = temp.FP;
                    pedido.Saldo = temp.Saldo;
                    pedido.Devoluciones = temp.Devoluciones;
                    // Only IdFolio, Codigo, Cantidad, Precio and Total are carried over from each
                    // local line.
                    foreach (var temp1 in Detalle)
                    {

                        clsSubirDetalle Part = new clsSubirDetalle();
                        Part.IdFolio = temp1.IdFolio;
                        Part.Codigo = temp1.Codigo;
                        Part.Cantidad = temp1.Cantidad;
                        Part.Precio = temp1.Precio;
                        Part.Total = temp1.Total;
                        pedido.Detalle.Add(Part);
                    }
                    Arreglo.Add(pedido);
                }
                string DireccionIP;
                // If the preference is empty the URL has no host and the Uri constructor throws
                // UriFormatException, which reaches the caller.
                DireccionIP = Preferences.Get("DIRECCIONIP", "");
                HttpClient clientep;
                clientep = new HttpClient();
                // With Newtonsoft defaults each property keeps its C# name, so every order appears
                // with a nested Detalle array.
                var content = new StringContent(JsonConvert.SerializeObject(Arreglo), Encoding.UTF8, "application/json");
                Uri url = new Uri("http://" + DireccionIP + "/api/pedidos/RecibePedidosTalvinia");
                var response = await clientep.PostAsync(url, content);


                // Only status 200 counts as success; any other status, including other 2xx codes
                // such as 201 or 204, returns the error text.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return "ok";
                }
                else
                {
                    return "Error al subir los pedidos al servidor.";
                }
            }
            else
            {
                // Returned without any network call when the local query finds nothing.
                return "No hay pedidos pendientes por subir.";
            }
           
        }


        /// <summary>
        /// Metodo para subir ingresos a la nube
        /// </summary>
        /// <returns></returns>
        public async Task<string> SubeIngresos()
        {
            // Read once before the loop, so every item in the batch carries the same user.
            string Usuario = Preferences.Get("USUARIO", "");
            List<clsSubirIngreso> Arreglo = new List<clsSubirIngreso>();
            List<clsIngresos> ING = await App.SQLiteDB.GetIngresosANube();
            if (ING.Count != 0)
            {
                foreach (var temp in ING)
                {
                    clsSubirIngreso ingreso = new clsSubirIngreso();

                    ingreso.Usuario = Usuario;
                    ingreso.IdFolio = temp.IdFolio;
                    // Unlike SubePedidos, this sends the income's stored date, as a short date
                    // string in the current culture.
                    ingreso.Fecha = temp.Fecha.ToString("d");
                    ingreso.Total = temp.Total;
                    ingreso.Observaciones = temp.Observaciones;
                    ingreso.FP = temp.FP;
                    // ID, IdCorteZ and Sincronizado stay local; only the six payload fields are
                    // sent.
                    Arreglo.Add(ingreso);
                }
                string DireccionIP;
                DireccionIP = Preferences.Get("DIRECCIONIP", "");
                HttpClient clientep;
                clientep = new HttpClient();
                var content = new StringContent(JsonConvert.SerializeObject(Arreglo), Encoding.UTF8, "application/json");
                Uri url = new Uri("http://" + DireccionIP + "/api/pedidos/RecibeIngresos");
                var response = await clientep.PostAsync(url, content);


                // As with orders, any status but 200 yields the error message, while a failed
                // connection throws instead of returning.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return "ok";
                }
                else
                {
                    return "Error al subir los ingresos al servidor.";
                }
            }
            else
            {
                return "No hay ingresos pendientes por subir.";
            }

        }

        /// <summary>
        /// Metodo para llenar lista de Traspasos
        /// </summary>
        /// <returns></returns>
        public async Task<List<clsDoctosCab>> MostrarTraspasos(string Fecha)
        {
            // Stays empty on any failure, so a caller cannot tell an error apart from a day with
            // no documents.
            List<clsDoctosCab> Lista = new List<clsDoctosCab>();
            string IP = Preferences.Get("DIRECCIONIP", "");

            // Fecha is appended as passed, without URL encoding, so it must already be in the form
            // the server expects.
            string url = "http://" + IP + "/api/documentos/GetListadoAlmacen?Fecha=" + Fecha;
            try
            {
                // A body of JSON null leaves Docto null, and the foreach then throws inside the
                // try, so the result is again an empty list.
                IEnumerable<clsDoctosCab> Docto = JsonConvert.DeserializeObject<IEnumerable<clsDoctosCab>>(await cliente.GetStringAsync(url));
                foreach (clsDoctosCab c in Docto)
                {
                    Lista.Add(c);
                }
            }
            catch
            {

            }
            return Lista;
        }

        /// <summary>
        /// Metodo para llenar lista de Partidas
        /// </summary>
        /// <returns></returns>
        public async Task<List<clsDoctosPart>> MostrarPartidas(long IDDocto)
        {
            List<clsDoctosPart> Lista = new List<clsDoctosPart>();
            string IP = Preferences.Get("DIRECCIONIP", "");

            // The number is appended with ToString, so an IDDocto of 42 gives the query
            // IDDocto=42.
            string url = "http://" + IP + "/api/documentos/GetPartidas?IDDocto=" + IDDocto.ToString();
            try
            {
                // Deserialization finishes before the copy loop starts, so the result holds either
                // all items or none.
                IEnumerable<clsDoctosPart> Docto = JsonConvert.DeserializeObject<IEnumerable<clsDoctosPart>>(await cliente.GetStringAsync(url));
                foreach (clsDoctosPart c in Docto)
                {
                    Lista.Add(c);
                }
            }
            catch
            {

            }
            return Lista;
        }

        /// <summary>
        /// Metodo para llenar lista de Inventario
        /// </summary>
        /// <returns></returns>
        public async Task<List<clsInventario>> LlenaInventario()
        {
            List<clsInventario> Lista = new List<clsInventario>();
            string IP = Preferences.Get("DIRECCIONIP", "");
            
            // Unlike LlenaClientes, this URL does not depend on the MODO preference.
            string url = "http://" + IP + "/api/pedidos/GetInventarioTalvinia";
            try
            {
                IEnumerable<clsInventario> Inventario = JsonConvert.DeserializeObject<IEnumerable<clsInventario>>(await cliente.GetStringAsync(url));
                foreach (clsInventario c in Inventario)
                {
                    
                    Lista.Add(c);
                }
            }
            catch
            {

            }
            
            // Any error, including an empty DIRECCIONIP that makes the URL invalid, results in an
            // empty list.
            return Lista;
        }

        /// <summary>
        /// Metodo para llenar lista de Clientes
        /// </summary>
        /// <returns></returns>
        public async Task<List<clsClientes>> LlenaClientes()
        {
            List<clsClientes> Lista = new List<clsClientes>();
            string IP = Preferences.Get("DIRECCIONIP", "");
            
            string url;
            // MODO set to DEMO switches to a fixed HTTPS demo endpoint; any other value, including
            // unset, uses the configured server.
            if (Preferences.Get("MODO", "") == "DEMO")
            {
                url = "https://demoapi.example/api/inventario";
            }
            else
            {
                url = "http://" + IP + "/api/pedidos/GetClientes";
            }
            try
            {
                // Deserialized as clsClientes whichever endpoint answered; fields missing from the
                // JSON keep their defaults, so Uno is false and Saldo is 0.
                IEnumerable<clsClientes> Clientes = JsonConvert.DeserializeObject<IEnumerable<clsClientes>>(await cliente.GetStringAsync(url));
                foreach (clsClientes c in Clientes)
                {
                    Lista.Add(c);
                }
            }
            catch
            {

            }
            return Lista;
        }

    }
}
