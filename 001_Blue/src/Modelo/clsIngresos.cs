/*
 * Local SQLite row for an income entry, with ID assigned on insert; SubeIngresos copies IdFolio,
 * Fecha, Total, Observaciones and FP into clsSubirIngreso and leaves the other fields local.
 */
using System;
using SQLite;
namespace Blue.Modelo
{
    public class clsIngresos
    {
        [PrimaryKey, AutoIncrement]
        public long ID { get; set; }

        public long IdFolio { get; set; }

        public DateTime Fecha { get; set; }

        public double Total { get; set; }

        public string Observaciones { get; set; }

        public long IdCorteZ { get; set; }

        public string FP { get; set; }

        public Boolean Sincronizado { get; set; }
    }
}
