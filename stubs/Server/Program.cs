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

// Sign in: the right password binds the account to the device and app version that sign in;
// tokens only for an app version the server still serves.
app.MapPost("/1793869987", (LoginBody body) =>
{
    lock (gate)
    {
        var account = ByEmail(body.UserName);
        if (account is null) return Answer(404, "الحساب غير موجود");
        if (account.Password != body.Password) return Answer(401, "كلمة المرور غير صحيحة");
        account.DeviceId = body.DeviceId;
        account.AppVersion = body.Version;
        if (!VersionAccepted(body.Version)) return Answer(426, "يجب تحديث التطبيق");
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

var codes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
var records = data.Records;
var receiptNumber = 5000;
var meters = data.Meters.ToDictionary(m => (string)m["MeterId"]!, m => m["Months"]!.AsArray()
    .Select(x => (Month: (string)x!["Month"]!, Amount: (decimal)x["Amount"]!)).ToList());

/// <summary>A new 6-digit code for the e-mail, printed where the e-mail would go.</summary>
void SendCode(string email, string purpose)
{
    codes[email] = Random.Shared.Next(100000, 1000000).ToString(CultureInfo.InvariantCulture);
    Console.WriteLine($"e-mail to {email}: {purpose} code {codes[email]}");
}

Record Save(Account account, string operation, string other, decimal amount, decimal kwhOrTotal, string tokenOrMonthOrTax)
{
    var record = new Record(account.AccountId, operation, other, amount, kwhOrTotal, tokenOrMonthOrTax, ++receiptNumber, account.Balance, DateTime.Now);
    records.Add(record);
    return record;
}

// Sign-up with a password: a new account, not active until its e-mailed code comes back.
app.MapPost("/1793871320", (Registration body) =>
{
    lock (gate)
    {
        if (string.IsNullOrWhiteSpace(body.Email) || ByEmail(body.Email) is not null)
            return Results.BadRequest(Answer(409, "الايميل مستخدم من قبل"));
        var account = new Account { AccountId = accounts.Max(a => a.AccountId) + 1, Email = body.Email.Trim(), Password = body.Password ?? "",
            FirstName = body.FirstName ?? "", LastName = body.LastName ?? "", Village = body.Village, Phone = body.Phone };
        accounts.Add(account);
        SendCode(account.Email, "activation");
        return Results.Ok(Answer(200, "OK"));
    }
});

// Profile update of an existing account (no password).
app.MapPost("/1793870982", (Registration body) =>
{
    lock (gate)
    {
        var account = ByEmail(body.Email);
        if (account is null) return Results.NotFound(Answer(404, "الحساب غير موجود"));
        (account.FirstName, account.LastName, account.Village, account.Phone) = (body.FirstName ?? "", body.LastName ?? "", body.Village, body.Phone);
        return Results.Ok(Answer(200, "OK"));
    }
});

// Password reset: a code by e-mail, then the new password with that code.
app.MapPost("/1793870643", (LoginBody body) =>
{
    lock (gate)
    {
        var account = ByEmail(body.UserName);
        if (account is null) return Answer(404, "الحساب غير موجود");
        SendCode(account.Email, "reset");
        return Answer(200, "OK");
    }
});
app.MapPost("/1793871125", (ResetBody body) =>
{
    lock (gate)
    {
        var account = ByEmail(body.Email);
        if (account is null || !codes.TryGetValue(account.Email, out var code) || code != body.ResetCode) return Answer(400, "الكود غير صحيح");
        codes.Remove(account.Email);
        account.Password = body.NewPassword ?? "";
        return Answer(200, "OK");
    }
});

// Activation of the signed-in account: a new code, or the code that activates it.
app.MapPost("/1793871358", (ResetBody body, HttpRequest request) =>
{
    lock (gate)
    {
        var account = Bearer(request);
        if (account is null) return Answer(401, "انتهت الجلسة");
        SendCode(account.Email, "activation");
        return Answer(200, "OK");
    }
});
app.MapPost("/1793869959", (ResetBody body, HttpRequest request) =>
{
    lock (gate)
    {
        var account = Bearer(request);
        if (account is null) return Answer(401, "انتهت الجلسة");
        if (!codes.TryGetValue(account.Email, out var code) || code != body.ResetCode) return Answer(400, "كود التفعيل غير صحيح");
        codes.Remove(account.Email);
        account.IsActive = true;
        return Answer(200, "OK");
    }
});

// Meters: unpaid cleaning months, paying one, recharging, registering.
app.MapPost("/1793870475", (Payment body, HttpRequest request) =>
{
    lock (gate)
    {
        if (Bearer(request) is null) return Answer(401, "انتهت الجلسة");
        if (body.meter_id is null || !meters.TryGetValue(body.meter_id, out var months)) return Answer(404, "رقم العداد غير موجود");
        return Answer(200, "OK", months.Select(m => new { MONTH = m.Month, TOTAL_CLEAN = m.Amount }).ToList());
    }
});
app.MapPost("/1793870412", (Payment body, HttpRequest request) =>
{
    lock (gate)
    {
        var account = Bearer(request);
        if (account is null) return Answer(401, "انتهت الجلسة");
        if (!VersionAccepted(request.Headers["App-Version"])) return Answer(426, "يجب تحديث التطبيق");
        if (body.meter_id is null || !meters.TryGetValue(body.meter_id, out var months)) return Answer(404, "رقم العداد غير موجود");
        var month = months.FirstOrDefault(m => m.Month == body.Month);
        if (month.Month is null) return Answer(404, "الشهر مدفوع");
        if (account.Balance < month.Amount) return Answer(402, "رصيدك غير كاف");
        account.Balance -= month.Amount;
        months.Remove(month);
        var record = Save(account, Operations.Clean, body.meter_id, month.Amount, 0, month.Month);
        return Answer(200, "OK", new { reciptNo = record.ReciptId, customerId = body.meter_id, payedDate = record.OperTime,
            totalPaidClean = month.Amount, monthNum = month.Month, user_balance = account.Balance });
    }
});
app.MapPost("/1793870675", (Payment body, HttpRequest request) =>
{
    lock (gate)
    {
        var account = Bearer(request);
        if (account is null) return Answer(401, "انتهت الجلسة");
        if (!VersionAccepted(request.Headers["App-Version"])) return Answer(426, "يجب تحديث التطبيق");
        if (body.meter_id is null || !meters.ContainsKey(body.meter_id)) return Answer(404, "رقم العداد غير موجود");
        if (!decimal.TryParse(body.total_paid, NumberStyles.Number, CultureInfo.InvariantCulture, out var amount) || amount <= 0) return Answer(400, "المبلغ غير صحيح");
        if (account.Balance < amount) return Answer(402, "رصيدك غير كاف");
        account.Balance -= amount;
        var kwh = Math.Round(amount * 10m, 2);
        var hash = System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes($"{body.meter_id}|{body.total_paid}|{receiptNumber + 1}"));
        var token = string.Join("-", Enumerable.Range(0, 5).Select(i => (BitConverter.ToUInt32(hash, i * 4) % 10000).ToString("D4")));
        var record = Save(account, Operations.Charge, body.meter_id, amount, kwh, token);
        return Answer(200, "OK", new { recipt_id = record.ReciptId, token, customer_number = body.meter_id, meter_number = body.meter_id,
            gen_datetime = record.OperTime.ToString("yyyy-MM-dd HH:mm"), gen_user = account.Email, balance_paid = amount,
            balance_paidA = Math.Round(amount * 0.8m, 2), balance_paidB = amount - Math.Round(amount * 0.8m, 2), recharge_value = kwh, user_balance = account.Balance });
    }
});
app.MapPost("/1793871156", (MeterBody body) =>
{
    lock (gate)
    {
        if (ByEmail(body.Email) is null) return Answer(404, "الحساب غير موجود");
        return Answer(200, body.MeterId is not null && meters.ContainsKey(body.MeterId) ? "OK" : "Null");
    }
});

// Records of the signed-in user, newest first, a page at a time; shops a page at a time.
app.MapPost("/1793870387", (PageBody body, HttpRequest request) =>
{
    lock (gate)
    {
        var account = Bearer(request);
        if (account is null) return Answer(401, "انتهت الجلسة");
        var size = body.PageSize > 0 ? body.PageSize : 10;
        return Answer(200, "OK", records.Where(r => r.AccountId == account.AccountId).OrderByDescending(r => r.OperTime)
            .Skip((Math.Max(body.CurrentPage, 1) - 1) * size).Take(size).ToList());
    }
});
app.MapPost("/1793870349", (PageBody body, HttpRequest request) =>
{
    if (Bearer(request) is null) return Answer(401, "انتهت الجلسة");
    var size = body.PageSize > 0 ? body.PageSize : 10;
    return Answer(200, "OK", data.Shops.Skip((Math.Max(body.CurrentPage, 1) - 1) * size).Take(size).ToList());
});

// Seller transfer: the recipient gets the net, the seller pays the amount.
app.MapPost("/1793871207", (Transfer body, HttpRequest request) =>
{
    lock (gate)
    {
        var seller = Bearer(request);
        if (seller is null) return Answer(401, "انتهت الجلسة");
        if (!seller.IsSeller) return Answer(403, "التحويل متاح للبائعين فقط");
        var recipient = accounts.FirstOrDefault(a => a.AccountId == body.AccuontId);
        if (recipient is null) return Answer(404, "الحساب غير موجود");
        if (body.AmountTransfer <= 0 || body.BalanceTransfer <= 0 || body.BalanceTransfer > body.AmountTransfer) return Answer(400, "المبلغ غير صحيح");
        if (seller.Balance < body.AmountTransfer) return Answer(402, "رصيدك غير كاف");
        seller.Balance -= body.AmountTransfer;
        recipient.Balance += body.BalanceTransfer;
        var record = Save(seller, Operations.TransferTo, recipient.AccountId.ToString(CultureInfo.InvariantCulture), body.BalanceTransfer, body.AmountTransfer, body.Tax.ToString(CultureInfo.InvariantCulture));
        Save(recipient, Operations.TransferFrom, seller.AccountId.ToString(CultureInfo.InvariantCulture), body.BalanceTransfer, body.AmountTransfer, body.Tax.ToString(CultureInfo.InvariantCulture));
        return Answer(200, "OK", new { recipt_id = record.ReciptId, userBalance = seller.Balance, balanceTransfer = body.BalanceTransfer });
    }
});

// Account by id: its device session; by its string form: the recipient's name.
app.MapGet("/{key}", (string key) =>
{
    const string accountById = "17938705061793870534", recipientById = "1793870758";
    if (key.StartsWith(recipientById) && !key.StartsWith(accountById) && int.TryParse(key[recipientById.Length..], out var recipientId))
    {
        lock (gate)
        {
            var recipient = accounts.FirstOrDefault(a => a.AccountId == recipientId && a.IsActive);
            return Results.Ok(recipient is null ? Answer(404, "الحساب غير موجود") : Answer(200, "OK", recipient.FirstName + " " + recipient.LastName));
        }
    }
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
record Registration(string? FirstName, string? LastName, string? CommercialName, string? Email, string? Password, string? Village, string? Phone);
record ResetBody(string? Email, string? ResetCode, string? NewPassword);
record Payment(string? meter_id, string? total_paid, string? Month);
record MeterBody(string? Email, string? MeterId);
record PageBody(string? Email, int PageSize, int CurrentPage);
record Transfer(int AccuontId, decimal Amount0Transfer, decimal AmountTransfer, decimal Tax, decimal BalanceTransfer);
record Record(int AccountId, string Operation, string CustOrAccountId, decimal Amount, decimal KwhOrTotalTransfer, string TokenOrMonthOrTax, int ReciptId, decimal Balance, DateTime OperTime);

sealed class Seed
{
    public string MinimumAppVersion { get; set; } = "1.0.0";
    public List<Account> Accounts { get; set; } = new();
    public List<JsonObject> Meters { get; set; } = new();
    public List<JsonObject> Shops { get; set; } = new();
    public List<JsonObject> Contacts { get; set; } = new();
    public List<string> Images { get; set; } = new();
    public List<JsonObject> Rates { get; set; } = new();
    public List<Record> Records { get; set; } = new();
}

/// <summary>The operation kinds of the records, as the records page's template selector tells them apart.</summary>
static class Operations
{
    public const string Charge = "1793871091", Clean = "1793870870", TransferTo = "1793870911", TransferFrom = "1793870880";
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
