namespace BralaRa.Model
{
    /// <summary>
    /// A menu entry name and its target type, kept as a string.
    /// </summary>
    public class NavigationMenuOption
    {
        public string Name { get; set; }
        public string TargetType { get; set; }
    }
}
