/*
 * Each test starts an ElnoNixPushNotificationService call and waits, through AwaitRegistration,
 * for a matching RegistrationEvent from PushManager.Shared. It then checks what
 * StubServer.PushRegistrations holds under that event's Apid. The tests share one lazily
 * initialized Push service, one PushManager and the stub server that the "server" collection
 * starts. Each test uses its own location id (1001 to 1005), so a tag left by one test cannot
 * satisfy another test's HoldsCity predicate.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ElnoNix.Push;
using GarroTo.Stubs.Servers;
using GarroTo.Windows.Models;
using GarroTo.Windows.Services;
using Microsoft.Phone.Notification;
using Xunit;

namespace GarroTo.Tests
{
    /// <summary>
    /// Push through 007's ElnoNixPushNotificationService and ElnoNix against the push server's
    /// replacement. Push is initialized once, as the app's launch does.
    /// </summary>
    [Collection("server")]
    public class PushTests
    {
        /// <summary>
        /// Lazy runs this factory once and is thread-safe by default, so Initialize is called a
        /// single time however many tests read Push.Value.
        /// </summary>
        static readonly Lazy<ElnoNixPushNotificationService> Push = new Lazy<ElnoNixPushNotificationService>(() =>
        {
            var push = new ElnoNixPushNotificationService();
            push.Initialize();
            return push;
        });

        /// <summary>Runs the action and waits for the first RegistrationEvent that passes the test.</summary>
        static RegistrationEventArgs AwaitRegistration(Action action, Func<RegistrationEventArgs, bool> test)
        {
            // The TaskCompletionSource hands the first matching event from the handler, which may
            // run on another thread, to the waiting test; TrySetResult ignores later matches
            // instead of throwing.
            var registration = new TaskCompletionSource<RegistrationEventArgs>();
            EventHandler<RegistrationEventArgs> handler = (s, e) => { if (test(e)) registration.TrySetResult(e); };
            // The handler is subscribed before action runs, so an event raised quickly by the
            // action is not lost and the wait does not time out.
            PushManager.Shared.RegistrationEvent += handler;
            try
            {
                action();
                // A false return from Wait fails the test with the message, so Result on the next
                // line is only read once the task has completed.
                Assert.True(registration.Task.Wait(TimeSpan.FromSeconds(30)), "no registration event");
                return registration.Task.Result;
            }
            finally
            {
                // Unsubscribing in finally stops this handler from reacting during later tests,
                // even when the assert throws.
                PushManager.Shared.RegistrationEvent -= handler;
            }
        }

        /// <summary>
        /// True only for a valid event whose Apid the server stores with a tag "cityId:" plus the
        /// id, e.g. "cityId:1001"; a missing registration or null Tags gives false instead of
        /// throwing.
        /// </summary>
        static bool HoldsCity(RegistrationEventArgs e, string locationId)
        {
            PushRegistration registration;
            return e.IsValid && StubServer.PushRegistrations.TryGetValue(e.Apid, out registration)
                && registration.Tags != null && registration.Tags.Contains("cityId:" + locationId);
        }

        [Fact]
        public void Register_ServerHoldsApidWithChannelAndCityTag()
        {
            var e = AwaitRegistration(() => Push.Value.RegisterChannelUriWithService(new LocationModel { LocationId = "1001" }),
                r => HoldsCity(r, "1001"));

            var registration = StubServer.PushRegistrations[e.Apid];
            // The server must hold exactly this one tag, not a list that still carries cities
            // registered earlier through the shared Push.
            Assert.Equal(new[] { "cityId:1001" }, registration.Tags);
            // The channel stored on the server must equal the URI of the device channel named
            // "ElnoNixPushChannel".
            Assert.Equal(HttpNotificationChannel.Find("ElnoNixPushChannel").ChannelUri.ToString(), registration.Channel);
        }

        [Fact]
        public void Unregister_ServerDropsTheApid()
        {
            var e = AwaitRegistration(() => Push.Value.RegisterChannelUriWithService(new LocationModel { LocationId = "1002" }),
                r => HoldsCity(r, "1002"));

            Push.Value.UnregisterChannelUriWithService();

            // The server drops the Apid asynchronously, so the test polls for up to 30 seconds
            // instead of checking once.
            Assert.True(SpinWait.SpinUntil(() => !StubServer.PushRegistrations.ContainsKey(e.Apid), TimeSpan.FromSeconds(30)));
            Assert.Null(HttpNotificationChannel.Find("ElnoNixPushChannel"));
        }

        /// <summary>
        /// Registration keeps push among the enabled types; then a service that has not registered
        /// in this session, with no tags stored by the push library, adds and removes a location.
        /// </summary>
        [Fact]
        public void ToastListAddAndRemove_ServerHoldsTheTagThenDropsIt()
        {
            // Reading Push.Value forces the one-time initialization before the fresh services
            // below are created, as app launch would.
            Assert.NotNull(Push.Value);
            var registered = new ElnoNixPushNotificationService();
            AwaitRegistration(() => registered.RegisterChannelUriWithService(new LocationModel { LocationId = "1004" }),
                r => HoldsCity(r, "1004"));
            // The value is a flags combination, and registration must leave both the Push and
            // Toast bits set.
            Assert.Equal(NotificationType.Push | NotificationType.Toast, PushManager.Shared.EnabledNotificationTypes);
            PushManager.Shared.Tags = null;
            var push = new ElnoNixPushNotificationService();

            var e = AwaitRegistration(() => push.AddLocationToToastList("1005"), r => HoldsCity(r, "1005"));
            // The wait ends only on a valid event for the same Apid as the add whose registration
            // no longer carries the 1005 tag.
            AwaitRegistration(() => push.RemoveLocationFromToastList("1005"), r => r.Apid == e.Apid && r.IsValid && !HoldsCity(r, "1005"));
        }

        [Fact]
        public void Register_RefusedByServer_ReportedNotValid()
        {
            // Data is what the server answers from, so changing appSecret here makes it refuse the
            // app until the value is restored.
            var push = StubServer.Data["push"];
            var secret = push["appSecret"];
            push["appSecret"] = "another app's secret";
            try
            {
                var e = AwaitRegistration(() => Push.Value.RegisterChannelUriWithService(new LocationModel { LocationId = "1003" }),
                    r => !r.IsValid);

                PushRegistration registration;
                // Passes when the Apid has no registration or one without the 1003 tag; the &&
                // short-circuit means Tags is read only for an existing registration.
                Assert.False(StubServer.PushRegistrations.TryGetValue(e.Apid, out registration)
                    && registration.Tags.Contains("cityId:1003"));
            }
            finally
            {
                push["appSecret"] = secret;
            }
        }
    }
}
