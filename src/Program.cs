using System.Globalization;
using HotChocolate.AspNetCore.Authorization;
using HotChocolate.Types;
using JALVITRA.Integration.Map.DI.v1;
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
app.MapGraphQL();
app.Run();
