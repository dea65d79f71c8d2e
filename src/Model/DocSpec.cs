/*
 * Holds a document specification's header: gateway, name, optional date and source link, and a
 * version that callers must set.
 */
using JALVITRA.Enums;
using JALVITRA.Extensions;
using JALVITRA.Integration.Map.Interfaces.v1;

namespace JALVITRA.Integration.Map.DI.v1.Model;

public record DocSpec : BsonBase, IDocSpec
{
    public Gateway Gateway { get; set; }
    public required string Name { get; set; }
    public DateTimeOffset? Date { get; set; }
    public required Version Version { get; set; } = new Version(0, 0, 0, 0);
    public string? SourceLink { get; set; }
}
