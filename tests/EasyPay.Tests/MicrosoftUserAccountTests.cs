/*
 * Tests MicrosoftUserAccount against the store from StoreContext.GetDefault(), whose AddOns and
 * AddOnLicenses dictionaries each test fills to shape what the account sees. The constructor seeds
 * one durable VIP month add-on before every test, and Dispose empties both dictionaries so one
 * test's products and licences do not reach the next. Test parallelization is turned off for the
 * whole assembly, so these tests, and others that share static configuration and local data, run
 * one at a time.
 */
using System;
using System.Threading.Tasks;
using Windows.Services.Store;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EasyPay.Tests
{
    public class MicrosoftUserAccountTests : IDisposable
    {
        readonly StoreContext store = StoreContext.GetDefault();

        public MicrosoftUserAccountTests()
        {
            store.AddOns["9NVIPMONTH"] = new StoreProduct() { StoreId = "9NVIPMONTH", Title = "VIP Month", ProductKind = "Durable", Price = new StorePrice() { FormattedPrice = "$1.99" } };
        }

        public void Dispose()
        {
            store.AddOns.Clear();
            store.AddOnLicenses.Clear();
        }

        [Fact]
        public async Task PlansComeFromTheStoresAddOns()
        {
            // The consumable add-on is there to be left out: the single-item check below expects
            // only the durable one as a plan.
            store.AddOns["9NCOINS"] = new StoreProduct() { StoreId = "9NCOINS", Title = "Coins", ProductKind = "Consumable", Price = new StorePrice() { FormattedPrice = "$0.99" } };
            var account = new MicrosoftUserAccount();

            Assert.True(await account.GetAllPrivilegeItem());

            var item = Assert.Single(account.Privileges);
            Assert.Equal(("9NVIPMONTH", "VIP Month", "$1.99"), (item.Key, item.Title, item.Price));
            Assert.Equal(PrivilegeStatus.Suc, account.CurrentLPrivilegeStatus);
            Assert.Equal(Platform.uwp, account.CurrentPlatform);
        }

        [Fact]
        public async Task SignInIsVipOnlyWhileAnAddOnLicenceIsActive()
        {
            var account = new MicrosoftUserAccount();
            // An inactive licence must not make the user VIP, even with its expiry a year ahead.
            store.AddOnLicenses["9NVIPYEAR"] = new StoreLicense() { IsActive = false, ExpirationDate = DateTimeOffset.Now.AddYears(1) };

            Assert.True(await account.UserLoginAsync());
            Assert.Equal(LoginStatus.Suc, account.CurrentLoginStatus);
            Assert.False(account.User.IsVIP);

            store.AddOnLicenses["9NVIPMONTH"] = new StoreLicense() { IsActive = true, ExpirationDate = new DateTimeOffset(2027, 1, 11, 0, 0, 0, TimeSpan.Zero) };
            // Expected to see the licence added after the first sign-in and to report its expiry
            // in yyyy-MM-dd form.
            Assert.True(await account.DefaultUserLoginAsync());
            Assert.True(account.User.IsVIP);
            Assert.Equal("2027-01-11", account.User.ExpiredDate);
        }

        [Fact]
        public async Task RefusedPurchaseIsNoSuccess()
        {
            var account = new MicrosoftUserAccount();
            await account.GetAllPrivilegeItem();

            var result = await account.Purchase(account.Privileges[0]);

            Assert.False(result.IsSuccess);
            Assert.Equal(UserAccountType.Mircosoft, result.UserAccountType);
        }
    }
}
