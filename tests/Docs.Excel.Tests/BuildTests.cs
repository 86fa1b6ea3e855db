using System.Globalization;
using System.Threading;
using Docs.Excel;
using Xunit;

namespace Docs.Excel.Tests
{
    public class BuildTests
    {
        [Fact]
        public void CurrencyFormatFollowsTheCurrentCulture()
        {
            var saved = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                Assert.Equal("# ##0.00$", DefinedFormats.Currency);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }
    }
}
