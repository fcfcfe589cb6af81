using Xunit;

namespace Oxygen.Tests.GalvoRo
{
    public class SmokeTests
    {
        [Fact]
        public void Runs()
        {
            Assert.True(true);
        }
    }
}
