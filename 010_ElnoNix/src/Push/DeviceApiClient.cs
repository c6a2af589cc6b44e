using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using ElnoNix.Util;
using System.Text;

namespace ElnoNix.Push
{
    /// <summary>
    /// A client for making requests to the MPNS Device API.
    /// </summary>
    internal class DeviceApiClient
    {
        private static readonly int MIN_BACKOFF_SEC = 10;

        private static readonly int MAX_BACKOFF_SEC = 5 * 1024;

        private string baseUrl;

        private TaskRunner<Boolean> runner = new TaskRunner<Boolean>();

        internal DeviceApiClient(string baseUrl)
        {
            this.baseUrl = baseUrl;
        }
        
        internal async Task<Boolean> UpdateApidAsync(RegistrationData data)
        {
            // Requests go through one shared runner so that updates and deletes for this client
            // run one at a time.
            return await runner.NextAsync(() => PerformUpdateAsync(MIN_BACKOFF_SEC, data));
        }
        
        internal async Task<Boolean> DeleteApidAsync(RegistrationData data)
        {
            return await DeleteApidAsync(data, true);
        }

        /// <summary>
        /// Pass ours = false to delete a registration that should be removed even when push is
        /// enabled, since the cancellation check then never applies.
        /// </summary>
        internal async Task<Boolean> DeleteApidAsync(RegistrationData data, Boolean ours)
        {
            return await runner.NextAsync(() => PerformDeleteAsync(MIN_BACKOFF_SEC, data, ours));
        }
        

        /// <summary>
        /// Performs a sticky APID update (which retries indefinitely upon failure).
        /// APID updates are performed serially by the runner - only one should be running at a time.
        /// </summary>
        /// <returns>True if the APID update was a success, otherwise false.</returns>
        private async Task<Boolean> PerformUpdateAsync(int backoffSec, RegistrationData data)
        {
            // No need to retry or make the requests if we are push disabled, cancel silently
            if (!PushPreferences.Shared.PushEnabled)
            {
                Logger.Debug("Cancelling previously scheduled APID Update");
                return true;
            }

            Boolean retry = false;

            Boolean result = false;

            // The Apid is added to the path as it is, without escaping, and resolved against
            // baseUrl. A baseUrl with no trailing slash loses its last path segment in this
            // resolution.
            Uri updateUrl = new Uri(new Uri(baseUrl), "api/apids/" + data.Apid);

            Logger.Debug("URL: " + updateUrl.AbsoluteUri);

            HttpWebRequest req = (HttpWebRequest) WebRequest.CreateHttp(updateUrl);
            req.Method = "PUT";
            req.ContentType = "application/json";

            // The creation of NetworkCredentials is just so that we can pass these directly to the PreemptivelyAuthorize call
            NetworkCredential creds = new NetworkCredential();
            creds.UserName = data.UserName;
            creds.Password = data.Password;

            req.Credentials = creds;

            // Add the Authorization: Basic ... header before the asynchronous portion
            // due to: http://stackoverflow.com/questions/12277795/byte-array-not-being-written-for-webrequest-on-windowsphone-7-1
            AirshipUtilities.PreemptivelyAuthorizeHttpWebRequest(req, creds);

            try
            {
                // Each attempt, the first one included, waits one second before sending, on top of
                // any backoff.
                await Task.Delay(TimeSpan.FromSeconds(1.0));

                using (Stream s = await req.GetRequestStreamAsync())
                {
                    // ToJsonStream returns null if serialization fails. ms.ToArray() then throws a
                    // NullReferenceException, which lands in the general catch below and ends the
                    // update with false instead of a retry.
                    MemoryStream ms = data.ToJsonStream();
                    byte[] bytes = ms.ToArray();
                    s.Write(bytes, 0, bytes.Length);

                    Logger.Debug("body: ");
                    Logger.Debug(Encoding.UTF8.GetString(bytes, 0, bytes.Length));
                }

                using (HttpWebResponse res = (HttpWebResponse) await req.GetResponseAsync())
                {
                    using (StreamReader sr = new StreamReader(res.GetResponseStream()))
                    {
                        String resultStr = await sr.ReadToEndAsync();
                        int statusCode = (int)res.StatusCode;

                        Logger.Info("APID update response code: " + (int) res.StatusCode);
                        Logger.Info("APID update result: " + resultStr);

                        // Any response that reaches here counts as success; the status code is
                        // only logged, because a non-2xx reply surfaces as a WebException instead.
                        result = true;
                    }
                }

            }
            catch (IOException ioe)
            {
                Logger.Info("IOException in PerformUpdate", ioe);
                retry = true;
            }
            catch (WebException webe)
            {
                Logger.Info("WebException in PerformUpdate", webe);

                HttpWebResponse res = (HttpWebResponse)webe.Response;
                if (res != null)
                {
                    int statusCode = (int)res.StatusCode;
                    res.Dispose();
                    // If the server returns a 40x result, the request succeeded but there was another issue such as authentication
                    // so we cannot retry.  Otherwise, the request should be retried.
                    if (statusCode >= 400 && statusCode < 500)
                    {
                        result = false;
                    }
                    else
                    {
                        retry = true;
                    }
                }
                else
                {
                    retry = true;
                }
            }
            catch (Exception e)
            {
                Logger.Info("Unexpected Exception in PeformUpdate", e);
                result = false;
            }

            if (retry)
            {
                // Retries do not count attempts, so a server that keeps failing keeps this task
                // busy, and the runner holds later requests behind it until push is disabled or a
                // non-retryable result arrives.
                result = await RetryUpdateAsync(backoffSec, data);
            }

            return result;
        }

