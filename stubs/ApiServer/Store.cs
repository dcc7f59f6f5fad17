// Part of the cloud-API stand-in: the seed's types, the in-memory data of one server run, and the reading and logbook generators.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ApiServer;

public class Seed
{
    public Dictionary<string, Dictionary<string, string>> AssetRevisions { get; set; } = new();
    public List<SeedCustomer> Customers { get; set; } = new();
    public List<SeedAccount> Accounts { get; set; } = new();
    public List<UserProfile> Profiles { get; set; } = new();
    public List<SeedPlant> Plants { get; set; } = new();
    public double[] LogbookGapDaysAgo { get; set; } = Array.Empty<double>();
    public List<SeedEvent> LogbookTemplates { get; set; } = new();
    public List<SeedEvent> Alerts { get; set; } = new();
    public List<SeedMaintenance> Maintenance { get; set; } = new();
    public List<SeedReminder> Reminders { get; set; } = new();
    public List<SeedLabValue> LabValues { get; set; } = new();
    public List<JsonObject> ThresholdAlarms { get; set; } = new();
    public Dictionary<string, string[]> SuggestedMaintenance { get; set; } = new();
}

public class SeedCustomer
{
    public long Id { get; set; }
    public string CustomerId { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public string Country { get; set; }
    public string State { get; set; }
    public string Address { get; set; }
    public string ZipCode { get; set; }
    public string CountryCode { get; set; }
    public string PhoneNumber { get; set; }
    public bool IsActive { get; set; }
}

public class SeedAccount
{
    public string Email { get; set; }
    public string UserId { get; set; }
    public string CustomerId { get; set; }
    public string Scope { get; set; }
    public string Name { get; set; }
    public string GivenName { get; set; }
    public string FamilyName { get; set; }
    public string Token { get; set; }
}

/// <summary>A user's profile, in the shape the app's UserProfileModel reads (camelCase on the wire).</summary>
public class UserProfile
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string FamilyName { get; set; }
    public string Email { get; set; }
    public string PhoneNumber { get; set; }
    public string IsdCode { get; set; }
    public string CountryCode { get; set; }
    public string AlternateEmail { get; set; }
    public string AlternatePhone { get; set; }
    public string AlternateIsdCode { get; set; }
    public string AlternateCountryCode { get; set; }
    public string RoleName { get; set; }
    public string UpdatedBy { get; set; }
}

public class SeedPlant
{
    public string PlantId { get; set; }
    public string CustomerId { get; set; }
    public string PlantName { get; set; }
    public string Description { get; set; }
    public string Address { get; set; }
    public string Country { get; set; }
    public string State { get; set; }
    public string ZipCode { get; set; }
    public string Latitude { get; set; }
    public string Longitude { get; set; }
    public double CreatedDaysAgo { get; set; }
    public List<SeedGateway> Gateways { get; set; } = new();
}

public class SeedGateway
{
    public long Id { get; set; }
    public string XgwSerialNumber { get; set; }
    public List<SeedController> Controllers { get; set; } = new();
}

public class SeedController
{
    public string ControllerId { get; set; }
    public long ControllerIotId { get; set; }
    public string ControllerName { get; set; }
    public string ControllerType { get; set; }
    public string ControllerSerial { get; set; }
    public string ControllerSW { get; set; }
    public List<SeedSensor> Sensors { get; set; } = new();
}

public class SeedSensor
{
    public string Id { get; set; }
    public string EquipmentId { get; set; }
    public string EquipmentIotId { get; set; }
    public string SensorId { get; set; }
    public string Name { get; set; }
    public string Model { get; set; }
    public string TypeCode { get; set; }
    public string SerialNumber { get; set; }
    public string SensorState { get; set; }
    public long MeasuringModeCode { get; set; }
    public string MeasuringMode { get; set; }
    public string StatusInfo { get; set; }
    public long? SensorPod { get; set; }
    public string SwVersion { get; set; }
    public double CreatedDaysAgo { get; set; }
    public SeedValue Main { get; set; }
    public SeedValue Sub { get; set; }
}

/// <summary>One measured value and its formula: base + amplitude*sin(2πt/period + φ) + a slower quarter-amplitude wave.</summary>
public class SeedValue
{
    public string Name { get; set; }
    public string Uom { get; set; }
    public string ValueState { get; set; }
    public double Base { get; set; }
    public double Amplitude { get; set; }
    public double PeriodHours { get; set; } = 24;
    public int Decimals { get; set; } = 2;
    public double Min { get; set; }
    public double Max { get; set; }
}

/// <summary>A logbook template (firstDaysAgo, everyDays) or an alert (hoursAgo) of one sensor.</summary>
public class SeedEvent
{
    public string EquipmentIotId { get; set; }
    public string Type { get; set; }
    public string ErrorCode { get; set; }
    public string Priority { get; set; }
    public string ProcessName { get; set; }
    public double FirstDaysAgo { get; set; }
    public double EveryDays { get; set; }
    public double HoursAgo { get; set; }
}

