namespace BrineRa.Commands
{
    public class ConfigInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