        /// <summary>
        /// Performs a sticky APID delete (which retries indefinitely upon failure).
        /// APID deletes are performed serially by the runner - only one should be running at a time.
        /// </summary>
        /// <returns>True if the APID delete was a success, otherwise false.</returns>
        private async Task<Boolean> PerformDeleteAsync(int backoffSec, RegistrationData data, Boolean ours)
        {
            // No need to retry or make the request if push has been enabled again for our own registration.
            if (PushPreferences.Shared.PushEnabled && ours)
            {
                Logger.Info("Cancelling Previously scheduled APID Delete");
                return true;
            }

            Boolean retry = false;
            Boolean result = false;

            // Update and delete target the same resource, and only the HTTP method differs.
            Uri updateUrl = new Uri(new Uri(baseUrl), "api/apids/" + data.Apid);

            Logger.Debug("URL: " + updateUrl.AbsoluteUri);

            HttpWebRequest req = (HttpWebRequest ) WebRequest.CreateHttp(updateUrl);
            req.Method = "DELETE";

            NetworkCredential creds = new NetworkCredential();
            creds.UserName = data.UserName;
            creds.Password = data.Password;

            req.Credentials = creds;

            // Add the Authorization: Basic ... header before the asynchronous portion
            // due to http://stackoverflow.com/questions/12277795/byte-array-not-being-written-for-webrequest-on-windowsphone-7-1
            AirshipUtilities.PreemptivelyAuthorizeHttpWebRequest(req, creds);
            
            try
            {
                await Task.Delay(TimeSpan.FromSeconds(1.0));

                using (HttpWebResponse res = (HttpWebResponse) await req.GetResponseAsync())
                {
                    int statusCode = (int)res.StatusCode;

                    Logger.Info("APID delete response code: " + (int) res.StatusCode);
                    result = true;
                }
            }
            catch (IOException e)
            {
                Logger.Info("IOException in PerformDelete", e);
                retry = true;
            }
            catch (WebException webe)
            {
                Logger.Info("WebException in PerformDelete", webe);
                
                HttpWebResponse res = (HttpWebResponse)webe.Response;

                if (res != null)
                {
                    int statusCode = (int)res.StatusCode;
                    res.Dispose();

                    // If the server returns a 40x result, the request succeeded but there was another issue such as authentication
                    // so we cannot retry.  Otherwise, the request should be retried.
                    if (statusCode >= 400 && statusCode < 500)
                    {
                        result = false;
                    }
                    else
                    {
                        retry = true;
                    }
                }
                else
                {
                    retry = true;
                }
            }

            catch (Exception e)
            {
                Logger.Info("Unexpected Exception in PeformUpdate", e);
                result = false;
            }

            if (retry)
            {
                result = await RetryDeleteAsync(backoffSec, data, ours);
            }

            return result;
        }
        

        /// <summary>
        /// Retry an unsuccesful and retryable update APID request.  After sleeping for backoffSec, it will
        /// invoke PerformUpdateAsync to retry.
        /// </summary>
        /// <param name="backoffSec">The time to sleep in seconds before retrying.</param>
        /// <returns>True if the retried APID update was successful, or false if the retry was unsuccessful.</returns>
        private async Task<Boolean> RetryUpdateAsync(int backoffSec, RegistrationData data) 
        {
            Logger.Debug("Retrying APID update in " + backoffSec + " seconds");
            await Task.Delay(TimeSpan.FromSeconds(backoffSec));
            // The delay doubles up to MAX_BACKOFF_SEC: starting at 10 it goes 10, 20, 40, ...
            // 2560, then stays at 5120 seconds (about 85 minutes) for every later attempt.
            return await PerformUpdateAsync(Math.Min(backoffSec * 2, MAX_BACKOFF_SEC), data);
        }

