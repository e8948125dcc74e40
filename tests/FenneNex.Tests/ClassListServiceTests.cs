/*
 * Runs ClassListService against a local test server that stands in for the user info endpoint,
 * with UserInfoUrl pointed at it. One test checks that Init greets the user by nickname, fetches
 * only once and passes the user id to RoomManagerService. The other checks that a failed reply
 * keeps the placeholder greeting.
 */
using FenneNex.live;
using System.ComponentModel.Composition.Hosting;
using System.Threading;
using Xunit;

namespace FenneNex.Tests
{
    public class ClassListServiceTests
    {
        private static CompositionContainer Compose(TestServer server)
        {
            CompositionContainer container = new CompositionContainer(new TypeCatalog(typeof(AppConfig), typeof(EOBrowser), typeof(ClassListModel), typeof(ClassListService)));
            container.GetExportedValue<AppConfig>().appSettings["UserInfoUrl"] = server.Url + "yh-pt/user";
            return container;
        }

        [Fact]
        public void InitGreetsByNicknameOnceAndHandsOnTheUserId()
        {
            using (TestServer server = new TestServer((request, response) => "{\"nickName\":\"小明\",\"userId\":1024}"))
            {
                CompositionContainer container = Compose(server);
                ClassListModel model = container.GetExportedValue<ClassListModel>();
                ClassListService service = container.GetExportedValue<ClassListService>();

                service.Init();
                // The greeting arrives after Init returns, so the test waits for it.
                Assert.True(TestServer.WaitFor(() => model.UserName == "小明"));
                Assert.Equal("/yh-pt/user", server.Requests[0].PathAndQuery);
                // The numeric userId 1024 reaches the static RoomManagerService as the string
                // "1024".
                Assert.Equal("1024", RoomManagerService.userId);
                Assert.Equal("小明", RoomManagerService.nickName);

                service.Init();
                Assert.Equal("小明", model.UserName);
                // The pause gives a second request time to arrive before the count is checked.
                Thread.Sleep(200);
                Assert.Equal(1, server.Count);
            }
        }

        [Fact]
        public void AFailedUserInfoReplyLeavesThePlaceholder()
        {
            using (TestServer server = new TestServer((request, response) =>
            {
                // A 500 status with a well-formed body, so only the status can reject it.
                response.StatusCode = 500;
                return "{\"nickName\":\"小明\",\"userId\":1024}";
            }))
            {
                CompositionContainer container = Compose(server);
                ClassListModel model = container.GetExportedValue<ClassListModel>();

                container.GetExportedValue<ClassListService>().Init();
                // Before any reply the greeting is the placeholder.
                Assert.Equal("欢迎回来！", model.UserName);
                Assert.True(TestServer.WaitFor(() => server.Count == 1));
                Thread.Sleep(200);
                Assert.Equal("欢迎回来！", model.UserName);
            }
        }
    }
}
