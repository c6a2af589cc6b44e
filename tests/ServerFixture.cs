using GarroTo.Stubs.Servers;
using Xunit;

// The phone stand-in, MVVM Light's Messenger and SimpleIoc are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarroTo.Tests
{
    /// <summary>Starts the server replacement once for the test run and points HTTP at it.</summary>
    public class ServerFixture
    {
        public static readonly string Url = StubServer.StartAsProxy();

        // An explicit static constructor makes Url's initializer run when xunit creates the
        // fixture, not at the first read of Url.
        static ServerFixture() { }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }
}
