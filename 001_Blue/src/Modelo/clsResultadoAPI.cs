/*
 * Holds the JSON reply of EstadoIP, which also writes exception text into mensaje.
 */
namespace Blue.Modelo
{
    public class clsResultadoAPI
    {
        public string mensaje { get; set; }
    }
}
