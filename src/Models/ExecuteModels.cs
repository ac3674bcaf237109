/*
 * Request and result shapes: a procedure name goes in, and result sets come out as rows keyed by
 * column name.
 */
namespace MESF.Core.API.Models;

public class ExecuteRequest
{
    public string Method { get; set; }
}

public class ExecuteResult
{
    public List<ExecuteTable> Tables { get; set; } = new();
}

public class ExecuteTable
{
    public List<Dictionary<string, object>> Rows { get; set; } = new();
}
