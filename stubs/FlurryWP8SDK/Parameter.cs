// Stands in for FlurryWP8SDK.Models.Parameter of the Flurry analytics SDK (see Api.cs): a named
// value sent with an event.
namespace FlurryWP8SDK.Models
{
    public class Parameter
    {
        public Parameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }
    }
}
