/*
 * SQLite row type; the PrimaryKey and AutoIncrement attributes let sqlite-net assign ID on insert.
 */
using System;
using SQLite;


namespace Blue.Modelo
{
    public class clsCortes
    {
        [PrimaryKey, AutoIncrement]
        public long ID { get; set; }

        public DateTime Fecha { get; set; }

        public double Total { get; set; }
    }
}
