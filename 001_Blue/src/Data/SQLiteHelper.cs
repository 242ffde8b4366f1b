/*
 * Provides every local data operation over one SQLite database holding inventory, clients, orders,
 * order details and income rows. The constructor creates the five tables, and each method then
 * runs one or two SQL statements on the shared connection. Inventory rows carry working fields
 * (Cuantos, PrecioPedido, Total) that Actualiza sets and QuitaPartida, LiberaInventario and
 * CuantosIguala0 reset. Orders and income carry a Sincronizado flag. GetPedidosANube and
 * GetIngresosANube read rows whose flag is 0, ActualizaPedidos and ActualizaIngresos set it to 1
 * everywhere, and DesmarcaPedido and RealizaDevolucion set it back to 0.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Blue.Modelo;
using SQLite;

namespace Blue.Data
{
    public class SQLiteHelper
    {
        /// <summary>
        /// The one connection every method runs on; it is created in the constructor and never
        /// replaced.
        /// </summary>
        SQLiteAsyncConnection db;

        public SQLiteHelper(string dbPath)
        {
            db = new SQLiteAsyncConnection(dbPath);
            // Wait blocks until each table exists, so a query issued right after construction
            // finds its table; CreateTableAsync builds the table from the mapped class and does
            // not drop one that already exists.
            db.CreateTableAsync<clsInventario>().Wait();
            db.CreateTableAsync<clsClientes>().Wait();
            db.CreateTableAsync<clsPedido>().Wait();
            db.CreateTableAsync<clsDetalle>().Wait();
            db.CreateTableAsync<clsIngresos>().Wait();
        }

        #region NECESARIA

        /// <summary>
        /// Sets stock to zero on every inventory row.
        /// </summary>
        public void ExistenciasaCero()
        {
            string Qry;
            Qry = "UPDATE clsInventario set Existencia=0";
            db.QueryAsync<clsInventario>(Qry);
        }
        /// <summary>
        /// Clears the flag in both tables, so the next upload read returns all income rows and
        /// every order whose Status is 'A'.
        /// </summary>
        public void DesmarcaPedido()
        {
            string Qry;
            Qry = "UPDATE clsPedido set Sincronizado=0";
            db.QueryAsync<clsPedido>(Qry);

            Qry = "UPDATE clsIngresos set Sincronizado=0";
            db.QueryAsync<clsIngresos>(Qry);
        }
        /// <summary>
        /// Empties orders, details and income, but leaves inventory and clients in place.
        /// </summary>
        public void DeleteAllPedidos()
        {
            string Qry;
            Qry = "DELETE from clsPedido";
            db.QueryAsync<clsPedido>(Qry);

            Qry = "DELETE from clsDetalle";
            db.QueryAsync<clsDetalle>(Qry);

            Qry = "DELETE from clsIngresos";
            db.QueryAsync<clsIngresos>(Qry);
        }

        /// <summary>
        /// With Cuantos true, only items given a positive quantity through Actualiza are returned.
        /// </summary>
        public Task<List<clsInventario>> GetInventario(bool Cuantos)
        {
            string Qry;
            Qry = "SELECT * from clsInventario";
            if (Cuantos)
            {
                Qry = Qry + " where Cuantos>0 ";
            }
            Qry = Qry + " order by Descripcion";
            return db.QueryAsync<clsInventario>(Qry);
        }

        /// <summary>
        /// An empty list means the code is absent; more than one row comes back if the code appears
        /// more than once.
        /// </summary>
        public Task<List<clsInventario>> ExisteCodigo(string codigo)
        {
            string Qry;
            Qry = "SELECT * from clsInventario where Codigo=?";
            return db.QueryAsync<clsInventario>(Qry, codigo);
        }

        public Task<List<clsClientes>> GetClientes()
        {
            string Qry;
            Qry = "SELECT * from clsClientes";
            return db.QueryAsync<clsClientes>(Qry);
        }

        public Task<List<clsPedido>> GetPedidos(bool Desc)
        {
            string Qry;
            Qry = "SELECT * from clsPedido";
            // With Desc false there is no ORDER BY, so rows come back in whatever order SQLite
            // returns them.
            if (Desc) { Qry = Qry + " order by Folio DESC"; }
            return db.QueryAsync<clsPedido>(Qry);
        }

        public Task<List<clsPedido>> GetPedidosANube()
        {
            string Qry;
            // Cancelled orders (Status 'C', set by CancelaPedido) are never selected for upload.
            Qry = "SELECT * from clsPedido where Sincronizado=0 and Status='A'";
            return db.QueryAsync<clsPedido>(Qry);
        }

        public Task<List<clsIngresos>> GetIngresosANube()
        {
            string Qry;
            Qry = "SELECT * from clsIngresos where Sincronizado=0";
            return db.QueryAsync<clsIngresos>(Qry);
        }

        public Task<List<clsPedido>> GetPedidosFecha(DateTime FechaI, DateTime FechaF)
        {
            // Moves the end to the last tick of its day, so an end of that day at 00:00 becomes
            // 23:59:59.9999999 and BETWEEN includes the whole final day.
            FechaF = FechaF.Date.AddDays(1).AddTicks(-1);
            return db.QueryAsync<clsPedido>("SELECT * from clsPedido where Fecha BETWEEN ? and ? order by Folio DESC",
                                                 FechaI,FechaF);
        }

        public Task<List<clsPedido>> GetPedidosFiltro(DateTime FechaI, DateTime FechaF, string Cliente, string FP)
        {
            string Qry;
            FechaF = FechaF.Date.AddDays(1).AddTicks(-1);
            // Parameters are positional, so each value is added in the same order as its
            // placeholder is appended.
            List<object> Parametros = new List<object> { FechaI, FechaF };
            Qry = "SELECT * from clsPedido where Fecha BETWEEN ? and ? ";
            // An empty string skips the filter; a null one still adds the clause with a null
            // parameter, and Clave=NULL matches no row.
            if (Cliente != "") { Qry = Qry + " and Clave=?"; Parametros.Add(Cliente); }
            if (FP != "") { Qry = Qry + " and FP=?"; Parametros.Add(FP); }
            Qry = Qry + " order by Folio DESC";
            return db.QueryAsync<clsPedido>(Qry, Parametros.ToArray());
        }

        public Task<List<clsIngresos>> GetIngresosFecha(DateTime FechaI, DateTime FechaF, string FP)
        {
            FechaF = FechaF.Date.AddDays(1).AddTicks(-1);
            // Only income not yet tied to a cut (IdCorteZ 0, as InsertaIngreso sets it) is
            // returned.
            return db.QueryAsync<clsIngresos>("SELECT * from clsIngresos where FP = ? and IdCorteZ=0 and Fecha BETWEEN ? and ? order by ID DESC",
                                                 FP, FechaI, FechaF);
        }

        public Task<List<clsDetalle>> GetDetalle(long IdFolio)
        {
            string Qry;
            Qry = "SELECT * from clsDetalle where IdFolio = " + IdFolio.ToString();
            return db.QueryAsync<clsDetalle>(Qry);
        }

        public void SaldaDocumento(long IDFolio)
        {
            string Qry;
            // Zeroes the balance and sets Status 'A', which makes the order eligible for
            // GetPedidosANube while its Sincronizado is 0.
            Qry = "UPDATE clsPedido set Saldo=0, Status='A', Pagada=1 Where Folio=" + IDFolio.ToString();
            db.QueryAsync<clsPedido>(Qry);
        }

        public void RealizaDevolucion(long IDFolio,double Monto)
        {
            string Qry;
            Qry = "UPDATE clsPedido set Saldo=Saldo - ?, Devoluciones = Devoluciones + ?, Sincronizado=0 Where Folio=" + IDFolio.ToString();
            // Monto is bound twice, once for each placeholder; resetting Sincronizado makes the
            // order go up again on the next upload.
            db.QueryAsync<clsPedido>(Qry, Monto, Monto);
        }

        /// <summary>
        /// Takes the returned quantity off the detail line and puts the same quantity back into
        /// stock.
        /// </summary>
        public void RealizaDevolucionPartida(long IDFolio,string Codigo,double Cantidad)
        {
            string Qry;
            Qry = "UPDATE clsDetalle set Cantidad = Cantidad - ?, Devoluciones = Devoluciones + ? Where Codigo = ? and IdFolio =" + IDFolio.ToString();
            db.QueryAsync<clsDetalle>(Qry, Cantidad, Cantidad, Codigo);

            Qry = "UPDATE clsInventario set Existencia=Existencia + ? Where Codigo=?";
            db.QueryAsync<clsInventario>(Qry, Cantidad, Codigo);
        }

        public void QuitaPartida(string Codigo)
        {
            string Qry;
            // Undoes Actualiza for one item and restores its order price to Precio1.
            Qry = "UPDATE clsInventario set Cuantos=0, Total=0, PrecioPedido=Precio1 Where Codigo=?";
            db.QueryAsync<clsInventario>(Qry, Codigo);
        }

        public void CancelaPedido(long Folio)
        {
            string Qry;
            Qry = "UPDATE clsPedido set Status='C' Where Folio=" + Folio.ToString();
            db.QueryAsync<clsPedido>(Qry);
        }

        /// <summary>
        /// Total is Precio times Cuantos computed as double; for example, Precio 12.50 and Cuantos
        /// 3 store Total 37.5, while PrecioPedido is bound as the decimal.
        /// </summary>
        public void Actualiza(string Codigo,double Cuantos,decimal Precio)
        {
            string Qry;
            double Total;
            Total = (double)Precio;
            Total = Total * Cuantos;
            Qry = "UPDATE clsInventario set Cuantos=?, PrecioPedido= ?, Total= ? Where Codigo=?";
            db.QueryAsync<clsInventario>(Qry, Cuantos, Precio, Total, Codigo);
        }

        public void EditaExistencia(string Codigo,double Existencia)
        {
            string Qry;
            // Overwrites stock with an absolute value instead of adjusting it.
            Qry = "UPDATE clsInventario set Existencia=? Where Codigo=?";
            db.QueryAsync<clsInventario>(Qry, Existencia, Codigo);
        }

        public void ActualizaPedidos()
        {
            string Qry;
            // Marks every order, including cancelled ones and any not returned by GetPedidosANube.
            Qry = "UPDATE clsPedido set Sincronizado=1";
            db.QueryAsync<clsPedido>(Qry);
        }

        public void ActualizaIngresos()
        {
            string Qry;
            Qry = "UPDATE clsIngresos set Sincronizado=1";
            db.QueryAsync<clsIngresos>(Qry);
        }

        public void CuantosIguala0()
        {
            string Qry;
            // Unlike LiberaInventario, this leaves PrecioPedido and Total unchanged.
            Qry = "UPDATE clsInventario set Cuantos=0";
            db.QueryAsync<clsInventario>(Qry);
        }

        /// <summary>
        /// Returns the task so a caller can await the delete before reloading through
        /// InsertaProducto.
        /// </summary>
        public Task EliminaInventario()
        {
            string Qry;
            Qry = "DELETE from clsInventario";
            return db.QueryAsync<clsInventario>(Qry);
        }

        public Task EliminaClientes()
        {
            string Qry;
            Qry = "DELETE from clsClientes";
            return db.QueryAsync<clsClientes>(Qry);
        }

        public Task<int> InsertaIngreso(long IdFolio, double Total, string Observaciones, string FP)
        {
            clsIngresos ing = new clsIngresos();
            ing.IdFolio = IdFolio;
            ing.Fecha = DateTime.Now;
            ing.Total = Total;
            ing.Observaciones = Observaciones;
            // IdCorteZ 0 lets GetIngresosFecha find the row, and Sincronizado false queues it for
            // GetIngresosANube.
            ing.IdCorteZ = 0;
            ing.FP = FP;
            ing.Sincronizado = false;
            return db.InsertAsync(ing);
        }

        public Task<int> InsertaProducto(clsInventario inve)
        {
            return db.InsertAsync(inve);
        }

        public Task<int> InsertaCliente(clsClientes clie)
        {
            return db.InsertAsync(clie);
        }

        public Task<int> InsertaPedido(clsPedido ped)
        {
            return db.InsertAsync(ped);
        }

        public Task<int> InsertaDetalle(clsDetalle detalle)
        {
            return db.InsertAsync(detalle);
        }

        public Task RebajaInventario(double Cantidad, string Codigo)
        {
            string Qry;
            // No lower bound is checked, so Existencia can fall below zero.
            Qry = "UPDATE clsInventario set Existencia=Existencia - ? Where Codigo=?";
            return db.QueryAsync<clsInventario>(Qry, Cantidad, Codigo);
        }

        public Task AñadeExistencia(double Cantidad, string Codigo)
        {
            string Qry;
            Qry = "UPDATE clsInventario set Existencia=Existencia + ? Where Codigo=?";
            return db.QueryAsync<clsInventario>(Qry, Cantidad, Codigo);
        }

        public Task LiberaInventario()
        {
            string Qry;
            // Clears quantities and prices on all items but, unlike QuitaPartida, leaves Total as
            // it was.
            Qry = "UPDATE clsInventario set Cuantos=0, PrecioPedido=Precio1 ";
            return db.QueryAsync<clsInventario>(Qry);
        }
        #endregion
    }
}
