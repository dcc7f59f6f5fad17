namespace BralaRa.Model
{
    /// <summary>
    /// A threshold alarm that is active now.
    /// </summary>
    public class ActiveAlarmModel
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Date { get; set; }
    }

    /// <summary>
    /// A threshold alarm that has ended.
    /// </summary>
    public class PastAlarmModel
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
    }

    /// <summary>
    /// One entry of the system settings list.
    /// </summary>
    public class SystemSetting
    {
        public string title { get; set; }
    }
}
