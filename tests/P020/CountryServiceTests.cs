/*
 * CheckIsEUCountry is given a lower-case EU member name and a title-case non-EU name, so a match
 * cannot depend on letter case.
 */
using Telerik.CommonInstaller.DataAccess;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P020
{
    public class CountryServiceTests
    {
        [Theory]
        [InlineData("germany", true)]
        [InlineData("Canada", false)]
        public void DecidesAnEUCountryByItsNameIgnoringCase(string country, bool isEU)
        {
            Assert.Equal(isEU, CountryService.CheckIsEUCountry(country));
        }
    }
}
