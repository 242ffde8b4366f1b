/*
 * Document header as MostrarTraspasos deserializes it from the server's JSON; its IDDocto is the
 * key MostrarPartidas takes.
 */
using System;

namespace Blue.Modelo
{
    public class clsDoctosCab
    {
        public long IDDocto { get; set; }

        public long Folio { get; set; }

        public DateTime Fecha { get; set; }

        public decimal Total { get; set; }

        public string Observaciones { get; set; }
    }
}
