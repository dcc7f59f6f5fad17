/*
 * Holds a title and an icon string, with no JSON attributes applied.
 */
namespace BralaRa.Model
{
    public class SensorMenu
    {
        public string Title { get; set; }
        public string Icon { get; set; }
    }
}
