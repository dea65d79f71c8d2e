/*
 * Checks, without starting the service, how versions are read from BSON, how a line's VisChar is
 * formed, how CsvReader parses a file, and how ImportHelper.LoadData handles a missing lines file
 * or a missing folder.
 */
using JALVITRA.Data.Csv;
using JALVITRA.Integration.Map.DI.v1.Helpers;
using JALVITRA.Integration.Map.DI.v1.Model;
using JALVITRA.Integration.Map.DI.v1.Serializers;
using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;

namespace Tests;

public class RuleTests
{
    [Theory]
    [InlineData(null, null)]
    [InlineData(" ", null)]
    [InlineData("1.2.0", "1.2.0")]
    public void VersionSerializer_ReadsNullBlankAndText(string? stored, string? expected)
    {
        // A null value is written as BSON null, and the reader is moved onto the field's value,
        // where Deserialize starts reading.
        using var reader = new BsonDocumentReader(new BsonDocument("v", stored is null ? BsonNull.Value : stored));
        reader.ReadStartDocument();
        reader.ReadName();

        var version = new VersionSerializer().Deserialize(BsonDeserializationContext.CreateRoot(reader));

        Assert.Equal(expected, version?.ToString());
    }

    [Fact]
    public void VisChar_NamesTheColumn_OrDashWithoutVisOrder()
    {
        Assert.Equal("ab28.due_date", new DocLine { VisOrder = 28, Field = "Due Date" }.VisChar);
        Assert.Equal("-", new DocLine { Field = "Due Date" }.VisChar);
    }

    [Fact]
    public void CsvReader_ReadsQuotesSkipsCommentsFromHeaderIndex()
    {
        var file = Path.GetTempFileName();
        // With HeaderIndex 1, title is skipped and NAME, COUNT is the header. The quoted field
        // keeps its tab, and its doubled quotes become single ones. The comment row is skipped,
        // and plain ends with an empty COUNT, which is read as null.
        File.WriteAllLines(file, ["title", "NAME\tCOUNT", "\"a\tb \"\"c\"\"\"\t1", "# comment", "plain\t"]);

        var rows = new CsvReader(file, new CsvSettings { HeaderIndex = 1 }).GetRows().ToList();

        Assert.Equal(2, rows.Count);
        Assert.Equal("a\tb \"c\"", rows[0].GetValue("NAME"));
        Assert.Equal(1, rows[0].GetValue<int?>("COUNT"));
        Assert.Null(rows[1].GetValue<int?>("COUNT"));
    }

    [Fact]
    public void LoadData_WithoutLinesFile_GivesNoLines_AndMissingFolderThrows()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        File.Copy(Path.Combine(ServiceFactory.Root, "templates/header.csv"), Path.Combine(folder, "header.csv"));

        var documents = ImportHelper.LoadData(folder).Cast<Document>().ToList();

        Assert.Equal(2, documents.Count);
        Assert.All(documents, d => Assert.Empty(d.DocLines));
        // The call itself has to throw, so LoadData must check the folder before any document is
        // enumerated.
        Assert.Throws<DirectoryNotFoundException>(() => ImportHelper.LoadData(Path.Combine(folder, "missing")));
    }
}
