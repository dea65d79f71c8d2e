namespace JALVITRA.ViewModels;

/// <summary>
/// A column of a query's grid.
/// </summary>
public class SchemaColumn
{
    public string? Name { get; set; }
}
