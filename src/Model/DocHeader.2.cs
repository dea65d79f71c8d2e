using JALVITRA.Integration.Map.Interfaces.v1;

namespace JALVITRA.Integration.Map.DI.v1.Model;

/// <summary>
/// Header of a mapping document; Uid doubles as the numeric value of the Gateway enum, so changing
/// it changes the gateway reported.
/// </summary>
public record DocHeader : IDocHeader
{
    public string? Licence { get; init; }
    public int Sequence { get; set; }
    public int Uid { get; set; }

    /// <summary>
    /// return the current Gateway reference according to <see cref="Uid"/> setup
    /// </summary>
    [MongoDB.Bson.Serialization.Attributes.BsonIgnore]
    public Enums.Gateway? Gateway => (Enums.Gateway?)Uid;
    public int? FatherUid { get; set; }
    public List<Enums.ObjType> ObjTypes { get; set; } = [];
    /// <summary>
    /// Version is stored through a custom serializer rather than the driver's default handling of
    /// System.Version.
    /// </summary>
    [MongoDB.Bson.Serialization.Attributes.BsonSerializer(typeof(Serializers.VersionSerializer))]
    public Version? Version { get; set; }
    public string? FileNameRef { get; set; }
    public string? Source { get; set; }
    public List<string> Tags { get; set; } = [];
    /// <summary>
    /// Internal members are part of the record's value equality, so two headers with equal public
    /// data can still compare unequal.
    /// </summary>
    internal CsvSettings Settings { get; set; } = new();
    internal DocSpec? DocSpec { get; set; }
}