public class SeedMaintenance
{
    public string EquipmentIotId { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public string UpdatedBy { get; set; }
    public string UserId { get; set; }
    public double DaysAgo { get; set; }
}

public class SeedReminder
{
    public string EquipmentIotId { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public string Interval { get; set; }
    public bool IsActive { get; set; }
    public double DaysFromNow { get; set; }
    public string CreatedBy { get; set; }
    public string UserId { get; set; }
}

public class SeedLabValue
{
    public string EquipmentIotId { get; set; }
    public double LabValue { get; set; }
    public double ActualValue { get; set; }
    public string LabValueUnit { get; set; }
    public string ActualValueUnit { get; set; }
    public string Description { get; set; }
    public double DaysAgo { get; set; }
}

public record LogEntry(long Id, string EquipmentIotId, string Type, string ErrorCode, string Priority, string ProcessName, DateTimeOffset Time);

public class MaintenanceRec
{
    public long Id { get; set; }
    public string EquipmentIotId { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public string UpdatedBy { get; set; }
    public string UserId { get; set; }
    public DateTimeOffset LogTimestamp { get; set; }
    public DateTimeOffset UpdatedAt { get; set; }
}

/// <summary>A reminder as the app's Reminder model reads and writes it.</summary>
public class ReminderRec
{
    public int ReminderId { get; set; }
    public string EquipmentIotId { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public string Interval { get; set; }
    public bool IsActive { get; set; }
    public DateTime StartDateTime { get; set; }
    public string CreatedBy { get; set; }
    public string UserId { get; set; }
}

/// <summary>A lab value as the app's EachLabValue reads and writes it.</summary>
public class LabValueRec
{
    public long LabValueId { get; set; }
    public string EquipmentIotId { get; set; }
    public double LabValue { get; set; }
    public double ActualValue { get; set; }
    public string Description { get; set; }
    public string LabValueUnit { get; set; }
    public string ActualValueUnit { get; set; }
    public DateTime StartDateTime { get; set; }
}

public class DeviceRec
{
    public long Id { get; set; }
    public string DeviceId { get; set; }
    public string UserId { get; set; }
    public bool IsActive { get; set; }
    public long FailureCount { get; set; }
}

public record SensorRef(SeedPlant Plant, SeedGateway Gateway, SeedController Controller, SeedSensor Sensor);

/// <summary>Everything the server knows during one run. Lock <see cref="Gate"/> around reads and writes of the mutable lists.</summary>
public class Store
{
    public static readonly JsonSerializerOptions SeedJson = new(JsonSerializerDefaults.Web) { ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

    public readonly object Gate = new();
    public DateTimeOffset Started { get; } = DateTimeOffset.UtcNow;
    public Seed Seed { get; }
    public List<SensorRef> Sensors { get; }
    public List<LogEntry> Logbook { get; }
    public List<LogEntry> Alerts { get; }
    public List<MaintenanceRec> Maintenance { get; } = new();
    public List<ReminderRec> Reminders { get; } = new();
    public List<LabValueRec> LabValues { get; } = new();
    public List<JsonObject> Thresholds { get; } = new();
    public Dictionary<string, UserProfile> Profiles { get; }
    public Dictionary<string, JsonNode> NotificationPreferences { get; } = new();
    public List<DeviceRec> Devices { get; } = new();
    private long _nextId = 100000;

    /// <summary>
    /// All data comes from the seed file and is held only in memory, so anything added, changed or
    /// deleted through the routes is lost when the process stops, unlike a server that stores its
    /// data.
    /// </summary>
    public Store(string seedPath)
    {
        Seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedPath), SeedJson);
        Sensors = Seed.Plants.SelectMany(p => p.Gateways.SelectMany(g => g.Controllers.SelectMany(c => c.Sensors.Select(s => new SensorRef(p, g, c, s))))).ToList();
        Profiles = Seed.Profiles.ToDictionary(p => p.Id);
        Logbook = GenerateLogbook();
        Alerts = Seed.Alerts.Select((a, i) => new LogEntry(90001 + i, a.EquipmentIotId, a.Type, a.ErrorCode, a.Priority, a.ProcessName, Started.AddHours(-a.HoursAgo)))
            .OrderByDescending(a => a.Time).ToList();
        foreach (var m in Seed.Maintenance)
            Maintenance.Add(new MaintenanceRec { Id = NextId(), EquipmentIotId = m.EquipmentIotId, Title = m.Title, Description = m.Description, UpdatedBy = m.UpdatedBy, UserId = m.UserId, LogTimestamp = Started.AddDays(-m.DaysAgo), UpdatedAt = Started.AddDays(-m.DaysAgo) });
        foreach (var r in Seed.Reminders)
            Reminders.Add(new ReminderRec { ReminderId = (int)NextId(), EquipmentIotId = r.EquipmentIotId, Title = r.Title, Description = r.Description, Interval = r.Interval, IsActive = r.IsActive, CreatedBy = r.CreatedBy, UserId = r.UserId, StartDateTime = Started.UtcDateTime.Date.AddDays(r.DaysFromNow).AddHours(8) });
        foreach (var l in Seed.LabValues)
            LabValues.Add(new LabValueRec { LabValueId = NextId(), EquipmentIotId = l.EquipmentIotId, LabValue = l.LabValue, ActualValue = l.ActualValue, LabValueUnit = l.LabValueUnit, ActualValueUnit = l.ActualValueUnit, Description = l.Description, StartDateTime = Started.UtcDateTime.AddDays(-l.DaysAgo) });
        foreach (var t in Seed.ThresholdAlarms)
        {
            var copy = (JsonObject)t.DeepClone();
            copy["thresholdAlarmId"] = NextId();
            Thresholds.Add(copy);
        }
    }

