/*
 * Serves browser requests for the registered scheme from resources embedded in the fenterel
 * assembly, starting at a byte offset when a Range header is present. Open maps the URL path to a
 * resource stream and records the status, MIME type and offset. CEF then calls GetResponseHeaders,
 * which reports the remaining length, and Read, which copies chunks from the offset onward. The
 * stream and the 已下载 offset are the state these calls share, so Open must run first; Read closes
 * and clears the stream at the end, and Dispose closes it if that never happened.
 */
using CefSharp;
using CefSharp.Callback;
using CefSharp.WinForms;
using fenterel.Properties;
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Web;

namespace fenterel
{
    public class ResourceSchemeHandler : IResourceHandler
    {
        private string mimeType;
        private int StatusCode;
        private string StatusText;
        private Stream stream;
        private ResourceManager rm = Properties.Resources.ResourceManager;
        /// <summary>
        /// 已下载了的数据 
        /// </summary>
        private long 已下载 = 0;
        /// <summary>
        /// After a completed Read the stream is already null, so this only closes a stream whose
        /// response was not read to the end.
        /// </summary>
        public void Dispose()
        {
            if (stream != null)
            {
                stream.Close();
                stream.Dispose();
            }
        }
        public void Cancel()
        {
        }
        /// <summary>
        /// 返回的状态信息 
        /// </summary>
        /// <param name="response"></param>
        /// <param name="responseLength"></param>
        /// <param name="redirectUrl"></param>
        public void GetResponseHeaders(IResponse response, out long responseLength, out string redirectUrl)
        {
            redirectUrl = null;
            responseLength = 0;
            try
            {
                response.MimeType = mimeType;
                if (stream != null)
                {
                    // The length is what remains after the offset. Example: a 1000-byte resource
                    // requested from byte 200 reports 800 and the header "bytes 200-999/1000".
                    responseLength = stream.Length - 已下载;
                    response.StatusCode = StatusCode;
                    response.StatusText = StatusText;
                    response.Headers.Set("Cache-Control", "private");
                    response.Headers.Set("Access-Control-Allow-Origin", "*");
                    if (StatusCode == (int)HttpStatusCode.PartialContent)
                        response.Headers.Set("Content-Range", "bytes " + 已下载 + "-" + (stream.Length - 1) + "/" + stream.Length);
                }
                else
                {
                    // No stream, whether from a missing resource or a "/null" request, becomes a
                    // 404 with no body.
                    responseLength = 0;
                    response.StatusCode = ((int)HttpStatusCode.NotFound);
                    response.StatusText = HttpStatusCode.NotFound.ToString();

                }
            }
            catch (Exception e)
            {

            }
        }
        private Stream getFile(string filename, string rootUri = "fenterel", string rootFilePath = "assets")
        {
            try
            {
                if (filename == "/null")
                {
                    return null;
                }
                // Maps a URL path to a manifest resource name: "/android_asset" is removed and
                // slashes become dots, so "/js/app.js" looks up "fenterel.assets.js.app.js". A
                // missing resource gives null.
                filename = filename.Replace("/android_asset", "");
                filename = filename.Replace('/', '.');
                var asm = Assembly.Load(rootUri);
                var resourceStream = asm.GetManifestResourceStream(rootUri + "." + rootFilePath + filename);
                return resourceStream;
            }
            catch (Exception e)
            {

            }
            return null;
        }
        public bool Open(IRequest request, out bool handleRequest, ICallback callback)
        {
            handleRequest = false;

            try
            {
                stream = null;

                Uri url = new Uri(request.Url);

                // The path is URL-decoded so that escaped characters such as %20 match the
                // embedded resource names.
                string filename = HttpUtility.UrlDecode(url.AbsolutePath);

                // "/null" is answered at once with no stream, which GetResponseHeaders turns into
                // a 404.
                if (filename == "/null")
                {
                    handleRequest = true;
                    return true;
                }

                stream = getFile(filename, "fenterel");

                已下载 = 0;

                StatusCode = (int)HttpStatusCode.OK;
                StatusText = HttpStatusCode.OK.ToString();
                try
                {
                    // Only the start of the Range header is used: "bytes=200-499" becomes offset
                    // 200 with status 206, and the end is ignored. If the number fails to parse,
                    // the status stays 200 and the offset stays 0.
                    string range = request.Headers["Range"];
                    if (!string.IsNullOrEmpty(range))
                    {
                        range = range.Replace("bytes=", "");
                        range = range.Split('-')[0];
                        已下载 = long.Parse(range);
                        StatusCode = (int)HttpStatusCode.PartialContent;
                        StatusText = HttpStatusCode.PartialContent.ToString();
                    }
                }
                catch (Exception e)
                {

                }

                if (stream != null)
                {
                    // The MIME type comes from CEF's table for the extension, with .ogg forced to
                    // audio/ogg and the old x-javascript type replaced by application/javascript.
                    string extension = Path.GetExtension(filename);
                    mimeType = Cef.GetMimeType(extension);
                    if (extension == ".ogg")
                    {
                        mimeType = "audio/ogg";
                    }
                    if (mimeType == "application/x-javascript")
                        mimeType = "application/javascript";

                    callback.Continue();
                    return true;
                }
                else
                {
                    // A missing resource cancels the request through the callback and returns
                    // false.
                    mimeType = Cef.GetMimeType(".html");
                    callback.Cancel();
                }

            }
            catch (Exception e)
            {
            }
            return false;
        }
        /// <summary>
        ///  分部读取字节 
        /// </summary>
        /// <param name="dataOut"></param>
        /// <param name="bytesRead"></param>
        /// <param name="callback"></param>
        /// <returns>没有数据返回false</returns>
        public bool Read(Stream dataOut, out int bytesRead, IResourceReadCallback callback)
        {
            if (stream == null)
            {
                callback.Dispose();
                bytesRead = 0;
                return false;
            }
            // Each call copies at most what remains or what dataOut can take, whichever is
            // smaller, seeking back to the offset first, so 800 remaining bytes fit in one call
            // when dataOut is larger.
            long leave = (stream.Length - 已下载);
            int  length = (int)(leave > dataOut.Length ? dataOut.Length : leave);//剩余要下载的大小 
            bytesRead = 0;
            try
            {
                byte[] buffer = new Byte[length];
                stream.Seek(已下载, SeekOrigin.Begin);//设置为从起点已下载了的位置 
                bytesRead = stream.Read(buffer, 0, length);
                dataOut.Write(buffer, 0, buffer.Length);
                已下载 += length;

                // Once the offset reaches the end, the stream is closed and cleared, so the next
                // call takes the null branch above and returns false to end the response.
                if (已下载 >= stream.Length)
                {
                    if (stream != null)
                    {
                        stream.Close();
                        stream.Dispose();

                    }
                    stream = null;
                    callback.Continue(length);
                    return true;
                }
                else
                {
                    bytesRead = 0;
                    callback.Continue(length);
                    return true;
                }

            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return bytesRead > 0;
        }
        /// <summary>
        /// Reports nothing skipped; reads always go through the offset from the Range header.
        /// </summary>
        public bool Skip(long bytesToSkip, out long bytesSkipped, IResourceSkipCallback callback)
        {
            bytesSkipped = 0;
            return true;
        }
        public bool ProcessRequest(IRequest request, ICallback callback)
        {
            return true;
        }
        public bool ReadResponse(Stream dataOut, out int bytesRead, ICallback callback)
        {
            bytesRead = 0;
            return false;
        }
    }
}
