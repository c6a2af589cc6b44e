using System;
using System.Net;
using System.Net.Http;

namespace GarroTo.Tests
{
    /// <summary>While in use, HTTP goes to a proxy that does not answer, as with no network.</summary>
    public sealed class Offline : IDisposable
    {
        private readonly IWebProxy _proxy = HttpClient.DefaultProxy;

        public Offline()
        {
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");
        }

        public void Dispose()
        {
            HttpClient.DefaultProxy = _proxy;
        }
    }
}
