using Xunit;

namespace BralaRa.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartShowsTheLoginPageWithItsTranslatedButton()
        {
            using var app = TestApp.Start();
            Assert.Contains("LoginPage", app.Screen);
            Assert.Contains("button: LOGIN", app.Screen);
        }
    }
}
