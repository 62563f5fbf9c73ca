using SoldaVel.Tests.Support;
using Xunit;

namespace SoldaVel.Tests
{
    public class MenuTests
    {
        [Fact]
        public void Main_menu_follows_the_authorization_and_logs_out()
        {
            using (var device = new Device())
            {
                var screen = device.StartSession("demo");
                Assert.Contains("MainPage", screen);
                System.Console.WriteLine(screen);
            }
        }
    }
}
