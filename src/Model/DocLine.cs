/*
 * Describes one mapped document line: its order, report level and status, source table, column and
 * functions, default value, sample and length, and a lowercase display key derived from the
 * visible order and field name.
 */
using JALVITRA.Enums;
using JALVITRA.Extensions;
using JALVITRA.Integration.Map.Interfaces.v1;

namespace JALVITRA.Integration.Map.DI.v1.Model;
public record DocLine : IDocLine
{
    public int Sequence { get; set; }
    /// <summary>
    /// VisChar uses this value: null, zero or negative gives "-"; otherwise the ToExcelColumnsLike
    /// prefix, the number, a dot and Field with spaces as underscores, all lowercased, e.g. 3 and
    /// "Due Date" give "&lt;prefix&gt;3.due_date".
    /// </summary>
    public int? VisOrder { get; set; }

    /// <summary>
    /// return the excel representation 
    /// </summary>
    [MongoDB.Bson.Serialization.Attributes.BsonIgnore]
    public string? VisChar => VisOrder is > 0 ? $"{VisOrder.Value.ToExcelColumnsLike()}{VisOrder}.{Field?.Replace(" ", "_")}".ToLower() : "-";

    public ReportLevel ReportLevel { get; set; } = default;
    public int IndexLine { get; set; } = 0;
    public string? Field { get; set; }
    public string? VarField { get; init; } = "";
    public ReportLineStatus ReportLineStatus{ get; set; } = default;
    public string? Description { get; set; }
    public string? Table { get; set; }
    public string? Column { get; set; }
    public string? Function { get; set; }
    public string? DefaultValue { get; set; }
    public string? PrintFunction { get; set; }
    public int? Length { get; set; }
    public string? Sample { get; set; }
    public string? Comments { get; set; }
    public bool ReadOnly { get; set; }
}
