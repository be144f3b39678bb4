// Replacement of the file repository server that CalbeFen talks to, which is not to be had here.
// Units come from units.json, passwords are kept as MD5 hex hashes, uploaded files are kept in memory.
// Start: dotnet run --project stubs/RepositoryServer -- --urls http://127.0.0.1:5029
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

var app = WebApplication.CreateBuilder(args).Build();

var options = new JsonSerializerOptions(JsonSerializerDefaults.Web) { ReadCommentHandling = JsonCommentHandling.Skip };
var units = JsonSerializer.Deserialize<List<Unit>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "units.json")), options)!;
var files = new List<StoredFile>();

string Hash(string input) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(input)));
Unit? FindUnit(HttpRequest request) => units.FirstOrDefault(u => u.UnitId.ToString() == request.Headers["login"]);
Unit? LoggedIn(HttpRequest request)
{
    var unit = FindUnit(request);
    return unit?.Password != null && unit.Password == request.Headers["password"] ? unit : null;
}

app.MapGet("/user", () => units.Select(u => new { u.Id, u.Name, u.UnitCode, u.UnitId, EmptyPassword = u.Password == null }));

app.MapPost("/password", (HttpRequest request) =>
{
    var unit = FindUnit(request);
    if (unit == null || unit.Password != null) return Results.BadRequest();
    unit.Password = Hash(request.Headers["password"].ToString());
    return Results.Created();
});

app.MapGet("/password", (HttpRequest request) =>
{
    var unit = FindUnit(request);
    var valid = unit?.Password != null && unit.Password == Hash(request.Headers["password"].ToString());
    return Results.Json(valid, statusCode: valid ? StatusCodes.Status200OK : StatusCodes.Status401Unauthorized);
});

app.MapPost("/file", async (HttpRequest request) =>
{
    var unit = LoggedIn(request);
    if (unit == null) return Results.Unauthorized();
    var upload = (await request.ReadFormAsync()).Files["file"];
    if (upload == null) return Results.BadRequest();
    using var content = new MemoryStream();
    await upload.CopyToAsync(content);
    var uuid = Guid.NewGuid().ToString();
    lock (files) files.Add(new StoredFile(files.Count + 1, uuid + Path.GetExtension(upload.FileName), upload.FileName,
        uuid, request.Headers["description"], DateTime.Now, unit, content.ToArray()));
    return Results.Created();
});

app.MapGet("/file", (HttpRequest request) =>
{
    var unit = LoggedIn(request);
    if (unit == null) return Results.Unauthorized();
    lock (files)
    {
        if (request.Headers.ContainsKey("filename"))
        {
            var file = files.FirstOrDefault(f => f.Uuid == request.Headers["filename"]);
            return file == null ? Results.NotFound() : Results.File(file.Content, "application/octet-stream", file.Name);
        }
        var all = request.Headers["all"] == "true";
        return Results.Ok(files.Where(f => all || f.Unit == unit)
            .Select(f => new { f.Id, f.Name, f.OriginalName, f.Uuid, f.Description, f.Date, UnitName = f.Unit.Name }).ToList());
    }
});

app.Run();

class Unit
{
    public int Id { get; set; }
    public string Name { get; set; } = "";
    public string UnitCode { get; set; } = "";
    public int UnitId { get; set; }
    public string? Password { get; set; }
}

record StoredFile(int Id, string Name, string OriginalName, string Uuid, string? Description, DateTime Date, Unit Unit, byte[] Content);
