namespace BralaRa.Model
{
    /// <summary>
    /// Text title and icon string for a menu header.
    /// </summary>
    public class MenuHeader
    {
        public string Title { get; set; }
        public string Icon { get; set; }
    }
}
