using Xunit;
using Xunit.Abstractions;
namespace BralaRa.Tests
{
    public class ZzDebugTmp
    {
        private readonly ITestOutputHelper o;
        public ZzDebugTmp(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void Dbg()
        {
            var app = TestApp.Start();
            o.WriteLine(app.Screen);
            o.WriteLine(app.Tap("LOGIN"));
            o.WriteLine(app.Do($"type {app.Number("entry")} anna.berger@example.com"));
            o.WriteLine(app.Tap("Continue"));
            o.WriteLine(app.Do("tap 999"));
            app.Dispose();
        }
    }
}
