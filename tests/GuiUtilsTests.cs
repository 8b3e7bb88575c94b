/*
 * Checks two GuiUtils.Helper functions. ListToText joins items with ", " and puts " & " before the
 * last item. CreateProcess returns null, rather than throwing, when a program cannot start.
 */
using System.Diagnostics;
using GuiUtils;
using Xunit;

namespace Tests
{
    public class GuiUtilsTests
    {
        [Fact]
        public void ListToTextJoinsWithCommasAndAnAmpersand()
        {
            Assert.Equal("a, b & c", Helper.ListToText(new[] { "a", "b", "c" }));
            Assert.Equal("1 & 2", Helper.ListToText(new[] { 1, 2 }));
            Assert.Equal("a", Helper.ListToText(new[] { "a" }));
            Assert.Equal("", Helper.ListToText(new string[0]));
        }

        [Fact]
        public void CreateProcessGivesTheProcessOrNullWhenItCannotStart()
        {
            Assert.Null(Helper.CreateProcess("/no/such/program"));

            Process process = Helper.CreateProcess("/bin/true");
            Assert.NotNull(process);
            // Waiting lets the started process end before the test does.
            process.WaitForExit();
        }
    }
}
