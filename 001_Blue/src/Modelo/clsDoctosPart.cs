/*
 * One line item of a document, filled from the JSON that MostrarPartidas fetches for one IDDocto;
 * Cantidad is double while prices are decimal.
 */
namespace Blue.Modelo
{
    public class clsDoctosPart
    {
        public string Codigo { get; set; }

        public string Descripcion { get; set; }

        public double Cantidad { get; set; }

        public decimal Costo { get; set; }

        public decimal Precio1 { get; set; }

        public string Observaciones { get; set; }
    }
}
