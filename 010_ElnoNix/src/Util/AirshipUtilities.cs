using System;
using System.Net;
using System.Text;


namespace ElnoNix.Util
{
    /// <summary>
    /// Utility class for all the needs.
    /// </summary>
    class AirshipUtilities
    {
        /// <summary>
        /// Utility function to encode NetworkCredential into a Base64 encoded string
        /// </summary>
        /// <param name="credential">NetworkCredential</param>
        /// <returns>A Base64-encoded string</returns>
        internal static string ConvertCredentialToBasicAuth(NetworkCredential credential)
        {
            // Joins name and password with a colon, so a user name containing a colon cannot be
            // told apart from the password once the server splits it.
            string combinedCredentialString = credential.UserName + ":" + credential.Password;
            Byte[] combinedCredentialByteArray = Encoding.UTF8.GetBytes(combinedCredentialString);
            // Example: "user" and "pass" give "user:pass", which encodes to "dXNlcjpwYXNz".
            string base64CombinedCredentialString = Convert.ToBase64String(combinedCredentialByteArray);
            return base64CombinedCredentialString;
        }

        /// <summary>
        /// Utility function to preemptively authorize HttpWebRequest with NetworkCredential using
        /// RFC 2617 Basic Authentication.
        /// </summary>
        internal static void PreemptivelyAuthorizeHttpWebRequest(HttpWebRequest request, NetworkCredential credential)
        {
            string authString = ConvertCredentialToBasicAuth(credential);
            string authHeaderValue = "Basic " + authString;
            // Sets the header before sending, so the credentials go out on the first request
            // instead of after a 401 challenge.
            request.Headers["Authorization"] = authHeaderValue;
        }

    }
}
