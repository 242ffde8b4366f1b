/*
 * Holds one order header as a bindable object that sqlite-net can store, keyed by Folio. Every
 * property except Folio stores its value and then raises PropertyChanged, so views bound to an
 * order refresh as its amounts, payment flags or status change. Amounts are double, and Total,
 * Devoluciones and Saldo are each assigned independently rather than computed here.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SQLite;

namespace Blue.Modelo
{
    public class clsPedido: INotifyPropertyChanged
    {
        #region "Eventos"
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        #region "Atributos"
        string _Clave;
        string _Cliente;
        DateTime _Fecha;
        double _Total;
        double _Devoluciones;
        double _Saldo;
        string _FP;
        bool _Pagada;
        bool _Corte;
        bool _Sincronizado;
        string _Status;
        #endregion
        #region "Propiedades"
        /// <summary>
        /// Folio is a primary key without AutoIncrement, so the caller must supply a unique value
        /// before inserting; as an auto-property its setter raises no PropertyChanged, so a bound
        /// view will not see later changes to it.
        /// </summary>
        [PrimaryKey]
        public long Folio { get; set; }
        public string Clave
        {
            get { return _Clave; }
            set { _Clave = value; OnPropertyChanged("Clave"); }
        }
        public string Cliente
        {
            get { return _Cliente; }
            set { _Cliente = value; OnPropertyChanged("Cliente"); }
        }
        public DateTime Fecha
        {
            get { return _Fecha; }
            set { _Fecha = value; OnPropertyChanged("Fecha"); }
        }
        /// <summary>
        /// Saldo is not recomputed from Total and Devoluciones; for example, setting Total to 100
        /// and Devoluciones to 20 leaves Saldo at whatever value was last assigned to it.
        /// </summary>
        public double Total
        {
            get { return _Total; }
            set { _Total = value; OnPropertyChanged("Total"); }
        }
        public double Devoluciones
        {
            get { return _Devoluciones; }
            set { _Devoluciones = value; OnPropertyChanged("Devoluciones"); }
        }
        public double Saldo
        {
            get { return _Saldo; }
            set { _Saldo = value; OnPropertyChanged("Saldo"); }
        }
        public string FP
        {
            get { return _FP; }
            set { _FP = value; OnPropertyChanged("FP"); }
        }
        public bool Pagada
        {
            get { return _Pagada; }
            set { _Pagada = value; OnPropertyChanged("Pagada"); }
        }
        public bool Corte
        {
            get { return _Corte; }
            set { _Corte = value; OnPropertyChanged("Corte"); }
        }
        public bool Sincronizado
        {
            get { return _Sincronizado; }
            set { _Sincronizado = value; OnPropertyChanged("Sincronizado"); }
        }
        public string Status
        {
            get { return _Status; }
            set { _Status = value; OnPropertyChanged("Status"); }
        }
        #endregion
    }
}
