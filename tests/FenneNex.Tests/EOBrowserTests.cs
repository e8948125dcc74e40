/*
 * Tests EOBrowser against a local TestServer that records every request and answers through a
 * handler. The tests check the method, headers and body of each request. They also check engine
 * options, that JSON is parsed only from a 200 reply, and that a cookie set at login is sent with
 * a later request from the same instance.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using Xunit;

namespace FenneNex.Tests
{
    public class EOBrowserTests
    {
        private static EOBrowser NewBrowser()
        {
            // Each call builds a new MEF container holding only EOBrowser's type, so every test
            // gets its own instance.
            return new CompositionContainer(new TypeCatalog(typeof(EOBrowser))).GetExportedValue<EOBrowser>();
        }

        private static string Echo(ReceivedRequest request, System.Net.HttpListenerResponse response)
        {
            // Echoing the method and body lets each test check both the verb sent and how the body
            // was encoded.
            response.StatusCode = request.PathAndQuery == "/missing" ? 404 : 200;
            return request.Method + " " + request.Body;
        }

        [Fact]
        public void RequestsReachTheServerWithMethodHeadersAndBody()
        {
            using (TestServer server = new TestServer(Echo))
            {
                EOBrowser eoBrowser = NewBrowser();

                // The form values are URL-encoded, so a space becomes %20 and & becomes %26; the
                // trailing 1 makes the request carry the X-Auth-Source header with value UP.
                EOResponse post = eoBrowser.Post(server.Url + "login", new Dictionary<string, string> { { "username", "li ming" }, { "password", "p&1" } }, 1);
                Assert.Equal(200, post.Status);
                Assert.Equal("POST username=li%20ming&password=p%261", post.Content);
                Assert.Equal("UP", server.Requests[0].Headers["X-Auth-Source"]);
                Assert.StartsWith("application/x-www-form-urlencoded", server.Requests[0].Headers["Content-Type"]);

                EOResponse json = eoBrowser.PostHeader(server.Url + "save", "{\"phone\":\"13800000000\"}");
                Assert.Equal("POST {\"phone\":\"13800000000\"}", json.Content);
                Assert.Equal("application/json", server.Requests[1].Headers["Content-Type"]);

                Assert.Equal("PUT a=1", eoBrowser.Put(server.Url + "item", new Dictionary<string, string> { { "a", "1" } }).Content);
                // Put is called without that argument, so no X-Auth-Source header is sent.
                Assert.Null(server.Requests[2].Headers["X-Auth-Source"]);

                EOResponse delete = eoBrowser.Delete(server.Url + "missing");
                Assert.Equal(404, delete.Status);
                // DELETE sends no body, so the echo ends with a bare space, yet it is still sent
                // with a JSON content type.
                Assert.Equal("DELETE ", delete.Content);
                Assert.Equal("application/json", server.Requests[3].Headers["Content-Type"]);

                Assert.Equal("POST raw", eoBrowser.Post(server.Url + "raw", "raw").Content);
                // PostAsync returns status 0 at once, and the request reaches the server later, so
                // the test polls until six requests have arrived.
                Assert.Equal(0, eoBrowser.PostAsync(server.Url + "async", "later").Status);
                Assert.True(TestServer.WaitFor(() => server.Count == 6));
                Assert.Equal("later", server.Requests[5].Body);
            }
        }

        [Fact]
        public void TheEngineOpensNoDebugPortAndKeepsTheSameOriginPolicy()
        {
            NewBrowser();
            // The browser is built first so these checks see the engine options after
            // construction.
            Assert.Equal(0, EO.WebBrowser.Runtime.DefaultEngineOptions.RemoteDebugPort);
            Assert.True(EO.WebBrowser.Runtime.DefaultBrowserOptions.EnableWebSecurity);
        }

        [Fact]
        public void GetAsJsonParsesOnlyA200Reply()
        {
            using (TestServer server = new TestServer((request, response) =>
            {
                // Only paths under /user succeed, and a ?list query wraps the user in an array.
                response.StatusCode = request.PathAndQuery.StartsWith("/user") ? 200 : 401;
                string user = "{\"nickName\":\"小明\"}";
                return request.PathAndQuery.EndsWith("?list") ? "[" + user + "]" : user;
            }))
            {
                EOBrowser eoBrowser = NewBrowser();
                Assert.Equal("小明", (string)eoBrowser.GetAsJson(server.Url + "user")["nickName"]);
                // A 401 reply yields null from both the object and array variants.
                Assert.Null(eoBrowser.GetAsJson(server.Url + "other"));
                Assert.Null(eoBrowser.GetAsJsonArray(server.Url + "other"));
                Assert.Equal("小明", (string)eoBrowser.GetAsJsonArray(server.Url + "user?list")[0]["nickName"]);
            }
        }

        [Fact]
        public void ACookieSetAtLoginGoesWithTheUserInfoRequest()
        {
            using (TestServer server = new TestServer((request, response) =>
            {
                if (request.PathAndQuery == "/login")
                {
                    // Login sets the session cookie, and every other path answers 401 unless that
                    // cookie comes back.
                    response.AppendHeader("Set-Cookie", "SESSION=s42; Path=/");
                    return "";
                }
                response.StatusCode = request.Headers["Cookie"] == "SESSION=s42" ? 200 : 401;
                return "{\"roles\":[]}";
            }))
            {
                EOBrowser eoBrowser = NewBrowser();
                // Before login no cookie exists, so the reply is 401 and the result null.
                Assert.Null(eoBrowser.GetAsJson(server.Url + "user"));
                eoBrowser.Post(server.Url + "login", new Dictionary<string, string> { { "username", "u" } });
                JObject user = eoBrowser.GetAsJson(server.Url + "user");
                Assert.NotNull(user);
            }
        }
    }
}
