using System;
using Xunit;

namespace TordaVia.Tests
{
    public class DashboardTests
    {
        // A reseller without OTP signs in and lands on the dashboard; the stored login opens it again at the next start.
        [Fact]
        public void SignInOpensTheDashboardAndTheNextStartGoesStraightThere()
        {
            Assert.Contains("== Login ==", Phone.Start());
            var phone = Phone.Driver;
            phone.Execute("type \"Nomor Telepon\" 081234567890");
            var screen = phone.Execute("tap MASUK");
            Assert.True(phone.WaitFor("Tabs:", TimeSpan.FromSeconds(10)), screen + phone.Screen());

            var again = Phone.Start(keepData: true);
            Assert.DoesNotContain("== Login ==", again);
            Assert.Contains("Tabs:", again);
        }
    }
}
