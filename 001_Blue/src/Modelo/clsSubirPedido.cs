/*
 * Order payload that SubePedidos builds per pending order and posts, as one JSON array, with its
 * header fields and a nested Detalle collection of lines.
 */
using System.Collections.Generic;

namespace Blue.Modelo
{
    public class clsSubirPedido
    {
        public string Usuario { get; set; }

        public long Folio { get; set; }

        public string Clave { get; set; }

        public string Fecha { get; set; }

        public double Total { get; set; }

        public string FP { get; set; }

        public string Observaciones { get; set; }

        public double Saldo { get; set; }

        public double Devoluciones { get; set; }

        /// <summary>
        /// Creating an empty Detalle here lets SubePedidos call Add without a null check; an order
        /// with no lines serializes its Detalle as an empty array.
        /// </summary>
        public clsSubirPedido()
        {
            Detalle = new List<clsSubirDetalle>();
        }

        public ICollection<clsSubirDetalle> Detalle { get; set; }

    }
}
