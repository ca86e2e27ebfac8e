using DeskUpdate.DuCore.Data;
using Newtonsoft.Json;
using Xunit;

namespace DeskUpdate.Tests
{
    public class DuCoreInterfaceTests
    {
        [Fact]
        public void PackageStatus_ReadsEitherSpellingOfTheEngine()
        {
            var statuses = JsonConvert.DeserializeObject<OUT_Package_Status[]>(
                "[\"already_installed\", \"ALREADY_INSTALLED\", \"not_installable\", \"error\", \"installable\", \"UPDATE_AVAILABLE\"]");

            Assert.Equal(new[] { OUT_Package_Status.ALREADY_INSTALLED, OUT_Package_Status.ALREADY_INSTALLED, OUT_Package_Status.notinstallable,
                OUT_Package_Status.ERROR, OUT_Package_Status.installable, OUT_Package_Status.UPDATE_AVAILABLE }, statuses);
        }
    }
}
