/*
 * Checks that a value written into AppConfig's appSettings under HomeUrl is what the HomeUrl
 * property returns, with AppConfig composed alone.
 */
using System.ComponentModel.Composition.Hosting;
using Xunit;

namespace FenneNex.Tests
{
    public class AppConfigTests
    {
        [Fact]
        public void ASettingWrittenAsInitConfigWritesItIsReadBack()
        {
            AppConfig appConfig = new CompositionContainer(new TypeCatalog(typeof(AppConfig))).GetExportedValue<AppConfig>();
            appConfig.appSettings["HomeUrl"] = "http://127.0.0.1/#/";
            Assert.Equal("http://127.0.0.1/#/", appConfig.HomeUrl);
        }
    }
}
