/*
 * Plain holder naming a device and a button on it; it has no logic.
 */
namespace BrineRa.Commands
{
    public class DeviceInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string FriendlyName { get; set; }
        public int Button { get; set; }
        public bool isKeyboard { get; set; }
    }
}
