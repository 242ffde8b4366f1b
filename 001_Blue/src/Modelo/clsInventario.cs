/*
 * Holds one inventory item as a bindable object: each property setter stores its value and then
 * raises PropertyChanged with the property's name, so a view bound to a list of these items
 * refreshes field by field. Unlike the other model classes it carries no SQLite attributes. Prices
 * are decimal and quantities are double, and no property here computes another, so Disponibles,
 * Total and the rest hold whatever the caller last assigned.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Blue.Modelo
{
    public class clsInventario : INotifyPropertyChanged
    {
        #region "Eventos"
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The event fires on every set, even when the new value equals the old one, and the
            // null-conditional call makes it a no-op when nothing is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        #region "Atributos"
        string _Codigo;
        string _Descripcion;
        string _Linea;
        double _Existencia;
        /// <summary>
        /// The four numbered prices and PrecioPedido are kept as separate decimal values; nothing
        /// in this class chooses among them, so picking the price used for an order is left to the
        /// caller.
        /// </summary>
        decimal _Precio1;
        decimal _Precio2;
        decimal _Precio3;
        decimal _Precio4;
        decimal _PrecioPedido;
        double _Apartados;
        double _Vendidos;
        /// <summary>
        /// Disponibles is stored, not derived from Existencia, Apartados or Vendidos, so it stays
        /// consistent with them only if callers assign it again after changing those values.
        /// </summary>
        double _Disponibles;
        double _Cuantos;
        double _Total;
        bool _Uno;
        #endregion
        #region "Propiedades"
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

        public string Linea
        {
            get { return _Linea; }
            set { _Linea = value; OnPropertyChanged("Linea"); }
        }
        public double Existencia
        {
            get { return _Existencia; }
            set { _Existencia = value; OnPropertyChanged("Existencia"); }
        }
        public decimal Precio1
        {
            get { return _Precio1; }
            set { _Precio1 = value; OnPropertyChanged("Precio1"); }
        }
        public decimal Precio2
        {
            get { return _Precio2; }
            set { _Precio2 = value; OnPropertyChanged("Precio2"); }
        }
        public decimal Precio3
        {
            get { return _Precio3; }
            set { _Precio3 = value; OnPropertyChanged("Precio3"); }
        }
        public decimal Precio4
        {
            get { return _Precio4; }
            set { _Precio4 = value; OnPropertyChanged("Precio4"); }
        }

        public decimal PrecioPedido
        {
            get { return _PrecioPedido; }
            set { _PrecioPedido = value; OnPropertyChanged("PrecioPedido"); }
        }
        public double Apartados
        {
            get { return _Apartados; }
            set { _Apartados = value; OnPropertyChanged("Apartados"); }
        }
        public double Vendidos
        {
            get { return _Vendidos; }
            set { _Vendidos = value; OnPropertyChanged("Vendidos"); }
        }
        public double Disponibles
        {
            get { return _Disponibles; }
            set { _Disponibles = value; OnPropertyChanged("Disponibles"); }
        }
        public double Cuantos
        {
            get { return _Cuantos; }
            set { _Cuantos = value; OnPropertyChanged("Cuantos"); }
        }
        public double Total
        {
            get { return _Total; }
            set { _Total = value; OnPropertyChanged("Total"); }
        }
        public bool Uno
        {
            get { return _Uno; }
            set { _Uno = value; OnPropertyChanged("Uno"); }
        }
        #endregion
    }
}
