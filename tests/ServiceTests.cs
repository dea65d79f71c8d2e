/*
 * Drives the running service end to end through ServiceFactory. It covers paging of documents for
 * a signed-in caller, refusal without a token, repository lookups and duplicate checks, and the
 * startup import. Each test gets a fresh database name, so stored documents do not carry over
 * between tests, although all tests share one server.
 */
using System.Text.Json;
using JALVITRA.Integration.Map.DI.v1.Model;
using JALVITRA.Integration.Map.DI.v1.Repositories;
using Microsoft.Extensions.DependencyInjection;

namespace Tests;

public class ServiceTests
{
    /// <summary>
    /// xUnit builds a new instance per test, so each test gets its own database.
    /// </summary>
    private readonly string _database = Guid.NewGuid().ToString("N");

    /// <summary>
    /// The documents differ only in uid and spec name. The line with VisOrder 28 is served as
    /// visChar ab28.due_date.
    /// </summary>
    private static Document NewDocument(int uid) => new()
    {
        Licence = "LIC-T",
        Version = new Version(1, 0),
        DocHeader = new DocHeader { Licence = "LIC-T", Uid = uid },
        Spec = new DocSpec { Name = $"Template {uid}", Version = new Version(2, 1) },
        Settings = new CsvSettings(),
        DocLines = [new DocLine { Sequence = 1, VisOrder = 28, Field = "Due Date" }]
    };

    [Fact]
    public async Task Documents_AreServedPagedToASignedInCaller()
    {
        using var service = new ServiceFactory(_database);
        var repository = service.Services.GetRequiredService<DocumentRepository>();
        await repository.InsertAsync("LIC-T", NewDocument(1));
        await repository.InsertAsync("LIC-T", NewDocument(2));
        // {0} takes the optional after argument; the doubled braces stay literal braces after
        // string.Format.
        const string page = "documents(first: 1{0}) {{ nodes {{ header {{ uid }} spec {{ name }} lines {{ visChar }} settings {{ cultureInfo }} }} pageInfo {{ hasNextPage endCursor }} }}";

        var first = (await service.Query("{ " + string.Format(page, "") + " }")).GetProperty("data").GetProperty("documents");
        var cursor = first.GetProperty("pageInfo").GetProperty("endCursor").GetString();
        // The second page starts after the first page's end cursor. With two documents and first:
        // 1, it holds uid 2 and reports no next page.
        var second = (await service.Query("{ " + string.Format(page, $", after: \"{cursor}\"") + " }")).GetProperty("data").GetProperty("documents");

        var node = first.GetProperty("nodes")[0];
        Assert.Equal(1, node.GetProperty("header").GetProperty("uid").GetInt32());
        Assert.Equal("Template 1", node.GetProperty("spec").GetProperty("name").GetString());
        Assert.Equal("ab28.due_date", node.GetProperty("lines")[0].GetProperty("visChar").GetString());
        Assert.Equal("en-IE", node.GetProperty("settings").GetProperty("cultureInfo").GetString());
        Assert.True(first.GetProperty("pageInfo").GetProperty("hasNextPage").GetBoolean());
        Assert.Equal(2, second.GetProperty("nodes")[0].GetProperty("header").GetProperty("uid").GetInt32());
        Assert.False(second.GetProperty("pageInfo").GetProperty("hasNextPage").GetBoolean());
    }

    [Fact]
    public async Task Documents_WithoutToken_AreRefused()
    {
        using var service = new ServiceFactory(_database);

        // No Authorization header is sent, so the handler answers NotAuthenticated and the field
        // comes back null with that error code.
        var answer = await service.Query("{ documents { nodes { licence } } }", signedIn: false);

        Assert.Equal("AUTH_NOT_AUTHENTICATED", answer.GetProperty("errors")[0].GetProperty("extensions").GetProperty("code").GetString());
        Assert.Equal(JsonValueKind.Null, answer.GetProperty("data").GetProperty("documents").ValueKind);
    }

    [Fact]
    public async Task Repository_GetsDocumentByLogicalId_AndRefusesARepeat()
    {
        using var service = new ServiceFactory(_database);
        var repository = service.Services.GetRequiredService<DocumentRepository>();
        var document = NewDocument(1);
        await repository.InsertAsync("LIC-T", document);

        Assert.Equal(document.Id, repository.GetDocument(document.Lid).Id);
        Assert.Null(repository.GetDocument("no such lid"));
        // A second document with licence LIC-T and uid 1 is refused, while the same uid under
        // another licence is accepted.
        var refused = await Assert.ThrowsAsync<ArgumentException>(() => repository.InsertAsync("LIC-T", NewDocument(1)));
        Assert.Equal("Document already exists", refused.Message);
        await repository.InsertAsync("LIC-OTHER", NewDocument(1) with { Licence = "LIC-OTHER" });
    }

    [Fact]
    public async Task Import_StoresTemplatesOnce_ChildInheritsFatherLines()
    {
        var templates = Path.Combine(ServiceFactory.Root, "templates");
        var output = new StringWriter();
        // Output is captured before either host is built, because the import writes its results
        // during startup.
        Console.SetOut(output);
        using var service = new ServiceFactory(_database, templates);
        var answer = await service.Query("{ documents { nodes { header { uid tags } settings { cultureInfo delimiter headerIndex } lines { sequence field readOnly } } } }");
        using var again = new ServiceFactory(_database, templates);
        // Reading Services starts the second host, which imports the same folder into the same
        // database.
        _ = again.Services;
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });

        var nodes = answer.GetProperty("data").GetProperty("documents").GetProperty("nodes");
        Assert.Equal(2, again.Services.GetRequiredService<DocumentRepository>().GetDocuments().Count());
        // Splitting on the message gives one more part than it has occurrences, so 3 parts mean
        // both templates were refused once.
        Assert.Equal(2, output.ToString().Split("Document already exists").Length - 1);
        var father = nodes[0];
        Assert.Equal(["invoice", "export"], father.GetProperty("header").GetProperty("tags").EnumerateArray().Select(t => t.GetString()));
        Assert.Equal("\t", father.GetProperty("settings").GetProperty("delimiter").GetString());
        Assert.Equal(0, father.GetProperty("settings").GetProperty("headerIndex").GetInt32());
        // The second node has its own settings, and its lines are checked by sequence, field and
        // read-only flag.
        var child = nodes[1];
        Assert.Equal("pt-PT", child.GetProperty("settings").GetProperty("cultureInfo").GetString());
        Assert.Equal(-1, child.GetProperty("settings").GetProperty("headerIndex").GetInt32());
        var lines = child.GetProperty("lines").EnumerateArray().ToList();
        Assert.Equal([1, 2, 3, 4], lines.Select(l => l.GetProperty("sequence").GetInt32()));
        Assert.Equal("Invoice Id", lines[1].GetProperty("field").GetString());
        Assert.Equal([true, false, true, true], lines.Select(l => l.GetProperty("readOnly").GetBoolean()));
    }
}
