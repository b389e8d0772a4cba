// The API server stand-in: answers each request as the app's RemoteApiClient forms it (paths are
// the opaque keys of its hidden strings), with state in memory seeded from data.json beside it.
// Codes the server sends by e-mail (activation, reset) are printed on its console instead.
using System.Globalization;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.IdentityModel.Tokens;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://127.0.0.1:5080");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();

var data = JsonSerializer.Deserialize<Seed>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")))!;
var minimumVersion = Version.Parse(builder.Configuration["minimum-app-version"] ?? data.MinimumAppVersion);
var tokenLifetime = TimeSpan.FromSeconds(double.Parse(builder.Configuration["token-seconds"] ?? "3600", CultureInfo.InvariantCulture));
var signingKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(builder.Configuration["signing-key"] ?? Convert.ToBase64String(Guid.NewGuid().ToByteArray()) + "-server-stand-in-key"));
var accounts = data.Accounts;
var gate = new object();
var tokens = new JwtSecurityTokenHandler { MapInboundClaims = false };

static object Answer(int code, string message, object? value = null) => new { result_code = code, Message = message, Data = value ?? "" };
static string Money(decimal value) => value.ToString("0.00", CultureInfo.InvariantCulture);
Account? ByEmail(string? email) => accounts.FirstOrDefault(a => string.Equals(a.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));

bool VersionAccepted(string? version) => Version.TryParse(version, out var v) && v >= minimumVersion;

string Issue(Account account)
{
    var claims = new[]
    {
        new Claim("UserId", account.UserId), new Claim("Name", account.FirstName + " " + account.LastName),
        new Claim("AccountId", account.AccountId.ToString(CultureInfo.InvariantCulture)), new Claim("Balance", Money(account.Balance)),
        new Claim("RoleName", account.RoleName), new Claim("IsActive", account.IsActive.ToString()), new Claim("IsSeller", account.IsSeller.ToString()),
    };
    var token = new JwtSecurityToken(claims: claims, notBefore: DateTime.UtcNow.AddMinutes(-1), expires: DateTime.UtcNow + tokenLifetime,
        signingCredentials: new SigningCredentials(signingKey, SecurityAlgorithms.HmacSha256));
    return tokens.WriteToken(token);
}

object NewTokens(Account account)
{
    account.RefreshToken = Convert.ToHexString(Guid.NewGuid().ToByteArray());
    return new { AccessToken = Issue(account), account.RefreshToken };
}

/// <summary>The account of a valid bearer token, or null.</summary>
Account? Bearer(HttpRequest request)
{
    var header = request.Headers.Authorization.ToString();
    if (!header.StartsWith("Bearer ")) return null;
    try
    {
        var principal = tokens.ValidateToken(header[7..], new TokenValidationParameters
        {
            IssuerSigningKey = signingKey, ValidateIssuer = false, ValidateAudience = false, ClockSkew = TimeSpan.Zero
        }, out _);
        return accounts.FirstOrDefault(a => a.UserId == principal.FindFirst("UserId")?.Value);
    }
    catch (SecurityTokenException)
    {
        return null;
    }
}

// Sign in: tokens for the right password; the account is bound to the device that signs in.
app.MapPost("/1793869987", (LoginBody body) =>
{
    lock (gate)
    {
        var account = ByEmail(body.UserName);
        if (account is null) return Answer(404, "الحساب غير موجود");
        if (account.Password != body.Password) return Answer(401, "كلمة المرور غير صحيحة");
        account.DeviceId = body.DeviceId;
        account.AppVersion = body.Version;
        return Answer(200, "OK", NewTokens(account));
    }
});

// Balance by e-mail; an app version below the minimum gets the refusal value.
app.MapPost("/1793869903", (LoginBody body, HttpRequest request) =>
{
    lock (gate)
    {
        if (!VersionAccepted(request.Headers["App-Version"])) return Answer(426, "يجب تحديث التطبيق", "1793870726");
        var account = ByEmail(body.UserName);
        if (account is null) return Answer(404, "الحساب غير موجود");
        account.AppVersion = request.Headers["App-Version"];
        return Answer(200, "OK", Money(account.Balance));
    }
});

