// Stands in for the game's HTTP server: start-up (port, served version), the images and the APK the client downloads.
using System.IO.Compression;
using System.Text;

namespace GameServer;

public static class GameServerApp
{
    // Command line: [port] [--version <name>]; default port 5080.
    public static void Main(string[] args)
    {
        int port = 5080;
        string version = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--version" && i + 1 < args.Length) version = args[++i];
            else if (int.TryParse(args[i], out var p)) port = p;
        }
        var app = Start(port, version);
        Console.WriteLine($"GameServer on http://127.0.0.1:{port}/");
        app.WaitForShutdown();
    }

    // Starts the server (tests call this in-process); dispose the result to stop it.
    public static WebApplication Start(int port, string version = null)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
        builder.Logging.ClearProviders();
        var app = builder.Build();
        var server = new ServerState($"http://127.0.0.1:{port}/", version);
        app.Run(ctx => Serve(server, ctx));
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    static async Task Serve(ServerState server, HttpContext ctx)
    {
        string path = ctx.Request.Path.Value ?? "";
        if (path.StartsWith("/img/"))
        {
            ctx.Response.ContentType = "image/png";
            await ctx.Response.Body.WriteAsync(Png(64, 64, (uint)path.GetHashCode()));
            return;
        }
        if (path.StartsWith("/apk/"))
        {
            ctx.Response.ContentType = "application/vnd.android.package-archive";
            await ctx.Response.Body.WriteAsync(Encoding.ASCII.GetBytes("PK stand-in apk " + server.Version));
            return;
        }
        string body;
        if (path == "/__test/state")
        {
            using var reader = new StreamReader(ctx.Request.Body);
            body = server.TestState(HttpMethods.IsPost(ctx.Request.Method) ? await reader.ReadToEndAsync() : null);
        }
        else
        {
            var form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : FormCollection.Empty;
            body = server.Answer(path.Substring(1), form.ToDictionary(f => f.Key, f => f.Value.ToString()));
            if (body == null) { ctx.Response.StatusCode = 404; return; }
        }
        ctx.Response.ContentType = "application/json";
        await ctx.Response.WriteAsync(body);
    }

    // A solid-colour RGB PNG: signature, IHDR, one zlib IDAT of unfiltered rows, IEND.
    public static byte[] Png(int w, int h, uint rgb)
    {
        var raw = new byte[(w * 3 + 1) * h];
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
            {
                int o = y * (w * 3 + 1) + 1 + x * 3;
                raw[o] = (byte)(rgb >> 16); raw[o + 1] = (byte)(rgb >> 8); raw[o + 2] = (byte)rgb;
            }
        var z = new MemoryStream();
        using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw);
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        Chunk(png, "IHDR", [.. BigEndian(w), .. BigEndian(h), 8, 2, 0, 0, 0]);
        Chunk(png, "IDAT", z.ToArray());
        Chunk(png, "IEND", []);
        return png.ToArray();
    }

    static void Chunk(Stream s, string type, byte[] data)
    {
        byte[] typeAndData = [.. Encoding.ASCII.GetBytes(type), .. data];
        s.Write(BigEndian(data.Length));
        s.Write(typeAndData);
        uint crc = 0xFFFFFFFF;
        foreach (byte b in typeAndData)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
        }
        s.Write(BigEndian((int)~crc));
    }

    static byte[] BigEndian(int v) => [(byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v];
}
