// Stand-in for the logbook server: the routes of the app's ILogbookApi on loopback, in memory.
// Start: dotnet run --project stubs/LogbookServer [-- --urls http://127.0.0.1:5080]
// Console (as a supervisor answering the validation email, or an admin):
//   validate <tripGuid> | reject <tripGuid> <comment> | message <title> | <body> | accounts
using System.Text.Json;
using System.Text.Json.Nodes;
using LogbookServer;

var app = LogbookServerHost.Build(args, new Accounts());
await app.StartAsync();
Console.WriteLine($"Logbook server listening on {string.Join(", ", app.Urls)}");
var accounts = app.Services.GetRequiredService<Accounts>();
string line;
while ((line = Console.ReadLine()) != null)
    Console.WriteLine(LogbookServerHost.Command(accounts, line.Trim()));
// Without a console (input closed) it serves until stopped.
await app.WaitForShutdownAsync();

namespace LogbookServer
{
    public static class LogbookServerHost
    {
        public static WebApplication Build(string[] args, Accounts accounts)
        {
            var builder = WebApplication.CreateSlimBuilder(args);
            if (builder.Configuration["urls"] == null)
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            builder.Logging.ClearProviders();
            builder.Services.AddSingleton(accounts);
            var app = builder.Build();

            static async Task<Dictionary<string, string>> Form(HttpRequest request)
            {
                var form = await request.ReadFormAsync();
                return form.ToDictionary(f => f.Key, f => (string)f.Value, StringComparer.OrdinalIgnoreCase);
            }
            static Account Caller(Accounts accounts, HttpRequest request) =>
                accounts.ByKey(request.Headers["X-K"].ToString());

            app.MapPost("/login", async (HttpRequest request, HttpResponse response) =>
            {
                var form = await Form(request);
                var account = accounts.Login(form.GetValueOrDefault("EmailAddress"), form.GetValueOrDefault("Password"));
                if (account == null)
                    return Results.Unauthorized();
                response.Headers["X-K"] = account.ServerKey;
                return Results.Json(new
                {
                    UserId = account.Id, Firstname = account.FirstName, Lastname = account.LastName,
                    account.Email, Phone = account.Mobile, CurrentTermVersion = 1, UpdatedTerms = ""
                });
            });

            app.MapPost("/register/sendvalidationemail", async (HttpRequest request) =>
            {
                var email = (await Form(request)).GetValueOrDefault("Email");
                if (string.IsNullOrWhiteSpace(email) || accounts.ByEmail(email) != null)
                    return new { Success = false, Message = "This email address is already registered." };
                accounts.SendEmailCode(email);
                return new { Success = true, Message = "A validation code has been sent to your email." };
            });

            app.MapPost("/register/checkvalidationcode", async (HttpRequest request) =>
            {
                var form = await Form(request);
                return accounts.CheckEmailCode(form.GetValueOrDefault("Email"), form.GetValueOrDefault("Code"))
                    ? new { Success = true, Message = "" }
                    : new { Success = false, Message = "The code is not valid." };
            });

            app.MapPost("/register", async (HttpRequest request, HttpResponse response) =>
            {
                var form = await Form(request);
                DateTime.TryParse(form.GetValueOrDefault("dob"), out var dob);
                var account = accounts.Register(new Account
                {
                    Id = form.GetValueOrDefault("itemGuid"), FirstName = form.GetValueOrDefault("firstName"),
                    LastName = form.GetValueOrDefault("lastName"), Email = form.GetValueOrDefault("email"),
                    Dob = dob, Licence = form.GetValueOrDefault("licence"), Mobile = form.GetValueOrDefault("mobile"),
                    Password = form.GetValueOrDefault("password")
                });
                if (account == null)
                    return Results.Json(new { Success = false, Message = "This email address is already registered." });
                response.Headers["X-K"] = account.ServerKey;
                return Results.Json(new { Success = true, Message = "" });
            });

            app.MapPost("/Register/SendPassword", async (HttpRequest request) =>
                accounts.SendResetCode((await Form(request)).GetValueOrDefault("EmailAddress")));

            app.MapPost("/Register/ValidatePasswordReset", async (HttpRequest request) =>
            {
                var form = await Form(request);
                return accounts.ResetPassword(form.GetValueOrDefault("code"), form.GetValueOrDefault("newPassword"));
            });

            app.MapPost("/Register/ResetPassword", async (HttpRequest request) =>
            {
                var form = await Form(request);
                var account = accounts.ById(form.GetValueOrDefault("itemGuid"));
                if (account == null || account.Password != form.GetValueOrDefault("oldpwd") || string.IsNullOrEmpty(form.GetValueOrDefault("pwd")))
                    return false;
                account.Password = form["pwd"];
                return true;
            });

            app.MapPost("/Register/UpdateProfile", async (HttpRequest request) =>
            {
                var form = await Form(request);
                var account = accounts.ById(form.GetValueOrDefault("itemGuid"));
                if (account == null)
                    return new { Success = false, Message = "Unknown account." };
                string Field(string key) => form.GetValueOrDefault(key);
                account.FirstName = Field("firstName") ?? account.FirstName;
                account.LastName = Field("lastName") ?? account.LastName;
                account.Email = Field("email") ?? account.Email;
                account.Mobile = Field("mobile") ?? account.Mobile;
                account.Licence = Field("licence") ?? account.Licence;
                if (DateTime.TryParse(Field("dob"), out var dob))
                    account.Dob = dob;
                return new { Success = true, Message = "" };
            });

            app.MapPost("/Register/DeleteRegistrationAsync", async (HttpRequest request) =>
            {
                var form = await Form(request);
                var account = accounts.ById(form.GetValueOrDefault("itemGuid"));
                if (account == null || account.Password != form.GetValueOrDefault("password"))
                    return new { Success = false, Message = "The password is not correct." };
                account.DeleteReason = form.GetValueOrDefault("reason");
                lock (accounts.Lock) accounts.All.Remove(account);
                return new { Success = true, Message = "" };
            });

            app.MapPost("/sync", async (HttpRequest request) =>
            {
                var account = Caller(accounts, request);
                if (account == null)
                    return Results.Unauthorized();
                var body = await new StreamReader(request.Body).ReadToEndAsync();
                var changeSet = JsonNode.Parse(Accounts.Decompress(body.Trim('"')))?.AsObject() ?? new JsonObject();
                var response = new Dictionary<string, Dictionary<string, string>>(accounts.Store(account, changeSet));
                Dictionary<string, string> rejections;
                lock (accounts.Lock)
                {
                    response["ValidatedTrips"] = account.Decisions.Where(d => d.Value == null).ToDictionary(d => d.Key, d => DateTime.UtcNow.ToString("s"));
                    rejections = account.Decisions.Where(d => d.Value != null).ToDictionary(d => d.Key, d => d.Value);
                    account.Decisions.Clear();
                }
                return Results.Text(Accounts.Compress(JsonSerializer.Serialize(new { Response = response, Rejections = rejections })));
            });

            app.MapPost("/sync/resync", async (HttpRequest request) =>
            {
                var form = await Form(request);
                var account = accounts.ById(form.GetValueOrDefault("Id"));
                if (account == null)
                    return Results.NotFound();
                if (!string.IsNullOrEmpty(form.GetValueOrDefault("ChangeSet")))
                    accounts.Store(account, JsonNode.Parse(Accounts.Decompress(form["ChangeSet"])).AsObject());
                return Results.Text(accounts.Resync(account).ToJsonString(), "application/json");
            });

            app.MapPost("/validateTrip/resend", async (HttpRequest request) =>
            {
                var form = await Form(request);
                var account = accounts.ById(form.GetValueOrDefault("DriverId"));
                if (account == null)
                    return false;
                lock (accounts.Lock) account.ResentValidations.Add(form.GetValueOrDefault("Id"));
                accounts.Log.WriteLine($"validation email sent again for trip {form.GetValueOrDefault("Id")}");
                return true;
            });

            app.MapGet("/appmessage", (string appName, string platform) =>
                accounts.Messages.Select(m => new
                {
                    m.Id, AppName = appName, Platefomr = platform, m.Title, m.MessageBody, IsPublished = true, IsActive = true
                }).ToList());

            app.MapPost("/Submit/Index", async (HttpRequest request) =>
            {
                var form = await Form(request);
                var account = accounts.ById(form.GetValueOrDefault("ItemGuid"));
                if (account == null)
                    return new { Success = false, Message = "Unknown account." };
                if (!string.IsNullOrEmpty(form.GetValueOrDefault("changeset")))
                    accounts.Store(account, JsonNode.Parse(Accounts.Decompress(form["changeset"])).AsObject());
                account.LogSubmitted = true;
                return new { Success = true, Message = "Your logbook has been submitted." };
            });

            app.MapPost("/Submit/EmailProgress", async (HttpRequest request) =>
            {
                var form = await Form(request);
                var account = accounts.ById(form.GetValueOrDefault("id"));
                if (account == null || account.Password != form.GetValueOrDefault("pwd"))
                    return false;
                account.ProgressEmails++;
                accounts.Log.WriteLine($"progress emailed to {account.Email}");
                return true;
            });

            // Loopback admin routes: the console's commands, for scripts and tests.
            app.MapPost("/admin/{command}", async (string command, HttpRequest request) =>
                Command(accounts, command + " " + await new StreamReader(request.Body).ReadToEndAsync()));

            return app;
        }