// The device session: refused while the app version the account last used is below the minimum.
app.MapPost("/1793871013", (SessionBody body) =>
{
    lock (gate)
    {
        var account = accounts.FirstOrDefault(a => a.AccountId == body.AccountId);
        if (account is null) return Results.NotFound(Answer(404, "الحساب غير موجود"));
        if (!VersionAccepted(account.AppVersion)) return Results.StatusCode(StatusCodes.Status426UpgradeRequired);
        account.DeviceId = body.DeviceId;
        account.LastLoginDate = body.LastLoginDate;
        return Results.Ok(Answer(200, "OK"));
    }
});

// New tokens for a refresh token the server gave out.
app.MapPost("/1793870444", (TokensBody body) =>
{
    lock (gate)
    {
        var account = accounts.FirstOrDefault(a => a.RefreshToken is not null && a.RefreshToken == body.RefreshToken);
        return account is null ? Results.Unauthorized() : Results.Ok(Answer(200, "OK", NewTokens(account)));
    }
});

// Images list (absolute addresses) and contacts, for a signed-in user.
app.MapGet("/1793870576", (HttpRequest request) =>
    Bearer(request) is null ? Answer(401, "انتهت الجلسة")
        : Answer(200, "OK", data.Images.Select(i => $"{request.Scheme}://{request.Host}/images/{i}").ToList()));
app.MapGet("/1793870706", (HttpRequest request) =>
    Bearer(request) is null ? Results.Unauthorized() : Results.Ok(Answer(200, "OK", data.Contacts)));
app.MapGet("/images/{name}", (string name) =>
    data.Images.Contains(name) ? Results.File(Path.Combine(AppContext.BaseDirectory, "images", name), "image/png") : Results.NotFound());
app.MapGet("/api/getRates", () => data.Rates);

// Account by id: its device session.
app.MapGet("/{key}", (string key) =>
{
    const string accountById = "17938705061793870534";
    if (!key.StartsWith(accountById) || !int.TryParse(key[accountById.Length..], out var id)) return Results.NotFound();
    lock (gate)
    {
        var account = accounts.FirstOrDefault(a => a.AccountId == id);
        return Results.Ok(account is null ? Answer(404, "الحساب غير موجود", null)
            : Answer(200, "OK", new { account.UserId, account.AccountId, account.DeviceId, account.LastLoginDate }));
    }
});

app.Run();

record LoginBody(string? UserName, string? Password, string? Version, string? DeviceId);
record SessionBody(string? UserId, int AccountId, string? DeviceId, DateTime LastLoginDate);
record TokensBody(string? AccessToken, string? RefreshToken);

sealed class Seed
{
    public string MinimumAppVersion { get; set; } = "1.0.0";
    public List<Account> Accounts { get; set; } = new();
    public List<JsonObject> Meters { get; set; } = new();
    public List<JsonObject> Shops { get; set; } = new();
    public List<JsonObject> Contacts { get; set; } = new();
    public List<string> Images { get; set; } = new();
    public List<JsonObject> Rates { get; set; } = new();
}

sealed class Account
{
    public int AccountId { get; set; }
    public string UserId => "user-" + AccountId;
    public string Email { get; set; } = "";
    public string Password { get; set; } = "";
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public string RoleName { get; set; } = "Customer";
    public bool IsActive { get; set; }
    public bool IsSeller { get; set; }
    public decimal Balance { get; set; }
    public string? Village { get; set; }
    public string? Phone { get; set; }
    public string? DeviceId { get; set; }
    public string? AppVersion { get; set; }
    public DateTime LastLoginDate { get; set; }
    public string? RefreshToken { get; set; }
}
