/*
 * Each call opens its own connection from the Default connection string, so calls share no
 * connection state. The reader's result sets become ExecuteTables of column-name-to-value rows,
 * and the connection, command and reader are disposed when the method returns.
 */
using System.Data;
using MESF.Core.API.Models;
using MySqlConnector;

namespace MESF.Core.API.Services;

public interface IExecutionService
{
    ExecuteResult ExecuteWithoutUser(ExecuteRequest request);
}

// Runs a request's Method as a stored procedure and returns every result set, in order.
public class ExecutionService : IExecutionService
{
    private readonly string _connectionString;

    public ExecutionService(IConfiguration configuration)
    {
        _connectionString = configuration.GetConnectionString("Default");
    }

    public ExecuteResult ExecuteWithoutUser(ExecuteRequest request)
    {
        using var connection = new MySqlConnection(_connectionString);
        connection.Open();
        using var command = new MySqlCommand(request.Method, connection) { CommandType = CommandType.StoredProcedure };
        using var reader = command.ExecuteReader();

        var result = new ExecuteResult();
        // Because this is a do-while, a table is added before NextResult is checked, so a
        // procedure that returns no rows still yields one empty table.
        do
        {
            var table = new ExecuteTable();
            while (reader.Read())
            {
                var row = new Dictionary<string, object>();
                for (var i = 0; i < reader.FieldCount; i++)
                    row[reader.GetName(i)] = reader.GetValue(i);
                table.Rows.Add(row);
            }
            result.Tables.Add(table);
        } while (reader.NextResult());

        return result;
    }
}
