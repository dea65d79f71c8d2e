/*
 * Runs the real Program in a test host against a database server that node launches once per test
 * run. Each factory names its own database and, optionally, an Import folder. Query sends GraphQL
 * requests, by default with a token signed by the same random key that the host's bearer settings
 * accept. Tests run one at a time because they share that server and, in places, the console.
 */
using System.Diagnostics;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

/// <summary>
/// The real Program on a database of its own in stubs/mongo, which is started once for the run.
/// </summary>
public class ServiceFactory(string database, string? import = null) : WebApplicationFactory<Program>
{
    /// <summary>
    /// Four levels above the build output folder, where the templates and stubs folders are found.
    /// </summary>
    public static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../"));
    private const string Issuer = "tests", Audience = "integration-map", MongoPort = "27117";
    private static readonly byte[] Key = RandomNumberGenerator.GetBytes(32);
    /// <summary>
    /// Lazy, so the server process is started once, by the first factory that configures a host.
    /// </summary>
    private static readonly Lazy<Process> Mongo = new(StartMongo);

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        _ = Mongo.Value;
        // The bearer issuer, audience and base64 key set here match what Query puts in its tokens.
        builder.UseEnvironment("Testing")
            .UseSetting("ConnectionStrings:Mongo", $"mongodb://127.0.0.1:{MongoPort}")
            .UseSetting("Database", database)
            .UseSetting("Authentication:Schemes:Bearer:ValidIssuer", Issuer)
            .UseSetting("Authentication:Schemes:Bearer:ValidAudiences:0", Audience)
            .UseSetting("Authentication:Schemes:Bearer:SigningKeys:0:Issuer", Issuer)
            .UseSetting("Authentication:Schemes:Bearer:SigningKeys:0:Value", Convert.ToBase64String(Key));
        if (import != null) builder.UseSetting("Import", import);
    }

    public async Task<JsonElement> Query(string query, bool signedIn = true)
    {
        var client = CreateClient();
        if (signedIn)
            client.DefaultRequestHeaders.Authorization = new("Bearer", new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
            {
                Issuer = Issuer,
                Audience = Audience,
                Subject = new ClaimsIdentity([new Claim("sub", "tester")]),
                SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(Key), SecurityAlgorithms.HmacSha256)
            }));
        var response = await client.PostAsJsonAsync("/graphql", new { query });
        return await response.Content.ReadFromJsonAsync<JsonElement>();
    }

    private static Process StartMongo()
    {
        var start = new ProcessStartInfo("node", Path.Combine(Root, "stubs/mongo/server.mjs")) { Environment = { ["MONGO_PORT"] = MongoPort } };
        var process = Process.Start(start)!;
        AppDomain.CurrentDomain.ProcessExit += (_, _) => process.Kill();
        // Polls the port every 100 ms. Once 50 retries have failed, the filter lets the
        // SocketException through and the server start fails.
        for (var tries = 0; ; tries++)
        {
            try
            {
                using var client = new TcpClient("127.0.0.1", int.Parse(MongoPort));
                return process;
            }
            catch (SocketException) when (tries < 50)
            {
                Thread.Sleep(100);
            }
        }
    }
}
