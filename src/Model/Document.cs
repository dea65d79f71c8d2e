/*
 * Defines the record stored in the "integration_map" MongoDB collection and its GraphQL type.
 * Interface-typed properties such as Header or Lines read and write through to concrete backing
 * properties, which alone are persisted under the BSON names "Header", "Spec", "Environments",
 * "Lines", "Settings" and "Query". DocumentType exposes only the fields it binds, renaming the
 * backing properties to those same names.
 */
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;
using JALVITRA.Attributes;
using JALVITRA.Extensions;
using JALVITRA.Integration.Map.Interfaces.v1;
using HotChocolate;
using HotChocolate.Types;
using MongoDB.Bson.Serialization.Attributes;
using JALVITRA.Integration.Map.DI.v1.Serializers;
using JALVITRA.Interfaces;
using JALVITRA.Interfaces.Csv;

namespace JALVITRA.Integration.Map.DI.v1.Model;

[MongoCollection("integration_map")]
public record Document : BsonBase, IDocument
{
    /// <summary>
    /// Both lists start empty, so Environments and Lines are never null after default construction
    /// unless an initializer assigns them.
    /// </summary>
    public Document() : base()
    {
        DocEnvironments = new List<DocEnvironment>();
        DocLines = new List<DocLine>();
    }

    public required string Licence { get; init; }

    [BsonSerializer(typeof(VersionSerializer))]
    public System.Version Version { get; set; }

    [GraphQLIgnore, BsonIgnore]
    public IDocHeader? Header
    {
        get => DocHeader;
        // The as cast turns any IDocHeader that is not a DocHeader into null instead of throwing.
        init => DocHeader = value as DocHeader;
    }

    [BsonElement("Header")] public DocHeader? DocHeader { get; init; }

    [GraphQLIgnore, BsonIgnore]
    public IDocSpec? Spec
    {
        get => DocSpec;
        init => DocSpec = value as DocSpec;
    }

    [BsonElement("Spec")] public DocSpec? DocSpec { get; init; }

    [GraphQLIgnore, BsonIgnore]
    public IEnumerable<IDocEnvironment>? Environments
    {
        get => DocEnvironments;
        // Cast throws InvalidCastException if any element is not a DocEnvironment, and ToList
        // stores a new list rather than the caller's sequence.
        init => DocEnvironments = value.Cast<DocEnvironment>().ToList();
    }

    [BsonElement("Environments")] public List<DocEnvironment> DocEnvironments { get; init; }

    [GraphQLIgnore, BsonIgnore]
    public IEnumerable<IDocLine>? Lines
    {
        get => DocLines;
        init => DocLines = value.Cast<DocLine>().ToList();
    }
    
    [BsonElement("Lines")] public List<DocLine> DocLines { get; init; }

    [GraphQLIgnore, BsonIgnore]
    public ICsvSettings? Settings
    {
        get => CsvSettings;
        init => CsvSettings = value as CsvSettings;
    }
    
    [BsonElement("Settings")] public CsvSettings? CsvSettings { get; init; }
    
    [GraphQLIgnore, BsonIgnore]
    public IQuery? Query
    {
        get => QueryData;
        init => QueryData = value as QueryData;
    }

    [BsonElement("Query")] public QueryData? QueryData { get; init; }
    /// <summary>
    /// Defaults to true when an initializer leaves it unset.
    /// </summary>
    public bool ReadOnly { get; init; } = true;

    /// <summary>
    /// Looks up the collection name for this record through MongoExtensions.
    /// </summary>
    public static string GetCollection() => MongoExtensions.GetCollectionName<Document>();
}

public sealed class DocumentType : ObjectType<Document>
{
    protected override void Configure(IObjectTypeDescriptor<Document> descriptor)
    {
        descriptor.Name("Document");
        // Only the fields listed below appear in the schema, so the BsonIgnore interface
        // properties stay hidden from GraphQL.
        descriptor.BindFieldsExplicitly();
        descriptor.Field(x => x.Id);
        descriptor.Field(x => x.Licence);
        descriptor.Field(x => x.Version);
        descriptor.Field(x => x.ReadOnly);
        descriptor.Field(x => x.DocHeader).Name("header");
        descriptor.Field(x => x.DocSpec).Name("spec");
        descriptor.Field(x => x.DocEnvironments).Name("environments");
        descriptor.Field(x => x.DocLines).Name("lines");
        descriptor.Field(x => x.CsvSettings).Name("settings");
        descriptor.Field(x => x.QueryData).Name("query");
    }
}
