// Stand-in for the logbook server's account store: keeps accounts and the rows they sync in memory.
using System.IO.Compression;
using System.Text;
using System.Text.Json.Nodes;

namespace LogbookServer;

public class Account
{
    public string Id { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string Mobile { get; set; }
    public string Licence { get; set; }
    public DateTime Dob { get; set; }
    public string Password { get; set; }
    public string ServerKey { get; set; }
    public bool LogSubmitted { get; set; }
    public string DeleteReason { get; set; }
    public int ProgressEmails { get; set; }
    /// <summary>Synced rows: table name -> ItemGuid -> row.</summary>
    public Dictionary<string, Dictionary<string, JsonObject>> Rows { get; } = new();
    /// <summary>Supervisors' answers not yet sent to the app: trip guid -> null (validated) or comment (rejected).</summary>
    public Dictionary<string, string> Decisions { get; } = new();
    public List<string> ResentValidations { get; } = new();
}

public class AppMessageItem
{
    public int Id { get; set; }
    public string Title { get; set; }
    public string MessageBody { get; set; }
}

public class Accounts
{
    readonly object _lock = new();

    /// <summary>The lock that guards every account's state, for changes made outside this class.</summary>
    public object Lock => _lock;
    readonly Dictionary<string, string> _emailCodes = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, string> _resetCodes = new();
    public List<Account> All { get; } = new();
    public List<AppMessageItem> Messages { get; } = new();
    public TextWriter Log { get; set; } = Console.Out;

    public Account ByEmail(string email) => All.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
    public Account ById(string id) => All.FirstOrDefault(a => a.Id == id);
    public Account ByKey(string key) => All.FirstOrDefault(a => a.ServerKey == key && key != null);

    public Account Login(string email, string password)
    {
        lock (_lock)
        {
            var account = ByEmail(email);
            if (account == null || account.Password != password)
                return null;
            // Each phone the driver logs in on keeps using the same key.
            account.ServerKey ??= NewKey();
            return account;
        }
    }

    /// <summary>Sends (prints) a code for the address, as the validation email would carry it.</summary>
    public string SendEmailCode(string email)
    {
        var code = Random.Shared.Next(100000, 1000000).ToString();
        lock (_lock) _emailCodes[email ?? ""] = code;
        Log.WriteLine($"email code for {email}: {code}");
        return code;
    }

    public bool CheckEmailCode(string email, string code)
    {
        lock (_lock) return _emailCodes.TryGetValue(email ?? "", out var sent) && sent == code;
    }

    public Account Register(Account account)
    {
        lock (_lock)
        {
            if (ByEmail(account.Email) != null || ById(account.Id) != null)
                return null;
            account.ServerKey = NewKey();
            All.Add(account);
            return account;
        }
    }

    public bool SendResetCode(string email)
    {
        if (ByEmail(email) == null)
            return false;
        var code = Random.Shared.Next(100000, 1000000).ToString();
        lock (_lock) _resetCodes[code] = email;
        Log.WriteLine($"password reset code for {email}: {code}");
        return true;
    }

    public bool ResetPassword(string code, string newPassword)
    {
        lock (_lock)
        {
            if (string.IsNullOrEmpty(newPassword) || code == null || !_resetCodes.Remove(code, out var email))
                return false;
            ByEmail(email).Password = newPassword;
            return true;
        }
    }

