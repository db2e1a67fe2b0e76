// Stand-in for SKGL (the licence key validator); not the real library.
// IsValid is always false, whatever the key: the licence check stays in force.
namespace SKGL
{
    public class Validate
    {
        public string secretPhase { get; set; }

        public string Key { get; set; }

        public bool IsValid => false;
    }
}
