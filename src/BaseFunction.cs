using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using ReflectionStudio.Core.Events;

namespace WPFExcelReport
{
    /// <summary>
    /// The base of the screen's data classes: the connection, the report service and the helpers
    /// that the queries share.
    /// </summary>
    public class BaseFunction
    {
        public OracleConnection OracleDB;
        public OracleCommand orlReadCommand = new OracleCommand();
        public IntexReptServBLClient proxy;

        public BaseFunction()
        {
        }
        public BaseFunction(Dictionary<String, Object> DicGlobalPara)
        {
            OracleDB = (OracleConnection)DicGlobalPara["OracleDB"];
            proxy = (IntexReptServBLClient)DicGlobalPara["proxy"];
        }

        /// <summary>The last length characters of value, or all of it when it is shorter.</summary>
        public string Right(string value, int length)
        {
            return value.Length <= length ? value : value.Substring(value.Length - length);
        }

        /// <summary>
        /// Hands the command's SQL to the report service and returns the DataSet it answers; when
        /// the service fails, the error is logged and the set has no table.
        /// </summary>
        public DataSet Connect2Proxy(OracleCommand orlCommand)
        {
            try
            {
                return proxy.QueryData(orlCommand.CommandText);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
                return new DataSet();
            }
        }
    }
}
