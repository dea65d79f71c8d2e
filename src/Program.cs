/*
 * Starts the GraphQL service over MongoDB documents. The database comes from the Mongo connection
 * string and the Database setting, and the Document collection and DocumentRepository are single
 * shared instances built on it. Callers are checked by JWT bearer authentication and the
 * authenticated-caller handler. When an Import folder is configured, its templates are stored
 * through the repository before the app starts serving.
 */
using System.Globalization;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;
using JALVITRA.Integration.Map.DI.v1;
using JALVITRA.Integration.Map.DI.v1.Helpers;
using JALVITRA.Integration.Map.DI.v1.Model;
using JALVITRA.Integration.Map.DI.v1.Repositories;
using MongoDB.Driver;

var builder = WebApplication.CreateBuilder(args);
var configuration = builder.Configuration;

builder.Services
    .AddSingleton(_ => new MongoClient(configuration.GetConnectionString("Mongo"))
        .GetDatabase(configuration["Database"]))
    .AddSingleton(s => s.GetRequiredService<IMongoDatabase>().GetCollection<Document>(Document.GetCollection()))
    .AddSingleton<DocumentRepository>()
    .AddHttpContextAccessor()
    .AddAuthentication().AddJwtBearer();

builder.Services
    .AddGraphQLServer()
    .AddAuthorizationCore()
    .AddAuthorizationHandler<AuthenticatedAuthorizationHandler>()
    .AddQueryType<Query>()
    .AddTypeExtension<DocumentQuery>()
    .AddType<DocumentType>()
    .BindRuntimeType<CultureInfo, StringType>()
    .AddTypeConverter<CultureInfo, string>(culture => culture.Name);

var app = builder.Build();

if (app.Configuration["Import"] is { } folder)
{
    var repository = app.Services.GetRequiredService<DocumentRepository>();
    foreach (Document document in ImportHelper.LoadData(folder))
    {
        // Built before the insert so that both messages name the template; a null header or spec
        // leaves that part blank.
        var template = $"template {document.DocHeader?.Uid} ({document.DocSpec?.Name}) of {document.Licence}";
        try
        {
            await repository.InsertAsync(document.Licence, document);
            Console.WriteLine($"Stored {template}");
        }
        catch (ArgumentException e)
        {
            Console.WriteLine($"Not stored {template}: {e.Message}");
        }
    }
}

app.MapGraphQL();
app.Run();
