/*
 * Carries a mine and group code and offers one static query helper over PostgreSQL through Npgsql.
 * The helper binds each extra argument as a named parameter and runs the query on a new
 * connection. It returns all rows loaded into a DataTable, disposing the reader, command and
 * connection before returning.
 */
using System.Data;
using Npgsql;

namespace IXVOTEC.MSRP.KJASystemInfo
{
    /// <summary>
    /// 煤矿、分组数据所在数据库的连接信息
    /// </summary>
    public class KJAToMSRPSdeDBConnectInfo
    {
        public KJAToMSRPSdeDBConnectInfo(string strMineCode, string strGroupCode)
        {
            ProMineCode = strMineCode;
            ProGroupCode = strGroupCode;
        }

        public string ProMineCode { get; private set; }

        public string ProGroupCode { get; private set; }

        /// <summary>
        /// 查询数据库（MSRPKJAConnInfo.ProConnectionString）；values 依次绑定到参数 @p0、@p1…
        /// </summary>
        public static DataTable FunGetDataTable(string strSql, params object[] values)
        {
            using (NpgsqlConnection _Conn = new NpgsqlConnection(MSRPKJAConnInfo.ProConnectionString))
            using (NpgsqlCommand _Cmd = new NpgsqlCommand(strSql, _Conn))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // Position decides the name: the first value binds to @p0, the second to @p1,
                    // so the SQL must use exactly those names.
                    _Cmd.Parameters.AddWithValue("p" + i, values[i]);
                }
                _Conn.Open();
                DataTable _Table = new DataTable();
                using (NpgsqlDataReader _Reader = _Cmd.ExecuteReader())
                {
                    _Table.Load(_Reader);
                }
                return _Table;
            }
        }
    }
}
