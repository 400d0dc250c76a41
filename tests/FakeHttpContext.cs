/*
 * Gives controllers and routes a minimal HttpContextBase for tests. The request reports only its
 * path, and the session is kept in memory. The response's Clear, StatusCode and
 * TrySkipIisCustomErrors work, where HttpResponseBase's defaults throw. Attach puts a new context
 * and a Home/Index route into a controller before an action or filter uses ControllerContext.
 */
using System.Collections;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace GridApplication.Tests
{
    /// <summary>
    /// The request a controller gets from the web server: a session, a response and custom errors
    /// on, for the given path (routed to Home/Index when attached to a controller).
    /// </summary>
    public class FakeHttpContext : HttpContextBase
    {
        private readonly FakeSession session = new FakeSession();
        private readonly FakeResponse response = new FakeResponse();
        private readonly FakeRequest request = new FakeRequest();

        public FakeHttpContext(string path = "~/")
        {
            request.Path = path;
        }

        public override HttpRequestBase Request { get { return request; } }

        public override HttpSessionStateBase Session { get { return session; } }

        public override HttpResponseBase Response { get { return response; } }

        /// <summary>
        /// Always on, so error-handling filters act as they would on a server with custom errors
        /// enabled, rather than letting the exception through.
        /// </summary>
        public override bool IsCustomErrorEnabled { get { return true; } }

        public static T Attach<T>(T controller) where T : Controller
        {
            RouteData route = new RouteData();
            route.Values["controller"] = "Home";
            route.Values["action"] = "Index";
            controller.ControllerContext = new ControllerContext(new FakeHttpContext(), route, controller);
            return controller;
        }

        private class FakeRequest : HttpRequestBase
        {
            public string Path;

            public override string AppRelativeCurrentExecutionFilePath { get { return Path; } }

            /// <summary>
            /// Routing matches on the file path plus PathInfo. The HttpRequestBase default throws,
            /// so this returns an empty string.
            /// </summary>
            public override string PathInfo { get { return ""; } }
        }

        private class FakeSession : HttpSessionStateBase
        {
            /// <summary>
            /// A missing key reads as null, which is what a controller sees for a session value
            /// that was never set.
            /// </summary>
            private readonly Hashtable values = new Hashtable();

            public override object this[string name]
            {
                get { return values[name]; }
                set { values[name] = value; }
            }
        }

        private class FakeResponse : HttpResponseBase
        {
            public override void Clear()
            {
            }

            public override int StatusCode { get; set; }

            public override bool TrySkipIisCustomErrors { get; set; }
        }
    }
}
