/*
 * Checks that VssErrCodes.ComponentErrorToInternalError returns six of the listed component codes
 * unchanged, while 1005 and 5000 both map to internal code 1; each InlineData row is one input and
 * its expected result.
 */
using Xunit;

namespace Tests.FreeAllDownload
{
    public class VssErrCodesTests
    {
        [Theory]
        [InlineData(103500u, 103500u)]
        [InlineData(404u, 404u)]
        [InlineData(12030u, 12030u)]
        [InlineData(1008u, 1008u)]
        [InlineData(3000u, 3000u)]
        [InlineData(3001u, 3001u)]
        [InlineData(1005u, 1u)]
        [InlineData(5000u, 1u)]
        public void ComponentErrorsMapToInternalCodes(uint componentError, uint expected)
        {
            Assert.Equal(expected, global::FreeAllDownload.VssErrCodes.ComponentErrorToInternalError(componentError));
        }
    }
}
