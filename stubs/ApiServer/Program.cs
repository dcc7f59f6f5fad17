// Part of the cloud-API stand-in: `dotnet run --project stubs/ApiServer -- --urls http://127.0.0.1:5080 [--seed path/to/seed.json]`.
static string Arg(string[] args, string name)
{
    for (var i = 0; i < args.Length; i++)
    {
        if (args[i] == name && i + 1 < args.Length)
            return args[i + 1];
        if (args[i].StartsWith(name + "=", StringComparison.Ordinal))
            return args[i].Substring(name.Length + 1);
    }
    return null;
}

var url = Arg(args, "--urls") ?? Environment.GetEnvironmentVariable("ASPNETCORE_URLS") ?? "http://127.0.0.1:5080";
var app = await ApiServer.Server.StartAsync(url, Arg(args, "--seed"));
Console.WriteLine($"ApiServer (cloud-API stand-in) listening on {url}. Ctrl+C stops it.");
await app.WaitForShutdownAsync();
