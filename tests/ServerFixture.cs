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

        // A static field is set on its first use, not when xunit creates the fixture.
        public ServerFixture()
        {
            Assert.NotNull(Url);
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }
}
