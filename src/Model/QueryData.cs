/*
 * Holds the query state kept with a Document: a lock flag, optional query text, column names and
 * grid columns.
 */
using System.Collections.Generic;
using JALVITRA.Integration.Map.Interfaces.v1;
using JALVITRA.ViewModels;
using HotChocolate.Types;

namespace JALVITRA.Integration.Map.DI.v1.Model;

public record QueryData : IQuery
{
    public QueryData() : base()
    {
        Value = null;
        // Being a HashSet, adding an already present column name has no effect.
        Columns = new HashSet<string>();
        GetGrid = new List<SchemaColumn>();
    }

    public bool Locked { get; set; }
    public string? Value { get; set; }
    public HashSet<string> Columns { get; set; }
    public List<SchemaColumn> GetGrid { get; set; }
}
