/*
 * Payload item that SubeIngresos posts for each pending income; Fecha is a string holding the date
 * in the short "d" format.
 */
using SQLite;

namespace Blue.Modelo
{
    public class clsSubirIngreso
    {
        public string Usuario { get; set; }

        public long IdFolio { get; set; }

        public string Fecha { get; set; }

        public double Total { get; set; }

        public string Observaciones { get; set; }

        public string FP { get; set; }
    }
}
