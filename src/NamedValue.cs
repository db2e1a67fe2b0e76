/*
 * Immutable pair of a name and a value of any two types.
 */
namespace BrineRa
{
    public class NamedValue<TName, TValue>
    {
        public NamedValue(TName name, TValue value)
        {
            Name = name;
            Value = value;
        }

        public TName Name { get; }

        public TValue Value { get; }
    }
}