    public long NextId() => Interlocked.Increment(ref _nextId);

    public SeedAccount AccountByToken(string authorization)
    {
        const string prefix = "Bearer ";
        if (string.IsNullOrEmpty(authorization) || !authorization.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            return null;
        var token = authorization.Substring(prefix.Length).Trim();
        return token.Length == 0 ? null : Seed.Accounts.FirstOrDefault(a => a.Token == token);
    }

    public SeedCustomer Customer(string customerId) => Seed.Customers.FirstOrDefault(c => c.CustomerId == customerId);

    public SeedPlant Plant(SeedAccount account, string plantId) =>
        Seed.Plants.FirstOrDefault(p => p.PlantId == plantId && p.CustomerId == account.CustomerId);

    /// <summary>A sensor by its IoT id, only when it belongs to the account's customer.</summary>
    public SensorRef Sensor(SeedAccount account, string equipmentIotId) =>
        Sensors.FirstOrDefault(r => r.Sensor.EquipmentIotId == equipmentIotId && r.Plant.CustomerId == account.CustomerId);

    public SensorRef SensorAnyCustomer(string equipmentIotId) => Sensors.FirstOrDefault(r => r.Sensor.EquipmentIotId == equipmentIotId);

    public DateTimeOffset CreatedOn(SeedSensor sensor) => Started.AddDays(-sensor.CreatedDaysAgo);

    /// <summary>Entries from each template every everyDays, starting firstDaysAgo, back to 60 days or the sensor's installation; none inside the gap (at least one empty week).</summary>
    private List<LogEntry> GenerateLogbook()
    {
        var gap = Seed.LogbookGapDaysAgo;
        var times = new List<(SeedEvent T, double DaysAgo)>();
        foreach (var t in Seed.LogbookTemplates.Where(t => t.EveryDays > 0))
            for (var d = t.FirstDaysAgo; d < Math.Min(60, SensorAnyCustomer(t.EquipmentIotId)?.Sensor.CreatedDaysAgo ?? 60); d += t.EveryDays)
                if (gap.Length < 2 || d < gap[0] || d > gap[1])
                    times.Add((t, d));
        return times.OrderByDescending(x => x.DaysAgo)
            .Select((x, i) => new LogEntry(10001 + i, x.T.EquipmentIotId, x.T.Type, x.T.ErrorCode, x.T.Priority, x.T.ProcessName, Started.AddDays(-x.DaysAgo)))
            .OrderByDescending(e => e.Time).ToList();
    }

    /// <summary>The value of a sensor's main or sub reading at a time.</summary>
    public static double Reading(SeedSensor sensor, bool sub, DateTimeOffset time)
    {
        var v = sub ? sensor.Sub : sensor.Main;
        var hours = time.ToUnixTimeMilliseconds() / 3_600_000.0;
        var phase = StableHash(sensor.EquipmentIotId) % 360 * Math.PI / 180 + (sub ? 1.3 : 0);
        var period = v.PeriodHours > 0 ? v.PeriodHours : 24;
        var value = v.Base + v.Amplitude * Math.Sin(2 * Math.PI * hours / period + phase)
                    + 0.25 * v.Amplitude * Math.Sin(2 * Math.PI * hours / (period * 7.3) + 2 * phase);
        return Math.Round(value, v.Decimals);
    }

    public static string Format(SeedSensor sensor, bool sub, DateTimeOffset time) =>
        Reading(sensor, sub, time).ToString("F" + (sub ? sensor.Sub : sensor.Main).Decimals, CultureInfo.InvariantCulture);

    private static int StableHash(string s)
    {
        var h = 17;
        foreach (var ch in s ?? string.Empty)
            h = unchecked(h * 31 + ch);
        return Math.Abs(h % 100000);
    }
}
