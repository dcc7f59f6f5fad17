// Part of the cloud-API stand-in: starts the server, checks the bearer token, and maps every route the app's APIController calls.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace ApiServer;

public static class Server
{
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web) { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    private static readonly string[] Intervals = { "ONE_TIME_EVENT", "DAILY", "WEEKLY", "FORTNIGHTLY", "MONTHLY", "QUATERLY", "YEARLY" };

    /// <summary>Starts the server on url (e.g. http://127.0.0.1:5080) with the seed file (default: seed.json beside the assembly).</summary>
    public static async Task<WebApplication> StartAsync(string url, string seedPath = null)
    {
        var baseDir = Path.GetDirectoryName(typeof(Server).Assembly.Location) ?? AppContext.BaseDirectory;
        var store = new Store(seedPath ?? Path.Combine(baseDir, "seed.json"));
        var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = baseDir });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.UseUrls(url);
        var app = builder.Build();
        app.Use(async (ctx, next) =>
        {
            var path = ctx.Request.Path.Value ?? "";
            if (path.StartsWith("/api/", StringComparison.OrdinalIgnoreCase) && !path.StartsWith("/api/assets/", StringComparison.OrdinalIgnoreCase))
            {
                var account = store.AccountByToken(ctx.Request.Headers.Authorization);
                if (account == null)
                {
                    await Fail(401, "Missing or invalid access token").ExecuteAsync(ctx);
                    return;
                }
                ctx.Items["account"] = account;
                // An inactive customer may only read its own customer record (how the app finds out).
                if (store.Customer(account.CustomerId)?.IsActive != true && !Regex.IsMatch(path, "^/api/customers/[^/]+/?$"))
                {
                    await Fail(403, "Customer is not active").ExecuteAsync(ctx);
                    return;
                }
            }
            await next();
        });
        Map(app, store, baseDir);
        await app.StartAsync();
        return app;
    }

    private static void Map(WebApplication app, Store store, string baseDir)
    {
        // The phone's sign-in stand-in looks the account up here (no token).
        app.MapGet("/phone/accounts", (string email) =>
        {
            var a = store.Seed.Accounts.FirstOrDefault(x => !string.IsNullOrWhiteSpace(email) && string.Equals(x.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));
            return a == null ? Results.NotFound() : Results.Json(new
            {
                email = a.Email, userId = a.UserId, name = a.Name, givenName = a.GivenName, familyName = a.FamilyName,
                customerId = a.CustomerId, scope = a.Scope, accessToken = a.Token
            }, Json);
        });

        // Language files (no token).
        app.MapGet("/api/assets/revisions", () => Results.Json(store.Seed.AssetRevisions, Json));
        app.MapGet("/api/assets/languages/{lang}/{file}", (string lang, string file) =>
        {
            if (!Regex.IsMatch(lang, "^[A-Za-z_]{2,10}$") || !Regex.IsMatch(file, "^[a-z]+\\.json$"))
                return Fail(400, "Bad language or file name");
            var path = Path.Combine(baseDir, "Languages", lang, file);
            return File.Exists(path) ? Results.Bytes(File.ReadAllBytes(path), "application/json") : Fail(404, "No such language file");
        });

        // Customer and device.
        app.MapGet("/api/customers/{customerId}", (HttpContext ctx, string customerId) =>
        {
            var a = Acct(ctx);
            if (customerId != "me" && customerId != a.CustomerId)
                return Fail(403, "Not your customer");
            var c = store.Customer(a.CustomerId);
            return c == null ? Fail(404, "Unknown customer") : Ok(c);
        });
        app.MapPost("/api/devices/mappings", async (HttpContext ctx) =>
        {
            var a = Acct(ctx);
            var body = await Body<DeviceRec>(ctx);
            if (body == null || string.IsNullOrWhiteSpace(body.DeviceId))
                return Fail(400, "deviceId is required");
            if (!string.IsNullOrEmpty(body.UserId) && body.UserId != a.UserId)
                return Fail(403, "userId does not match the signed-in user");
            lock (store.Gate)
            {
                var rec = store.Devices.FirstOrDefault(d => d.DeviceId == body.DeviceId);
                if (rec == null)
                    store.Devices.Add(rec = new DeviceRec { Id = store.NextId(), DeviceId = body.DeviceId });
                rec.UserId = a.UserId;
                rec.IsActive = body.IsActive;
                rec.FailureCount = body.FailureCount;
                return Ok(new { deviceId = rec.DeviceId, failureCount = rec.FailureCount, id = rec.Id, isActive = rec.IsActive, userId = rec.UserId });
            }
        });

        // Plants and live data.
        app.MapGet("/api/customers/{customerId}/plants", (HttpContext ctx, string customerId) =>
        {
            var a = Acct(ctx);
            if (customerId != "me" && customerId != a.CustomerId)
                return Fail(403, "Not your customer");
            return Ok(store.Seed.Plants.Where(p => p.CustomerId == a.CustomerId).Select(p => PlantJson(store, p)).ToList());
        });
        app.MapGet("/api/plants/{plantId}/livedata", (HttpContext ctx, string plantId) =>
        {
            var p = store.Plant(Acct(ctx), plantId);
            if (p == null)
                return Fail(404, "Unknown plant");
            // Live values are computed from the seed formula at the moment of the request rather
            // than reported by the devices, so two calls a moment apart can return different
            // values with no device involved.
            var now = DateTimeOffset.UtcNow;
            return Ok(p.Gateways.Select(g => new
            {
                id = g.Id, xgwSerialNumber = g.XgwSerialNumber, updatedBy = "system", updatedAt = store.Started.AddDays(-p.CreatedDaysAgo).ToString("o", CultureInfo.InvariantCulture),
                controllers = g.Controllers.Select(c => new
                {
                    controllerType = c.ControllerType, controllerSerial = c.ControllerSerial, controllerName = c.ControllerName, controllerSW = c.ControllerSW,
                    controllerId = c.ControllerId, controllerIotId = c.ControllerIotId,
                    sensors = c.Sensors.Select(s => SensorJson(new SensorRef(p, g, c, s), now)).ToList()
                }).ToList()
            }).ToList());
        });
        app.MapGet("/api/plants/{plantId}/sensors", (HttpContext ctx, string plantId) =>
        {
            var p = store.Plant(Acct(ctx), plantId);
            var now = DateTimeOffset.UtcNow;
            return p == null ? Fail(404, "Unknown plant") : Ok(store.Sensors.Where(r => r.Plant == p).Select(r => SensorJson(r, now)).ToList());
        });

        // Alerts and logbook.
        app.MapGet("/api/plants/{plantId}/alerts", (HttpContext ctx, string plantId) =>
        {
            var p = store.Plant(Acct(ctx), plantId);
            return p == null ? Fail(404, "Unknown plant") : Ok(store.Alerts.Where(e => InPlant(store, e, p)).Select(e => EntryJson(store, e)).ToList());
        });
        app.MapGet("/api/plants/{plantId}/sensors/{iotId}/alerts", (HttpContext ctx, string plantId, string iotId) =>
        {
            var r = store.Sensor(Acct(ctx), iotId);
            return r == null || r.Plant.PlantId != plantId ? Fail(404, "Unknown sensor")
                : Ok(store.Alerts.Where(e => e.EquipmentIotId == iotId).Select(e => EntryJson(store, e)).ToList());
        });
        app.MapGet("/api/plants/{plantId}/logbook", (HttpContext ctx, string plantId, string start, string end) =>
        {
            var p = store.Plant(Acct(ctx), plantId);
            if (p == null)
                return Fail(404, "Unknown plant");
            return Window(start, end, out var from, out var to) is { } bad ? bad
                : Ok(store.Logbook.Where(e => InPlant(store, e, p) && InWindow(e, from, to)).Select(e => EntryJson(store, e)).ToList());
        });
        app.MapGet("/api/plants/{plantId}/sensors/{iotId}/logbook", (HttpContext ctx, string plantId, string iotId, string start, string end) =>
        {
            var r = store.Sensor(Acct(ctx), iotId);
            if (r == null || r.Plant.PlantId != plantId)
                return Fail(404, "Unknown sensor");
            return Window(start, end, out var from, out var to) is { } bad ? bad
                : Ok(store.Logbook.Where(e => e.EquipmentIotId == iotId && InWindow(e, from, to)).Select(e => EntryJson(store, e)).ToList());
        });

        // Recorded values.
        app.MapGet("/api/plants/{plantId}/sensors/{iotId}/history/{view}", (HttpContext ctx, string plantId, string iotId, string view, string interval, string start, string end) =>
        {
            var r = store.Sensor(Acct(ctx), iotId);
            if (r == null || r.Plant.PlantId != plantId || (view != "graph" && view != "table"))
                return Fail(404, "Unknown sensor");
            if (!long.TryParse(start, out var from) || !long.TryParse(end, out var to) || to < from)
                return Fail(400, "start and end must be epoch milliseconds with start <= end");
            var step = view == "table" ? 3_600_000L : StepFor(interval, to - from);
            from = Math.Max(from, store.CreatedOn(r.Sensor).ToUnixTimeMilliseconds());
            to = Math.Min(to, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            var s = r.Sensor;
            var rows = new List<List<string>>();
            // Every row's value is computed from the sensor's seed formula at that time instead of
            // being read from stored measurements, so the same range always returns the same
            // numbers, unlike a server that records real readings.
            for (var t = (from + step - 1) / step * step; t <= to && rows.Count < 5000; t += step)
            {
                var time = DateTimeOffset.FromUnixTimeMilliseconds(t);
                rows.Add(new List<string> { t.ToString(CultureInfo.InvariantCulture), Store.Format(s, false, time), s.Sub == null ? "" : Store.Format(s, true, time) });
            }
            var headers = new List<string> { "Time", $"{s.Main.Name} {s.Main.Uom}", s.Sub == null ? null : $"{s.Sub.Name} {s.Sub.Uom}" };
            return Ok(new { headers, values = rows });
        });
        app.MapGet("/api/equipment/{equipmentId}/creation-date", (HttpContext ctx, string equipmentId) =>
        {
            var a = Acct(ctx);
            var r = store.Sensors.FirstOrDefault(x => x.Sensor.EquipmentId == equipmentId && x.Plant.CustomerId == a.CustomerId);
            return r == null ? Fail(404, "Unknown equipment")
                : Ok(new { equipmentId, createDate = store.CreatedOn(r.Sensor).UtcDateTime });
        });
        app.MapGet("/api/sensors/{iotId}/settings", (HttpContext ctx, string iotId) =>
        {
            var r = store.Sensor(Acct(ctx), iotId);
            if (r == null)
                return Fail(404, "Unknown sensor");
            var s = r.Sensor;
            return Ok(new
            {
                name = s.Name, model = s.Model, serialNo = s.SerialNumber, measuringMode = s.MeasuringMode, swVersion = s.SwVersion,
                rangeMp = new { min = s.Main.Min, max = s.Main.Max, uoM = s.Main.Uom },
                rangeSp = s.Sub == null ? null : new { min = s.Sub.Min, max = s.Sub.Max, uoM = s.Sub.Uom }
            });
        });

        // Maintenance.
        app.MapGet("/api/plants/{plantId}/maintenance", (HttpContext ctx, string plantId) =>
        {
            var p = store.Plant(Acct(ctx), plantId);
            if (p == null)
                return Fail(404, "Unknown plant");
            lock (store.Gate)
                return Ok(store.Maintenance.Where(m => store.SensorAnyCustomer(m.EquipmentIotId)?.Plant == p).OrderByDescending(m => m.LogTimestamp).Select(m =>
                {
                    var r = store.SensorAnyCustomer(m.EquipmentIotId);
                    return new
                    {
                        maintenanceLogId = m.Id, title = m.Title, description = m.Description, equipmentIotId = long.Parse(m.EquipmentIotId, CultureInfo.InvariantCulture),
                        userId = m.UserId, logTimestamp = m.LogTimestamp, equipmentModel = r.Sensor.Model, equipmentName = r.Sensor.Name,
                        controllerName = r.Controller.ControllerName, updatedBy = m.UpdatedBy, updatedAt = m.UpdatedAt
                    };
                }).ToList());
        });
        app.MapGet("/api/sensors/{iotId}/maintenance", (HttpContext ctx, string iotId) =>
        {
            if (store.Sensor(Acct(ctx), iotId) == null)
                return Fail(404, "Unknown sensor");
            lock (store.Gate)
                return Ok(store.Maintenance.Where(m => m.EquipmentIotId == iotId).OrderByDescending(m => m.LogTimestamp).Select(MaintenanceJson).ToList());
        });
        app.MapGet("/api/sensors/{iotId}/maintenance/last", (HttpContext ctx, string iotId) =>
        {
            if (store.Sensor(Acct(ctx), iotId) == null)
                return Fail(404, "Unknown sensor");
            lock (store.Gate)
            {
                var last = store.Maintenance.Where(m => m.EquipmentIotId == iotId).OrderByDescending(m => m.LogTimestamp).FirstOrDefault();
                return Ok(last == null ? MaintenanceJson(new MaintenanceRec { Id = 0, EquipmentIotId = iotId, LogTimestamp = DateTimeOffset.MinValue, UpdatedAt = DateTimeOffset.MinValue }) : MaintenanceJson(last),
                    message: last == null ? "No maintenance logged" : "OK");
            }
        });
        app.MapPost("/api/sensors/{iotId}/maintenance", async (HttpContext ctx, string iotId) =>
        {
            var a = Acct(ctx);
            if (store.Sensor(a, iotId) == null)
                return Fail(404, "Unknown sensor");
            var body = await Body<MaintenanceRec>(ctx);
            if (body == null || string.IsNullOrWhiteSpace(body.Title) || string.IsNullOrWhiteSpace(body.UpdatedBy))
                return Fail(400, "title and updatedBy are required");
            var rec = new MaintenanceRec
            {
                Id = store.NextId(), EquipmentIotId = iotId, Title = body.Title, Description = body.Description, UpdatedBy = body.UpdatedBy, UserId = a.UserId,
                LogTimestamp = body.LogTimestamp.Year < 2000 ? DateTimeOffset.UtcNow : body.LogTimestamp, UpdatedAt = DateTimeOffset.UtcNow
            };
            lock (store.Gate)
                store.Maintenance.Add(rec);
            return Ok(MaintenanceJson(rec));
        });
        app.MapGet("/api/sensors/{iotId}/maintenance/suggestions", (HttpContext ctx, string iotId) =>
        {
            var r = store.Sensor(Acct(ctx), iotId);
            if (r == null)
                return Fail(404, "Unknown sensor");
            var map = store.Seed.SuggestedMaintenance;
            return Ok(new { suggestedMaintenanceList = map.GetValueOrDefault(r.Sensor.Model) ?? map.GetValueOrDefault("*") ?? Array.Empty<string>() });
        });

        // Reminders.
        app.MapGet("/api/sensors/{iotId}/reminders", (HttpContext ctx, string iotId) =>
        {
            if (store.Sensor(Acct(ctx), iotId) == null)
                return Fail(404, "Unknown sensor");
            lock (store.Gate)
                return Ok(store.Reminders.Where(r => r.EquipmentIotId == iotId).OrderBy(r => r.StartDateTime).ToList());
        });
        app.MapPost("/api/reminders", async (HttpContext ctx) =>
        {
            var a = Acct(ctx);
            var body = await Body<ReminderRec>(ctx);
            if (ReminderProblem(store, a, body) is { } bad)
                return bad;
            var rec = new ReminderRec { ReminderId = (int)store.NextId(), EquipmentIotId = body.EquipmentIotId, UserId = a.UserId, IsActive = true };
            CopyReminder(body, rec);
            lock (store.Gate)
                store.Reminders.Add(rec);
            return Ok(rec);
        });
        app.MapPut("/api/reminders/{id:int}", async (HttpContext ctx, int id) =>
        {
            var a = Acct(ctx);
            var rec = FindReminder(store, a, id);
            if (rec == null)
                return Fail(404, "Unknown reminder");
            var body = await Body<ReminderRec>(ctx);
            if (body != null && string.IsNullOrEmpty(body.EquipmentIotId))
                body.EquipmentIotId = rec.EquipmentIotId;
            if (ReminderProblem(store, a, body) is { } bad)
                return bad;
            lock (store.Gate)
            {
                CopyReminder(body, rec);
                rec.IsActive = body.IsActive;
            }
            return Ok(rec);
        });
        app.MapMethods("/api/reminders/{id:int}/status", new[] { "PATCH" }, async (HttpContext ctx, int id) =>
        {
            var rec = FindReminder(store, Acct(ctx), id);
            if (rec == null)
                return Fail(404, "Unknown reminder");
            var body = await Body<JsonObject>(ctx);
            if (body?["isActive"] is not JsonValue v || !v.TryGetValue<bool>(out var isActive))
                return Fail(400, "isActive is required");
            lock (store.Gate)
                rec.IsActive = isActive;
            return Ok(isActive ? "Reminder is on" : "Reminder is off");
        });
        app.MapDelete("/api/reminders/{id:int}", (HttpContext ctx, int id) =>
        {
            var rec = FindReminder(store, Acct(ctx), id);
            if (rec == null)
                return Fail(404, "Unknown reminder");
            lock (store.Gate)
                store.Reminders.Remove(rec);
            return Ok("Reminder deleted");
        });

        // Lab values.
        app.MapGet("/api/sensors/{iotId}/labvalues", (HttpContext ctx, string iotId) =>
        {
            if (store.Sensor(Acct(ctx), iotId) == null)
                return Fail(404, "Unknown sensor");
            lock (store.Gate)
                return Ok(store.LabValues.Where(l => l.EquipmentIotId == iotId).OrderByDescending(l => l.StartDateTime).ToList());
        });
        app.MapPost("/api/users/{userId}/labvalues", async (HttpContext ctx, string userId) =>
        {
            var a = Acct(ctx);
            if (userId != a.UserId)
                return Fail(403, "userId does not match the signed-in user");
            var body = await Body<LabValueRec>(ctx);
            if (body == null || store.Sensor(a, body.EquipmentIotId) == null)
                return Fail(400, "equipmentIotId must name one of your sensors");
            body.LabValueId = store.NextId();
            body.StartDateTime = body.StartDateTime.Year < 2000 ? DateTime.UtcNow : ToUtc(body.StartDateTime);
            lock (store.Gate)
                store.LabValues.Add(body);
            return Ok(new List<LabValueRec> { body });
        });
        app.MapDelete("/api/labvalues/{id:long}", (HttpContext ctx, long id) =>
        {
            var a = Acct(ctx);
            lock (store.Gate)
            {
                var rec = store.LabValues.FirstOrDefault(l => l.LabValueId == id && store.Sensor(a, l.EquipmentIotId) != null);
                if (rec == null)
                    return Fail(404, "Unknown lab value");
                store.LabValues.Remove(rec);
                return Ok("Lab value deleted");
            }
        });

        // Threshold alarms (stored as the app sends them; the server adds thresholdAlarmId and equipmentIotId).
        app.MapGet("/api/sensors/{iotId}/thresholds", (HttpContext ctx, string iotId) =>
        {
            if (store.Sensor(Acct(ctx), iotId) == null)
                return Fail(404, "Unknown sensor");
            lock (store.Gate)
                return Ok(store.Thresholds.Where(t => (string)t["equipmentIotId"] == iotId).Select(t => t.DeepClone()).ToList());
        });
        app.MapPost("/api/sensors/{iotId}/thresholds", async (HttpContext ctx, string iotId) =>
        {
            if (store.Sensor(Acct(ctx), iotId) == null)
                return Fail(404, "Unknown sensor");
            var body = await Body<JsonObject>(ctx);
            if (body == null)
                return Fail(400, "A threshold alarm object is required");
            body["thresholdAlarmId"] = store.NextId();
            body["equipmentIotId"] = iotId;
            lock (store.Gate)
                store.Thresholds.Add(body);
            return Ok(body.DeepClone());
        });
        app.MapPut("/api/thresholds/{id:long}", async (HttpContext ctx, long id) =>
        {
            var a = Acct(ctx);
            var body = await Body<JsonObject>(ctx);
            lock (store.Gate)
            {
                var index = store.Thresholds.FindIndex(t => (long)t["thresholdAlarmId"] == id && store.Sensor(a, (string)t["equipmentIotId"]) != null);
                if (index < 0)
                    return Fail(404, "Unknown threshold alarm");
                if (body == null)
                    return Fail(400, "A threshold alarm object is required");
                body["thresholdAlarmId"] = id;
                body["equipmentIotId"] = (string)store.Thresholds[index]["equipmentIotId"];
                store.Thresholds[index] = body;
                return Ok(body.DeepClone());
            }
        });
        app.MapDelete("/api/thresholds/{id:long}", (HttpContext ctx, long id) =>
        {
            var a = Acct(ctx);
            lock (store.Gate)
            {
                var removed = store.Thresholds.RemoveAll(t => (long)t["thresholdAlarmId"] == id && store.Sensor(a, (string)t["equipmentIotId"]) != null);
                return removed == 0 ? Fail(404, "Unknown threshold alarm") : Ok("Threshold alarm deleted");
            }
        });

        // Profile and notification preferences.
        app.MapGet("/api/customers/{customerId}/users/{userId}/profile", (HttpContext ctx, string customerId, string userId) =>
        {
            var a = Acct(ctx);
            if (customerId != a.CustomerId || userId != a.UserId)
                return Fail(403, "Not your profile");
            lock (store.Gate)
                return store.Profiles.TryGetValue(userId, out var p) ? Ok(p) : Fail(404, "No profile");
        });
        app.MapPut("/api/customers/{customerId}/users/{userId}/profile", async (HttpContext ctx, string customerId, string userId) =>
        {
            var a = Acct(ctx);
            if (customerId != a.CustomerId || userId != a.UserId)
                return Fail(403, "Not your profile");
            var body = await Body<UserProfile>(ctx);
            if (body == null || string.IsNullOrWhiteSpace(body.Name))
                return Fail(400, "name is required");
            body.Id = userId;
            body.Email = a.Email;
            body.UpdatedBy = string.IsNullOrEmpty(body.UpdatedBy) ? userId : body.UpdatedBy;
            lock (store.Gate)
            {
                body.RoleName ??= store.Profiles.GetValueOrDefault(userId)?.RoleName;
                store.Profiles[userId] = body;
            }
            return Ok(body);
        });
        app.MapGet("/api/users/{userId}/notification-preferences", (HttpContext ctx, string userId) =>
        {
            if (userId != Acct(ctx).UserId)
                return Fail(403, "Not your preferences");
            lock (store.Gate)
                return Ok(store.NotificationPreferences.GetValueOrDefault(userId)?.DeepClone() ?? DefaultPreferences());
        });
        app.MapPut("/api/users/{userId}/notification-preferences", async (HttpContext ctx, string userId) =>
        {
            if (userId != Acct(ctx).UserId)
                return Fail(403, "Not your preferences");
            var body = await Body<JsonObject>(ctx);
            if (body == null)
                return Fail(400, "A preference object is required");
            lock (store.Gate)
                store.NotificationPreferences[userId] = body;
            return Ok(body.DeepClone());
        });
    }

    private static SeedAccount Acct(HttpContext ctx) => (SeedAccount)ctx.Items["account"];

    private static IResult Ok(object data, object appErrorCode = null, string message = "OK") =>
        Results.Json(new { httpStatusCode = 200, message, data, appErrorCode }, Json);

    private static IResult Fail(int status, string message) =>
        Results.Json(new { httpStatusCode = status, message, data = (object)null, appErrorCode = status }, Json, statusCode: status);

    private static async Task<T> Body<T>(HttpContext ctx) where T : class
    {
        try
        {
            return await JsonSerializer.DeserializeAsync<T>(ctx.Request.Body, Json);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static DateTime ToUtc(DateTime t) => t.Kind == DateTimeKind.Local ? t.ToUniversalTime() : DateTime.SpecifyKind(t, DateTimeKind.Utc);

    /// <summary>Point spacing of a chart: DAY 15 min, WEEK 1 h, FORTNIGHT 2 h, MONTH 6 h, UNKNOWN 12 h; otherwise by the range's length.</summary>
    private static long StepFor(string interval, long rangeMs)
    {
        const long minute = 60_000;
        switch ((interval ?? "").ToUpperInvariant())
        {
            case "DAY": return 15 * minute;
            case "WEEK": return 60 * minute;
            case "FORTNIGHT": return 120 * minute;
            case "MONTH": return 360 * minute;
            case "UNKNOWN": return 720 * minute;
        }
        var days = rangeMs / (1440 * minute);
        return days <= 1 ? 15 * minute : days <= 7 ? 60 * minute : days <= 14 ? 120 * minute : days <= 63 ? 360 * minute : 720 * minute;
    }

    private static IResult Window(string start, string end, out long from, out long to)
    {
        to = 0;
        if (!long.TryParse(start, out from) || !long.TryParse(end, out to) || to < from)
            return Fail(400, "start and end must be epoch milliseconds with start <= end");
        return null;
    }

    /// <summary>Windows are start &lt;= t &lt; end, so consecutive weekly windows sharing a bound do not repeat an entry.</summary>
    private static bool InWindow(LogEntry e, long from, long to)
    {
        var t = e.Time.ToUnixTimeMilliseconds();
        return t >= from && t < to;
    }

    private static bool InPlant(Store store, LogEntry e, SeedPlant p) => store.SensorAnyCustomer(e.EquipmentIotId)?.Plant == p;

    private static object EntryJson(Store store, LogEntry e)
    {
        var r = store.SensorAnyCustomer(e.EquipmentIotId);
        var system = string.Equals(e.Type, "system", StringComparison.OrdinalIgnoreCase);
        return new
        {
            logbookId = e.Id, controllerName = r.Controller.ControllerName, processName = e.ProcessName,
            sensorId = system ? null : r.Sensor.SensorId, equipmentModel = system ? null : r.Sensor.Model,
            typeCode = system ? "SYS" : r.Sensor.TypeCode, type = e.Type, epochTime = e.Time.ToUnixTimeMilliseconds(),
            errorCode = e.ErrorCode, priority = e.Priority, serialNumber = system ? r.Controller.ControllerSerial : r.Sensor.SerialNumber
        };
    }

    private static object SensorJson(SensorRef r, DateTimeOffset now)
    {
        var s = r.Sensor;
        object Value(SeedValue v, bool sub) => v == null ? null : new
        {
            name = v.Name, valueState = v.ValueState, uom = v.Uom, value = Store.Format(s, sub, now), epochInMillis = now.ToUnixTimeMilliseconds()
        };
        return new
        {
            id = s.Id, equipmentId = s.EquipmentId, equipmentIotId = s.EquipmentIotId, name = s.Name, model = s.Model, typeCode = s.TypeCode,
            serialNumber = s.SerialNumber, sensorState = s.SensorState, measuringModeCode = s.MeasuringModeCode, statusInfo = s.StatusInfo,
            sensorId = s.SensorId, sensorPod = s.SensorPod, controllerName = r.Controller.ControllerName, controllerId = r.Controller.ControllerId,
            mainValue = Value(s.Main, false), subValue = Value(s.Sub, true)
        };
    }

    private static object PlantJson(Store store, SeedPlant p)
    {
        var refs = store.Sensors.Where(r => r.Plant == p).ToList();
        var created = store.Started.AddDays(-p.CreatedDaysAgo);
        return new
        {
            address = p.Address,
            alert = refs.Any(r => r.Sensor.SensorState != "MEASURING" || r.Sensor.Main.ValueState != "VALID" || (r.Sensor.Sub != null && r.Sensor.Sub.ValueState != "VALID")),
            assignedGateways = p.Gateways.Select(g => new { id = g.Id.ToString(CultureInfo.InvariantCulture), updatedAt = created, updatedBy = "system", xgwSerialNumber = g.XgwSerialNumber }).ToList(),
            assignedUsers = store.Seed.Accounts.Where(a => a.CustomerId == p.CustomerId).Select(a => new
            {
                email = a.Email, family_name = a.FamilyName, given_name = a.GivenName, id = a.UserId, isActive = true, name = a.Name, userProfileId = a.UserId
            }).ToList(),
            country = p.Country, createdOn = created, customerId = p.CustomerId, description = p.Description,
            gatewayIds = p.Gateways.Select(g => g.Id).ToList(),
            installedEquipments = refs.Select(r => new
            {
                customerId = p.CustomerId, equipmentId = r.Sensor.EquipmentId, equipmentName = r.Sensor.Name, id = r.Sensor.Id, installationId = p.PlantId,
                iotId = r.Sensor.EquipmentIotId, modelNumber = r.Sensor.Model, parentEquipmentId = r.Controller.ControllerId, serialNumber = r.Sensor.SerialNumber,
                status = r.Sensor.SensorState, templateDescription = r.Sensor.MeasuringMode, type = "SENSOR"
            }).ToList(),
            latitude = p.Latitude, longitude = p.Longitude, plantId = p.PlantId, plantName = p.PlantName, state = p.State, updatedBy = "system", zipCode = p.ZipCode
        };
    }

    private static object MaintenanceJson(MaintenanceRec m) => new
    {
        maintenanceLogId = m.Id == 0 ? null : m.Id.ToString(CultureInfo.InvariantCulture), title = m.Title, equipmentIotId = m.EquipmentIotId,
        logTimestamp = m.LogTimestamp, description = m.Description, updatedBy = m.UpdatedBy, updatedAt = m.UpdatedAt, userId = m.UserId
    };

    private static ReminderRec FindReminder(Store store, SeedAccount a, int id)
    {
        lock (store.Gate)
            return store.Reminders.FirstOrDefault(r => r.ReminderId == id && store.Sensor(a, r.EquipmentIotId) != null);
    }

    private static IResult ReminderProblem(Store store, SeedAccount a, ReminderRec body)
    {
        if (body == null || string.IsNullOrWhiteSpace(body.Title))
            return Fail(400, "title is required");
        if (!Intervals.Contains(body.Interval))
            return Fail(400, "interval must be one of " + string.Join(", ", Intervals));
        return store.Sensor(a, body.EquipmentIotId) == null ? Fail(400, "equipmentIotId must name one of your sensors") : null;
    }

    private static void CopyReminder(ReminderRec from, ReminderRec to)
    {
        to.Title = from.Title;
        to.Description = from.Description;
        to.Interval = from.Interval;
        to.StartDateTime = from.StartDateTime.Year < 2000 ? DateTime.UtcNow : ToUtc(from.StartDateTime);
        to.CreatedBy = from.CreatedBy;
    }

    private static JsonObject DefaultPreferences() => new()
    {
        ["notificationsStatus"] = false,
        ["notifications"] = new JsonArray(
            new JsonObject { ["notifyLevel"] = "Reminders", ["push"] = false, ["sms"] = false, ["email"] = false },
            new JsonObject { ["notifyLevel"] = "Threshold Alarms", ["push"] = false, ["sms"] = false, ["email"] = false })
    };
}
