/*
 * Wraps HttpWebRequest's Begin/End asynchronous calls in Tasks, so callers can await the request
 * stream and the response.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;


namespace ElnoNix.Util
{
    static class HttpWebRequestExtensions
    {
        internal static Task<Stream> GetRequestStreamAsync(this HttpWebRequest request)
        {
            var tcs = new TaskCompletionSource<Stream>();
            try
            {
                // The callback runs when the operation finishes; calling End then yields the
                // result or rethrows its failure, which is moved onto the task.
                request.BeginGetRequestStream(iar =>
                    {
                        try
                        {
                            Stream stream = request.EndGetRequestStream(iar);
                            tcs.SetResult(stream);
                        }
                        catch (Exception e)
                        {
                            tcs.SetException(e);
                        }
                    }, null);
            }
            catch (Exception e)
            {
                // Begin can also throw at once; that error is placed on the returned task, so the
                // caller sees it when awaiting rather than at the call.
                tcs.SetException(e);
            }
            return tcs.Task;
        }

        internal static Task<HttpWebResponse> GetResponseAsync(this HttpWebRequest request)
        {
            var tcs = new TaskCompletionSource<HttpWebResponse>();
            try
            {
                request.BeginGetResponse(iar =>
                    {
                        try
                        {
                            // A response with an error status surfaces here as a WebException and
                            // faults the task.
                            var response = (HttpWebResponse)request.EndGetResponse(iar);
                            tcs.SetResult(response);
                        }
                        catch (Exception e)
                        {
                            tcs.SetException(e);
                        }
                    }, null);
            }
            catch (Exception e)
            {
                tcs.SetException(e);
            }
            return tcs.Task;
        }
    
    }
}