        /// <summary>
        /// Retry an unsuccessful and retryable delete APID request.  After sleeping for backoffSec, it will
        /// invoke PerformDeleteAsync to retry.
        /// </summary>
        /// <param name="backoffSec">The time to sleep in seconds before retrying.</param>
        /// <returns>True if the retried APID delete was successful, or false if the retry was unsuccessful.</returns>
        private async Task<Boolean> RetryDeleteAsync(int backoffSec, RegistrationData data, Boolean ours)
        {
            Logger.Debug("Retrying APID delete in " + backoffSec + " seconds");
            await Task.Delay(TimeSpan.FromSeconds(backoffSec));
            // Same doubling as updates: 10, 20, 40, ... capped at 5120 seconds. The push-setting
            // check at the top of PerformDeleteAsync runs again on each attempt, so a pending
            // delete can still be called off.
            return await PerformDeleteAsync(Math.Min(backoffSec * 2, MAX_BACKOFF_SEC), data, ours);
        }

        /// <summary>
        /// RegistrationData is the JSON object that is sent to the API to perform the update or delete.
        /// </summary>
        [DataContract]
        internal class RegistrationData
        {
            [DataMember(Name = "mpns_push_channel")]
            private String uri = "";

            [IgnoreDataMember]
            private String expirationUtc = "";

            [IgnoreDataMember]
            private String apid = "";

            [DataMember]
            private String alias = "";

            /// <summary>
            /// When tags is null the key is left out of the JSON entirely instead of being sent as
            /// null, so the request then carries no tags value at all.
            /// </summary>
            [DataMember(EmitDefaultValue = false)]
            private IList<String> tags;

            [IgnoreDataMember]
            private String userName = "";

            [IgnoreDataMember]
            private String password = "";

            internal string Uri
            {
                get { return uri; }
                set { uri = value; }
            }

            internal string ExpirationUtc
            {
                get { return expirationUtc; }
                set { expirationUtc = value; }
            }

            internal string Apid
            {
                get { return apid; }
                set { apid = value; }
            }

            internal string Alias
            {
                get { return alias; }
                set { alias = value; }
            }

            internal IList<String> Tags
            {
                get { return tags; }
                set { tags = value; }
            }

            internal string UserName
            {
                get { return userName; }
                set { userName = value; }
            }

            internal string Password
            {
                get { return password; }
                set { password = value; }
            }

            internal MemoryStream ToJsonStream()
            {
                DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(typeof(RegistrationData));
                // ms is set to null once it is handed to result, so the finally block disposes the
                // stream only when WriteObject threw. The caller receives the stream undisposed,
                // and gets null when serialization failed.
                MemoryStream result = null;
                MemoryStream ms = null;
                try
                {
                    ms = new MemoryStream();
                    jsonSerializer.WriteObject(ms, this);
                    result = ms;
                    ms = null;
                }
                catch (Exception e)
                {
                    Logger.Error("Error serializing JSON payload", e);
                }
                finally
                {
                    if (ms != null)
                    {
                        ms.Dispose();
                    }
                }
                return result;
            }

            public override bool Equals(object obj)
            {
                RegistrationData other = obj as RegistrationData;

                if (other == null) 
                {
                    return false;
                }

                // Equality compares tags in order, and two null tag lists are equal, while a null
                // list never equals an empty one.
                return string.Equals(this.Alias, other.Alias) &&
                    string.Equals(this.Apid, other.Apid) &&
                    string.Equals(this.ExpirationUtc, other.ExpirationUtc) &&
                    string.Equals(this.Password, other.Password) &&
                    string.Equals(this.Uri, other.Uri) &&
                    string.Equals(this.UserName, other.UserName) &&
                    (this.Tags == other.Tags ||
                        (this.Tags != null && other.Tags != null && Enumerable.SequenceEqual(this.Tags, other.Tags)));
            }

            public override int GetHashCode()
            {
                // XOR ignores tag order, which agrees with the ordered comparison in Equals: lists
                // that are equal hash the same. The reverse does not hold, because duplicate tags
                // cancel out, e.g. ["a","a"] hashes like no tags.
                int tagHashCode = 0;
                if (Tags != null)
                {
                    foreach (String tag in Tags)
                    {
                        tagHashCode ^= tag.GetHashCode();
                    }
                }

                return (this.Alias == null ? 0 : this.Alias.GetHashCode()) ^
                    (this.Apid == null ? 0 : this.Apid.GetHashCode()) ^
                    (this.ExpirationUtc == null ? 0 : this.ExpirationUtc.GetHashCode()) ^
                    (this.Password == null ? 0 : this.Password.GetHashCode()) ^
                    (this.Uri == null ? 0 : this.Uri.GetHashCode()) ^
                    (this.UserName == null ? 0 : this.UserName.GetHashCode()) ^
                    tagHashCode;
            }

        }
    }

}