    /// <summary>
    /// Stores a change set (table name -> rows) for the account; DeletedItem rows remove the row
    /// they name. Returns table name -> ItemGuid -> the row's SyncDate as the app stored it.
    /// </summary>
    public Dictionary<string, Dictionary<string, string>> Store(Account account, JsonObject changeSet)
    {
        var stored = new Dictionary<string, Dictionary<string, string>>();
        lock (_lock)
        {
            foreach (var (table, rows) in changeSet)
            {
                var received = stored[table] = new Dictionary<string, string>();
                foreach (var row in rows?.AsArray().OfType<JsonObject>() ?? Enumerable.Empty<JsonObject>())
                {
                    var guid = (string)row["ItemGuid"];
                    if (guid == null)
                        continue;
                    received[guid] = SqliteDate((string)row["SyncDate"]);
                    if (table == "DeletedItem")
                    {
                        if (account.Rows.TryGetValue((string)row["ItemType"] ?? "", out var ofType))
                            ofType.Remove(guid);
                        account.Rows.GetValueOrDefault("TripValidation")?.Remove(guid);
                        continue;
                    }
                    // One pending validation per trip; none for a trip the supervisor has just answered.
                    var validationOf = table == "TripValidation" ? (string)row["TripItemGuid"] ?? "" : null;
                    if (validationOf != null && account.Decisions.ContainsKey(validationOf))
                        continue;
                    if (table == "Trip" && (bool?)row["ResendEmail"] == true)
                        Log.WriteLine($"validation email sent to the supervisor for trip {guid}");
                    var copy = (JsonObject)row.DeepClone();
                    copy.Remove("Id");
                    copy["HasSyncOccured"] = true;
                    if (!account.Rows.TryGetValue(table, out var tableRows))
                        account.Rows[table] = tableRows = new Dictionary<string, JsonObject>();
                    tableRows[validationOf ?? guid] = copy;
                }
            }
        }
        return stored;
    }

    /// <summary>The supervisor's answer for a trip, sent to the app on its next sync.</summary>
    public bool Decide(string tripGuid, string rejectionComment)
    {
        lock (_lock)
        {
            var account = All.FirstOrDefault(a => a.Rows.TryGetValue("Trip", out var trips) && trips.ContainsKey(tripGuid));
            if (account == null)
                return false;
            var trip = account.Rows["Trip"][tripGuid];
            trip["Validated"] = rejectionComment == null;
            trip["Rejected"] = rejectionComment != null;
            trip["SupervisorComment"] = rejectionComment;
            account.Decisions[tripGuid] = rejectionComment;
            account.Rows.GetValueOrDefault("TripValidation")?.Remove(tripGuid);
            return true;
        }
    }

    /// <summary>The account's rows in the shape the app's resync reads.</summary>
    public JsonObject Resync(Account account)
    {
        lock (_lock)
        {
            JsonArray Rows(string table) => new(account.Rows.GetValueOrDefault(table)?.Values.Select(r => (JsonNode)r.DeepClone()).ToArray() ?? Array.Empty<JsonNode>());
            var adjustment = account.Rows.GetValueOrDefault("ManualAdjustment")?.Values.LastOrDefault();
            account.Decisions.Clear();
            return new JsonObject
            {
                ["Profile"] = new JsonObject
                {
                    ["ItemGuid"] = account.Id, ["FirstName"] = account.FirstName, ["LastName"] = account.LastName,
                    ["Email"] = account.Email, ["Mobile"] = account.Mobile, ["LicenceNumber"] = account.Licence,
                    ["DOB"] = account.Dob
                },
                ["LogSubmitted"] = account.LogSubmitted,
                ["Trips"] = Rows("Trip"),
                ["Supervisors"] = Rows("Supervisor"),
                ["Vehicles"] = Rows("Vehicle"),
                ["Validation"] = new JsonArray(account.Rows.GetValueOrDefault("TripValidation")?.Values
                    .Select(v => (JsonNode)(string)v["TripItemGuid"]).ToArray() ?? Array.Empty<JsonNode>()),
                ["ManualAdjustment"] = adjustment?.DeepClone()
            };
        }
    }

    static string NewKey() => Convert.ToHexString(Guid.NewGuid().ToByteArray());

    /// <summary>Dates come as Json.NET writes them; the app keeps them as SQLite-net's text.</summary>
    static string SqliteDate(string value) =>
        DateTime.TryParse(value, null, System.Globalization.DateTimeStyles.RoundtripKind, out var date)
            ? date.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff") : value;

    public static string Compress(string text)
    {
        using var output = new MemoryStream();
        using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
            gzip.Write(Encoding.UTF8.GetBytes(text));
        return Convert.ToBase64String(output.ToArray());
    }

    public static string Decompress(string text)
    {
        using var input = new GZipStream(new MemoryStream(Convert.FromBase64String(text)), CompressionMode.Decompress);
        using var reader = new StreamReader(input, Encoding.UTF8);
        return reader.ReadToEnd();
    }
}
