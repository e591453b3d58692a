using TordaVia.Models.Dashboard;
using Xunit;

namespace TordaVia.Tests
{
    public class NewsTests
    {
        // The news list shows Desc: the first line of the stripped text that is longer than 15 characters
        // and not a greeting, else the whole text on one line.
        [Fact]
        public void DescSkipsTagsGreetingsAndShortLines()
        {
            var news = new NewsContent { Content = "<p>Dear member yang terhormat,</p>\n<b>Halo</b>\n<p>Promo tiket&nbsp;pesawat mulai hari ini</p>\nSalam" };

            Assert.Equal("Promo tiket pesawat mulai hari ini", news.Desc);
        }

        [Fact]
        public void DescFallsBackToTheWholeTextOnOneLine()
        {
            var news = new NewsContent { Content = "Info\nsingkat" };

            Assert.Equal("Info singkat", news.Desc);
        }
    }
}
