// Part of the phone stand-in: the console program — the phone's screen on stdout, typed touches from stdin.
using PhoneHost;

var options = new PhoneOptions { Input = Console.In, Output = Console.Out };
for (var i = 0; i < args.Length; i++)
{
    if (args[i] == "--reset") options.ResetStorage = true;
    else if (args[i] == "--reminder-notification" && i + 1 < args.Length) options.ReminderNotificationJson = args[++i];
    else { Console.Error.WriteLine("usage: PhoneHost [--reset] [--reminder-notification <reminder json>]"); return 2; }
}
using var phone = new Phone(options);
phone.Start();
Console.WriteLine(Phone.Help);
phone.Run();
return 0;
