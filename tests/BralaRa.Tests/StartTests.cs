/*
 * Checks that a first start shows the login page, and that every concrete page type under
 * BralaRa.Pages resolves from the Prism container and autowires its view model without throwing.
 */
using System;
using System.Linq;
using Prism.Mvvm;
using Prism.Unity;
using Xamarin.Forms;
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

        [Fact]
        public void EveryPageLoadsWithItsViewModel()
        {
            using var app = TestApp.SignedIn();
            var container = ((PrismApplication)app.Phone.App).Container;
            var pages = typeof(App).Assembly.GetTypes().Where(t => typeof(Page).IsAssignableFrom(t) && !t.IsAbstract && t.Namespace.StartsWith("BralaRa.Pages"));
            // Requiring more than 40 pages guards against a type filter that matches almost
            // nothing and lets the loop pass.
            Assert.True(pages.Count() > 40);
            foreach (var type in pages)
            {
                var page = (Page)container.Resolve(type);
                ViewModelLocator.SetAutowireViewModel(page, true);
            }
        }
    }
}
