/*
 * Upload form of one order line, copied field by field inside SubePedidos and nested in
 * clsSubirPedido.Detalle.
 */
using SQLite;


namespace Blue.Modelo
{
    public class clsSubirDetalle
    {
        public long IdFolio { get; set; }

        public double Cantidad { get; set; }

        public string Codigo { get; set; }

        public decimal Precio { get; set; }

        public double Total { get; set; }
    }
}
