/*
 * Data holder for a client row; SelectorAyudaClientes reads Uno to choose a light or dark
 * template.
 */
using System;

namespace Blue.Modelo
{
    public class clsClientes
    {
        public string Clave { get; set; }

        public string Nombre { get; set; }

        public double Saldo { get; set; }

        public Boolean Uno { get; set; }
    }
}
