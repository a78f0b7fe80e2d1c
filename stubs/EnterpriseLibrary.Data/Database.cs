// Stand-in for Enterprise Library's data block: only the members that the site calls. Each call runs a stored
// procedure in MariaDB through MySqlConnector, its values given as parameters.
using System.Data;
using System.Linq;
using MySqlConnector;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        public static Database CreateDatabase(string connectionString, bool isConnectionString)
        {
            return new Database(connectionString);
        }
    }

    public class Database
    {
        private readonly string connectionString;

        public Database(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public int ExecuteNonQuery(string storedProcedureName, params object[] parameterValues)
        {
            using (var connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                return CreateCommand(connection, storedProcedureName, parameterValues).ExecuteNonQuery();
            }
        }

        public DataSet ExecuteDataSet(string storedProcedureName, params object[] parameterValues)
        {
            var ds = new DataSet();
            using (var connection = new MySqlConnection(connectionString))
            {
                new MySqlDataAdapter(CreateCommand(connection, storedProcedureName, parameterValues)).Fill(ds);
            }
            return ds;
        }

        private static MySqlCommand CreateCommand(MySqlConnection connection, string storedProcedureName, object[] parameterValues)
        {
            var command = new MySqlCommand("CALL " + storedProcedureName + "(" + string.Join(", ", parameterValues.Select((value, i) => "@p" + i)) + ")", connection);
            for (int i = 0; i < parameterValues.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, parameterValues[i]);
            }
            return command;
        }
    }
}
