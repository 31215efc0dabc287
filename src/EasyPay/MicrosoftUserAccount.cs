/*
 * Account back end on the Microsoft Store. Privileges are the app's Durable add-ons, login reads
 * the app licence instead of asking for credentials, and purchases go to the Store.
 * DefaultUserLoginAsync ignores useCache and simply logs in again from the licence.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.Services.Store;

namespace EasyPay
{
    public class MicrosoftUserAccount : BaseUserAccount
    {
        StoreContext storeContext = StoreContext.GetDefault();
        public override UserAccountType AccountType => UserAccountType.Mircosoft;

        public override async Task<bool> GetAllPrivilegeItem()
        {
            CurrentLPrivilegeStatus = PrivilegeStatus.Loading;
            var result = await storeContext.GetAssociatedStoreProductsAsync(new[] { "Durable" });
            // A query error sets Fail and leaves Privileges as it was.
            if (result.ExtendedError != null)
            {
                CurrentLPrivilegeStatus = PrivilegeStatus.Fail;
                return false;
            }
            // Price keeps the Store's formatted text, while DigitalPrice stays 0 and VIPType null,
            // so CompareTo ranks all these items as equal.
            Privileges = result.Products.Values.Select(v => new PrivilegeItem() { Key = v.StoreId, Title = v.Title, Price = v.Price.FormattedPrice }).ToArray();
            CurrentLPrivilegeStatus = PrivilegeStatus.Suc;
            return true;
        }

        public override async Task<bool> UserLoginAsync()
        {
            CurrentLoginStatus = LoginStatus.Loading;
            try
            {
                var license = await storeContext.GetAppLicenseAsync();
                // The active add-on licence that expires last decides. For example, active
                // licences ending in one month and in six months give the six-month date as
                // ExpiredDate; no active licence gives IsVIP false and a null date.
                var addOnLicense = license.AddOnLicenses.Values.Where(v => v.IsActive).OrderByDescending(v => v.ExpirationDate).FirstOrDefault();
                User = new UserInfo() { IsVIP = addOnLicense != null, ExpiredDate = addOnLicense?.ExpirationDate.ToString("yyyy-MM-dd"), UpdateDate = DateTime.Now };
            }
            catch (Exception)
            {
                CurrentLoginStatus = LoginStatus.Fail;
                return false;
            }
            CurrentLoginStatus = LoginStatus.Suc;
            return true;
        }

        public override Task<bool> DefaultUserLoginAsync(bool useCache = true)
        {
            return UserLoginAsync();
        }

        public override async Task<PayResult> Purchase(PrivilegeItem privilegeItem)
        {
            // Only Succeeded counts as success; any other status gives IsSuccess false, and
            // SuccessMessage stays null.
            var result = await storeContext.RequestPurchaseAsync(privilegeItem.Key);
            return new PayResult() { IsSuccess = result.Status == StorePurchaseStatus.Succeeded, UserAccountType = AccountType };
        }

        /// <summary>
        /// Store accounts cannot log out here; the result is always false.
        /// </summary>
        public override bool UserLogoutAsync()
        {
            return false;
        }
    }
}
