/*
 * Exercises DuCoreInterface directly: one instance initializes, then reports a Linux product with
 * an architecture, then refuses a second InitializeInstance. The package status enum must read
 * both the lowercase and the uppercase spellings from JSON.
 */
using DeskUpdate.DuCore;
using DeskUpdate.DuCore.Data;
using DeskUpdate.DuCore.Exceptions;
using Newtonsoft.Json;
using Xunit;

namespace DeskUpdate.Tests
{
    public class DuCoreInterfaceTests
    {
        [Fact]
        public void DuCore_InitializesOnceAnswersTheProductAndRefusesASecondInstance()
        {
            var duCore = new DuCoreInterface();

            Assert.Equal(OUT_Status.Accepted, duCore.InitializeInstance(IntendedCoreUsage.Full).Status);
            var productId = duCore.GetCurrentProductID();
            Assert.Equal(OUT_Status.Accepted, productId.Status);
            Assert.Equal("Linux", productId.Product.OS);
            Assert.False(string.IsNullOrEmpty(productId.Product.Architecture));

            // The same object was already initialized at the top of the test, so this call must
            // throw with code 603.
            var e = Assert.Throws<InstanceAlreadyRunningException>(() => duCore.InitializeInstance());
            Assert.Equal(603, e.ErrorCode);
            Assert.Contains("already running", e.ErrorReason);
        }

        [Fact]
        public void PackageStatus_ReadsEitherSpellingOfTheEngine()
        {
            // Both spellings of already_installed map to one member, not_installable maps to the
            // member spelled notinstallable, and error maps to ERROR.
            var statuses = JsonConvert.DeserializeObject<OUT_Package_Status[]>(
                "[\"already_installed\", \"ALREADY_INSTALLED\", \"not_installable\", \"error\", \"installable\", \"UPDATE_AVAILABLE\"]");

            Assert.Equal(new[] { OUT_Package_Status.ALREADY_INSTALLED, OUT_Package_Status.ALREADY_INSTALLED, OUT_Package_Status.notinstallable,
                OUT_Package_Status.ERROR, OUT_Package_Status.installable, OUT_Package_Status.UPDATE_AVAILABLE }, statuses);
        }
    }
}
