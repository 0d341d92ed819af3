using System.Data.OracleClient;

namespace INTEX.DataBase.Tools
{
    /// <summary>The screen's database tools: the connection and the report service it works with.</summary>
    public class INTEXDBC
    {
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;

        public INTEXDBC(OracleConnection OracleDB, IntexReptServBLClient proxy)
        {
            this.OracleDB = OracleDB;
            this.proxy = proxy;
        }
    }
}