        public static string Command(Accounts accounts, string line)
        {
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            switch (parts.FirstOrDefault())
            {
                case "validate" when parts.Length > 1:
                    return accounts.Decide(parts[1], null) ? "validated" : "no such trip";
                case "reject" when parts.Length > 2:
                    return accounts.Decide(parts[1], parts[2]) ? "rejected" : "no such trip";
                case "message" when parts.Length > 1:
                    var text = line.Substring(line.IndexOf(' ') + 1).Split('|', 2);
                    lock (accounts.Lock)
                        accounts.Messages.Add(new AppMessageItem
                        {
                            Id = accounts.Messages.Count + 1, Title = text[0].Trim(), MessageBody = text.ElementAtOrDefault(1)?.Trim()
                        });
                    return "message added";
                case "accounts":
                    return string.Join("\n", accounts.All.Select(a =>
                        $"{a.Email} {a.Id} submitted={a.LogSubmitted} " +
                        string.Join(" ", a.Rows.Select(t => $"{t.Key}={t.Value.Count}")) +
                        string.Join("", a.Rows.GetValueOrDefault("Trip")?.Keys.Select(k => $"\n  trip {k}") ?? [])));
                default:
                    return "commands: validate <tripGuid> | reject <tripGuid> <comment> | message <title> | <body> | accounts";
            }
        }
    }
}
