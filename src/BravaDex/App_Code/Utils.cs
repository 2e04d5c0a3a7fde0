/*
 * Runs SQL text against the BravaDex connection through whatever ADO.NET provider the
 * configuration names, and fills combo boxes from the results. The connection settings and
 * provider factory are static and are read once, when the class is first used. Each query builds a
 * new connection and command. getDataSet leaves opening and closing the connection to the adapter,
 * while ExecuteSQL opens it and disposes of it itself.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using DevExpress.Web.ASPxEditors;

namespace DRAVATRO.Library.Common
{
    public class Utils
    {
        #region Property
        public static string HomeURL = "~/";
        /// <summary>
        /// If the BravaDex entry is missing, cs is null and the next initializer throws, so the
        /// class cannot be used at all.
        /// </summary>
        private static ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings["BravaDex"];
        private static DbProviderFactory factory = DbProviderFactories.GetFactory(cs.ProviderName);
        #endregion
        #region Xử lý dữ liệu
        private DbCommand getCommand(string Sql)
        {
            DbConnection cn = factory.CreateConnection();
            cn.ConnectionString = cs.ConnectionString;
            DbCommand cmd = cn.CreateCommand();
            cmd.CommandText = Sql;
            return cmd;
        }
        public DataSet getDataSet(string Sql)
        {
            DataSet ds = new DataSet();
            DbDataAdapter da = factory.CreateDataAdapter();
            da.SelectCommand = getCommand(Sql);
            da.Fill(ds);
            return ds;
        }
        public DataTable getDataTable(string Sql)
        {
            // Fails when the statement yields no result set.
            return getDataSet(Sql).Tables[0];
        }
        public int ExecuteSQL(string Sql)
        {
            DbCommand cmd = getCommand(Sql);
            // Disposing closes the connection even when ExecuteNonQuery throws; the result is the
            // count of affected rows.
            using (cmd.Connection)
            {
                cmd.Connection.Open();
                return cmd.ExecuteNonQuery();
            }
        }
        public int getInt(object value)
        {
            int i;
            // Null, non-numeric or out-of-range input gives 0; for example "12" gives 12 and "1.5"
            // gives 0.
            return int.TryParse(Convert.ToString(value), out i) ? i : 0;
        }
        public object getValueComboBox(ASPxComboBox cbo)
        {
            return cbo.Value;
        }
        public void LoadComboBox(ASPxComboBox cbo, string Sql, object value, string text, bool selected)
        {
            DataTable dt = getDataTable(Sql);
            DataRow dr = dt.NewRow();
            dr[0] = value;
            dr[1] = text;
            dt.Rows.InsertAt(dr, 0);
            cbo.ValueField = dt.Columns[0].ColumnName;
            cbo.TextField = dt.Columns[1].ColumnName;
            cbo.DataSource = dt;
            cbo.DataBind();
            if (selected)
                cbo.SelectedIndex = 0;
        }
        public void fView(DataTable dt, string field)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
                dt.Rows[i][field] = string.Format("{0}. {1}", i + 1, dt.Rows[i][field]);
        }
        #endregion
    }
}
