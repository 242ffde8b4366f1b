/*
 * Holds one detail row as a bindable object that sqlite-net can store in a table, with Id as an
 * auto-incremented primary key and IdFolio a long like clsPedido.Folio. Each property setter
 * stores its value and then raises PropertyChanged, so bound views refresh.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SQLite;

namespace Blue.Modelo
{
    public class clsDetalle : INotifyPropertyChanged
    {
        #region "Eventos"
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // With no subscribers the event is null and the null-conditional call does nothing;
            // the explicit names passed by the setters take the place of the CallerMemberName
            // default.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        #region "Atributos"
        int id;
        long _Id;
        long _IdFolio;
        double _Cantidad;
        double _Devoluciones;
        string _Codigo;
        string _Descripcion;
        decimal _Precio;
        double _Total;
        #endregion
        #region "Propiedades"
        /// <summary>
        /// AutoIncrement lets SQLite assign Id when the row is inserted, so a new row does not need
        /// to set it.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long Id
        {
            get { return _Id; }
            set { _Id = value; OnPropertyChanged("Id"); }
        }

        public long IdFolio
        {
            get { return _IdFolio; }
            set { _IdFolio = value; OnPropertyChanged("IdFolio"); }
        }
        public double Cantidad
        {
            get { return _Cantidad; }
            set { _Cantidad = value; OnPropertyChanged("Cantidad"); }
        }
        public double Devoluciones
        {
            get { return _Devoluciones; }
            set { _Devoluciones = value; OnPropertyChanged("Devoluciones"); }
        }
        public string Codigo
        {
            get { return _Codigo; }
            set { _Codigo = value; OnPropertyChanged("Codigo"); }
        }
        public string Descripcion
        {
            get { return _Descripcion; }
            set { _Descripcion = value; OnPropertyChanged("Descripcion"); }
        }
        /// <summary>
        /// Precio is decimal while Cantidad and Total are double, so arithmetic combining them
        /// needs an explicit conversion, for example (double)Precio * Cantidad.
        /// </summary>
        public decimal Precio
        {
            get { return _Precio; }
            set { _Precio = value; OnPropertyChanged("Precio"); }
        }
        public double Total
        {
            get { return _Total; }
            set { _Total = value; OnPropertyChanged("Total"); }
        }
        #endregion
    }
}
