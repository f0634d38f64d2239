/*
 * Runs SQL Server commands for the data layer. Each call opens its own SqlConnection from the
 * stored connection string and closes it before returning. The exception is the reader methods,
 * which hand the still-open connection to the returned reader. SetConnectionInfo builds the
 * connection string that every instance method reads, so it must be called first. Results and
 * failures come back in a LeopardReturn: row counts, scalar values, named column values or filled
 * DataTables, with SqlException messages turned into error results. Parameterized overloads turn
 * each Hashtable key into an "@key" parameter and send null values as DBNull.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using Leopard.Cache;
using Leopard.Util;
using System.Data.SqlTypes;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using System.Xml;

namespace Leopard.Data
{
    public class SqlServerDatabaseManager
        : DatabaseManager
    {
        /// <summary>
        /// Checks a connection string without storing it: it opens a connection and reports
        /// success, or reports the exception message if Open fails.
        /// </summary>
        public static LeopardReturn ConnectTest(string connectionString)
        {
            LeopardReturn ret = new LeopardReturn();

            SqlConnection thisConnection = new SqlConnection(connectionString);

            try
            {
                thisConnection.Open();

                return ret.ReturnSuccess();
            }
            catch (System.Exception e)
            {
                return ret.ReturnError(e.Message);
            }
            finally
            {
                // The finally block runs after both the success return and the error return, so
                // the probe connection is closed either way.
                thisConnection.Close();
            }
        }

        public SqlServerDatabaseManager(string dbms)
            : base(dbms)
        {
        }

        /// <summary>
        /// Windows mode ignores UserName and Password and uses integrated security, while any other
        /// mode puts them into the string. The method always returns true and does not test the
        /// connection.
        /// </summary>
        public bool SetConnectionInfo(ESqlServerAuthorizationMode AuthorizationMode, string ServerName, string DatabaseName, string UserName, string Password)
        {
            if (AuthorizationMode == ESqlServerAuthorizationMode.Windows)
            {
                m_ConnectionString = string.Format("server={0:S};database={1:S};integrated security=true;",
                    ServerName, DatabaseName);
            }
            else
            {
                m_ConnectionString = string.Format("server={0:S};database={1:S};User Id={2:S};pwd={3:S};",
                    ServerName, DatabaseName, UserName, Password);
            }

            return true;
        }

        /// <summary>
        /// Does the same probe as the static overload, but against the string stored by
        /// SetConnectionInfo.
        /// </summary>
        public override LeopardReturn ConnectTest()
        {
            LeopardReturn ret = new LeopardReturn();

            SqlConnection thisConnection = new SqlConnection(m_ConnectionString);

            try
            {
                thisConnection.Open();

                return ret.ReturnSuccess();
            }
            catch (System.Exception e)
            {
                return ret.ReturnError(e.Message);
            }
            finally
            {
                thisConnection.Close();
            }
        }

        public override TransactionWork GetTransactionWork()
        {
            // Passes this manager to the transaction object, which therefore uses the same
            // connection settings.
            return new SqlServerTransactionWork(this);
        }


        public override LeopardReturn ExecuteNonQuery(string sql)
        {
            LeopardReturn ret = new LeopardReturn();
            SqlConnection thisConnection = new SqlConnection();
            SqlCommand thisCommand = new SqlCommand();


            try
            {
                thisConnection.ConnectionString = this.ConnectionString;

                //Set the Command object properties.
                thisCommand.Connection = thisConnection;
                thisCommand.CommandText = sql;
                thisCommand.CommandType = CommandType.Text;

                //Open the Connection and execute the Command.
                thisConnection.Open();

                // The number of rows the statement affected goes back in RowCount for the caller
                // to check.
                ret.RowCount = thisCommand.ExecuteNonQuery();

                ret.SetSuccess();
            }
            catch (SqlException e)
            {
                // Only SqlException becomes an error result, and the SQL text is logged so the
                // failing statement can be traced.
                LeopardLog.Error(sql);
                ret.SetError(e.Message);
            }
            finally
            {
                // Disposal runs on success and on failure alike, so the connection does not
                // outlive the call.
                thisCommand.Dispose();

                //Close the Connection.
                thisConnection.Close();
                thisConnection.Dispose();
            }

            return ret;
        }

        public override LeopardReturn ExecuteNonQuery(string sql, Hashtable Parameters)
        {
            LeopardReturn ret = new LeopardReturn();
            SqlConnection thisConnection = new SqlConnection();
            SqlCommand thisCommand = new SqlCommand();


            try
            {
                thisConnection.ConnectionString = this.ConnectionString;

                //Set the Command object properties.
                thisCommand.Connection = thisConnection;
                thisCommand.CommandText = sql;
                thisCommand.CommandType = CommandType.Text;
                // Parameters must not be null here. Each key becomes "@key", so key "Id" binds to
                // @Id in the SQL text.
                foreach (string key in Parameters.Keys)
                {
                    // A null value is replaced by DBNull.Value, which the server receives as SQL
                    // NULL.
                    thisCommand.Parameters.Add(new SqlParameter("@" + key, Parameters[key] ?? DBNull.Value));
                }

                //Open the Connection and execute the Command.
                thisConnection.Open();
                ret.RowCount = thisCommand.ExecuteNonQuery();
                ret.SetSuccess();
            }

            catch (SqlException e)
            {
                LeopardLog.Error(sql);
                ret.SetError(e.Message);
            }
            finally
            {
                thisCommand.Parameters.Clear();
                thisCommand.Dispose();

                //Close the Connection.
                thisConnection.Close();
                thisConnection.Dispose();
            }

            return ret;
        }

        /// <summary>
        /// Returns a live reader through dr and leaves its connection open, because the reader owns
        /// that connection.
        /// </summary>
        public override LeopardReturn GetReader(string sql, out System.Data.Common.DbDataReader dr)
        {
            LeopardReturn ret = new LeopardReturn();
            SqlConnection thisConnection = new SqlConnection();
            SqlCommand thisCommand = new SqlCommand();

            // dr starts as null, so callers see null whenever the result is an error.
            dr = null;

            try
            {
                thisConnection.ConnectionString = this.ConnectionString;

                //Set the Command object properties.
                thisCommand.Connection = thisConnection;
                thisCommand.CommandText = sql;
                thisCommand.CommandType = CommandType.Text;

                //Open the Connection and execute the Command.
                thisConnection.Open();
                // CommandBehavior.CloseConnection ties the connection's lifetime to the reader, so
                // the caller must close or dispose dr to release the connection.
                dr = thisCommand.ExecuteReader(CommandBehavior.CloseConnection);

                ret.SetSuccess();
            }
            catch (SqlException e)
            {
                LeopardLog.Error(sql);
                ret.SetError(e.Message);
            }
            finally
            {
                // Only the command is disposed; closing the connection here would make the
                // returned reader unusable.
                thisCommand.Dispose();
            }

            return ret;
        }

        public override LeopardReturn GetReader(string sql, Hashtable Parameters, out System.Data.Common.DbDataReader dr)
        {
            LeopardReturn ret = new LeopardReturn();
            SqlConnection thisConnection = new SqlConnection(this.ConnectionString);
            SqlCommand thisCommand = new SqlCommand();

            dr = null;

            try
            {
                thisConnection.ConnectionString = this.ConnectionString;

                //Set the Command object properties.
                thisCommand.Connection = thisConnection;
                thisCommand.CommandText = sql;
                thisCommand.CommandType = CommandType.Text;

                // Parameters must not be null, and keys map to "@key" names the same way as in the
                // other overloads.
                foreach (string key in Parameters.Keys)
                {
                    thisCommand.Parameters.Add(new SqlParameter("@" + key, Parameters[key] ?? DBNull.Value));
                }

                //Open the Connection and execute the Command.
                thisConnection.Open();
                dr = thisCommand.ExecuteReader(CommandBehavior.CloseConnection);

                ret.SetSuccess();
            }
            catch (SqlException e)
            {
                LeopardLog.Error(sql);
                ret.SetError(e.Message);
            }
            finally
            {
                thisCommand.Parameters.Clear();
                thisCommand.Dispose();
            }

            return ret;
        }


        public override LeopardReturn ExecuteScalar(string sql)
        {
            LeopardReturn ret = new LeopardReturn();

            SqlConnection thisConnection = new SqlConnection();
            SqlCommand thisCommand = new SqlCommand();
            try
            {
                thisConnection.ConnectionString = this.ConnectionString;

                //Set the Command object properties.
                thisCommand.Connection = thisConnection;
                thisCommand.CommandText = sql;
                thisCommand.CommandType = CommandType.Text;

                //Open the Connection and execute the Command.
                thisConnection.Open();
                // ExecuteScalar gives the first column of the first row, and ReturnValue is null
                // when the query returns no rows.
                ret.ReturnValue = thisCommand.ExecuteScalar();

                ret.SetSuccess();
            }
            catch (SqlException e)
            {
                LeopardLog.Error(sql);
                ret.SetError(e.Message);
            }
            finally
            {

                //Close the Connection.
                thisCommand.Dispose();
                thisConnection.Close();
                thisConnection.Dispose();
            }

            return ret;
        }

        public override LeopardReturn ExecuteScalar(string sql, Hashtable Parameters)
        {
            LeopardReturn ret = new LeopardReturn();

            SqlConnection thisConnection = new SqlConnection();
            SqlCommand thisCommand = new SqlCommand();
            try
            {
                thisConnection.ConnectionString = this.ConnectionString;

                //Set the Command object properties.
                thisCommand.Connection = thisConnection;
                thisCommand.CommandText = sql;
                thisCommand.CommandType = CommandType.Text;

                foreach (string key in Parameters.Keys)
                {
                    thisCommand.Parameters.Add(new SqlParameter("@" + key, Parameters[key] ?? DBNull.Value));
                }

                //Open the Connection and execute the Command.
                thisConnection.Open();
                // Follows the same scalar rule: the value is the first column of the first row, or
                // null when no rows come back.
                ret.ReturnValue = thisCommand.ExecuteScalar();

                ret.SetSuccess();
            }
            catch (SqlException e)
            {
                LeopardLog.Error(sql);
                ret.SetError(e.Message);
            }
            finally
            {
                thisCommand.Parameters.Clear();
                thisCommand.Dispose();

                //Close the Connection.
                thisConnection.Close();
                thisConnection.Dispose();

            }

            return ret;
        }

        /// <summary>
        /// Reads a one-row result into named values, storing each column's name and value in the
        /// return object through SetValue.
        /// </summary>
        public override LeopardReturn ExecuteMultiScalar(string sql)
        {
            LeopardReturn ret = new LeopardReturn();

            SqlConnection thisConnection = new SqlConnection(this.ConnectionString);
            SqlDataAdapter thisAdapter = new SqlDataAdapter(sql, thisConnection);

            try
            {
                //Open the Connection and execute the Command.
                thisConnection.Open();

                DataSet ds = new DataSet();
                // Fill leaves the connection open because it was already opened above, and the
                // finally block closes it.
                thisAdapter.Fill(ds, "mytable");

                DataTable dt = ds.Tables["mytable"];
                // Zero rows and more than one row both end here: a return code is set instead of
                // success, and the finally block still closes the connection.
                if (dt.Rows.Count != 1)
                {
                    ret.ReturnCode = "0001";
                    return ret;
                }

                // For a row with columns Name and Age, the caller can read the values stored under
                // "Name" and "Age".
                foreach (DataColumn dc in dt.Columns)
                {
                    ret.SetValue(dc.ColumnName, dt.Rows[0][dc]);
                }

                ret.SetSuccess();
            }
            catch (SqlException e)
            {
                LeopardLog.Error(sql);
                ret.SetError(e.Message);
            }
            finally
            {
                //Close the Connection.
                thisConnection.Close();
                thisConnection.Dispose();
            }

            return ret;
        }

        public override LeopardReturn ExecuteMultiScalar(string sql, Hashtable Parameters)
        {
            LeopardReturn ret = new LeopardReturn();

            SqlConnection thisConnection = new SqlConnection(this.ConnectionString);
            SqlDataAdapter thisAdapter = new SqlDataAdapter(sql, thisConnection);

            // Unlike the ExecuteNonQuery, GetReader and ExecuteScalar overloads that take a
            // Hashtable, this one accepts null or empty Parameters and treats them as no
            // parameters.
            if (Parameters != null && Parameters.Count > 0)
            {
                foreach (string key in Parameters.Keys)
                {
                    thisAdapter.SelectCommand.Parameters.Add(new SqlParameter("@" + key, Parameters[key] ?? DBNull.Value));
                }
            }

            try
            {
                //Open the Connection and execute the Command.
                thisConnection.Open();

                DataSet ds = new DataSet();
                thisAdapter.Fill(ds, "mytable");

                DataTable dt = ds.Tables["mytable"];
                if (dt.Rows.Count != 1)
                {
                    ret.ReturnCode = "0001";
                    return ret;
                }

                foreach (DataColumn dc in dt.Columns)
                {
                    ret.SetValue(dc.ColumnName, dt.Rows[0][dc]);
                }

                ret.SetSuccess();
            }
            catch (SqlException e)
            {
                LeopardLog.Error(sql);
                ret.SetError(e.Message);
            }
            finally
            {
                //Close the Connection.
                thisConnection.Close();
                thisConnection.Dispose();
            }

            return ret;
        }

        /// <summary>
        /// The shorter overloads all lead to the full GetDataTable, passing null parameters and 0,
        /// 0 for paging where none are given.
        /// </summary>
        public override LeopardReturn GetDataTable(string sql, out DataTable dt)
        {
            return GetDataTable(sql, null, out dt);
        }

        public override LeopardReturn GetDataTable(string sql, Hashtable Parameters, out DataTable dt)
        {
            return GetDataTable(sql, Parameters, 0, 0, out dt);
        }

        public override LeopardReturn GetDataTable(string sql, int startindex, int maxcount, out DataTable dt)
        {
            return GetDataTable(sql, null, startindex, maxcount, out dt);
        }

        /// <summary>
        /// Fills dt with the query result, or with one page of it, and dt stays null if an error
        /// occurs.
        /// </summary>
        public override LeopardReturn GetDataTable(string sql, Hashtable Parameters, int startindex, int maxcount, out DataTable dt)
        {
            LeopardReturn ret = new LeopardReturn();

            SqlConnection thisConnection = new SqlConnection(this.ConnectionString);
            SqlDataAdapter thisAdapter = new SqlDataAdapter(sql, thisConnection);

            dt = null;

            if (Parameters != null && Parameters.Count > 0)
            {
                foreach (string key in Parameters.Keys)
                {
                    thisAdapter.SelectCommand.Parameters.Add(new SqlParameter("@" + key, Parameters[key] ?? DBNull.Value));
                }
            }

            try
            {
                //Open the Connection and execute the Command.
                thisConnection.Open();

                DataSet DS = new DataSet();
                // Passing 0 and 0 returns the whole result. Otherwise Fill skips startindex
                // records and keeps up to maxcount: startindex 20 with maxcount 10 gives records
                // 20 to 29, and startindex 5 with maxcount 0 keeps every record from 5 onward.
                if (startindex == 0 && maxcount == 0)
                    thisAdapter.Fill(DS, "mytable");
                else
                    thisAdapter.Fill(DS, startindex, maxcount, "mytable");

                // The name "mytable" only links the Fill call to this lookup.
                dt = DS.Tables["mytable"];

                ret.SetSuccess();
            }
            catch (SqlException e)
            {
                LeopardLog.Error(sql);
                ret.SetError(e.Message);
            }
            finally
            {
                //Close the Connection.
                thisConnection.Close();
                thisConnection.Dispose();
            }

            return ret;
        }

        /// <summary>
        /// Loads rows from an XML file into a table. It reads the table's schema through a select,
        /// replaces the filled rows with the rows from the XML, and inserts them through commands
        /// generated by SqlCommandBuilder.
        /// </summary>
        public override LeopardReturn ImportTableData(string TableName, string XmlFilePath, bool HasIdentityKey)
        {
            LeopardReturn ret = new LeopardReturn();

            SqlConnection thisConnection = new SqlConnection(this.ConnectionString);
            try
            {
                //Open the Connection and execute the Command.
                thisConnection.Open();

                // The identity_insert statement runs only when HasIdentityKey is true. It runs on
                // the same open connection that later performs the inserts, so identity values
                // given in the XML are accepted for that session.
                string sql = string.Format("set identity_insert {0:S} on", TableName);
                SqlCommand thisCommand = new SqlCommand(sql, thisConnection);
                int count = HasIdentityKey ? thisCommand.ExecuteNonQuery() : 0;

                sql = string.Format("select * from {0:S}", TableName);
                SqlDataAdapter thisAdapter = new SqlDataAdapter(sql, thisConnection);
                // The builder generates the insert command from the columns of the select above.
                SqlCommandBuilder thisBuilder = new SqlCommandBuilder(thisAdapter);

                DataSet DS = new DataSet();
                thisAdapter.Fill(DS, TableName);

                DataTable ta = DS.Tables[TableName];
                // Removing the filled rows without marking them deleted leaves only the rows read
                // from the XML as changes, so Update inserts those rows and deletes nothing.
                ta.Rows.Clear();
                XmlReaderSettings xmlSettings = new XmlReaderSettings();
                // DTDs are ignored and no resolver is set, so parsing fetches no external
                // resources.
                xmlSettings.DtdProcessing = DtdProcessing.Ignore;
                xmlSettings.XmlResolver = null;
                using (XmlReader xmlReader = XmlReader.Create(XmlFilePath, xmlSettings))
                {
                    ta.ReadXml(xmlReader);
                }

                // GetChanges returns null when the XML added no rows, which is why Update is
                // skipped in that case.
                DataTable da = ta.GetChanges();

                if (da != null)
                    thisAdapter.Update(da);

                ret.SetSuccess();
            }
            catch (SqlException e)
            {
                ret.SetError(e.Message);
            }
            finally
            {
                //Close the Connection.
                thisConnection.Close();
                thisConnection.Dispose();
            }

            return ret;
        }
    }
}
