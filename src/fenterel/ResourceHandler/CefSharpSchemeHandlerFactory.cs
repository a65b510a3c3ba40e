/*
 * Hands each request on the registered http scheme and domain a fresh ResourceSchemeHandler, so
 * requests never share a stream or an offset.
 */
using CefSharp;
using CefSharp.WinForms;

namespace fenterel
{
    public class CefSharpSchemeHandlerFactory : ISchemeHandlerFactory
    {
        public const string SchemeName = "http";
        public const string DomainName = "galdevel.com";
        public IResourceHandler Create(
            IBrowser browser, IFrame frame, string schemeName, IRequest request)
        {
            return new ResourceSchemeHandler();
        }
    }
}
