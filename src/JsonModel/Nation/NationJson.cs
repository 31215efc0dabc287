/*
 * Builds the JSON request bodies posted to the pay server. Each static factory fills in the
 * configured app id, package name and salt. It then adds what its request needs: an access token,
 * a third-party user key, a price query or an order. NationUserAccount chooses the factory and the
 * endpoint, and may clear fields before posting.
 */
using System;

namespace EasyPay.JsonModel.Nation
{
    public class LantanexJsonModel
    {
        public string userID { get; set; }

        /// <summary>
        /// Set to 1 by the WeChat factory, 2 by the Alipay factory and 3 by the token factory.
        /// </summary>
        public int authType { get; set; }

        public string functionId { get; set; }
        public string body { get; set; }
        public string price { get; set; }
        public string packageName { get; set; }
        /// <summary>
        /// Filled from AccountConfig.Lantanex_AUTH_Salt, the authKey given to
        /// UserAccountHelper.Initialize.
        /// </summary>
        public string sign { get; set; }
        public string attach { get; set; }
        public int buyCount { get; set; }
        public int day { get; set; }
        public int cashFeeType { get; set; }
        public string aliAppId { get; set; }
        public string accessToken { get; set; }
        /// <summary>
        /// Carries the WeChat openid or the Alipay userId for third-party login.
        /// </summary>
        public string third { get; set; }

        public static LantanexJsonModel GetUserTokenLoginModel(string accessToken)
        {
            var model = new LantanexJsonModel
            {
                aliAppId = AccountConfig.ALILogin_WebURL_Arg_APPID,
                authType = 3,
                sign = AccountConfig.Lantanex_AUTH_Salt,
                packageName = AccountConfig.Lantanex_AUTH_PackageName,
                accessToken = accessToken,

            };
            return model;
        }
        public static LantanexJsonModel GetWechatUserInfoModel(string userKey)
        {
            var model = new LantanexJsonModel
            {
                aliAppId = AccountConfig.ALILogin_WebURL_Arg_APPID,
                authType = 1,
                sign = AccountConfig.Lantanex_AUTH_Salt,
                packageName = AccountConfig.Lantanex_AUTH_PackageName,
                third = userKey,

            };
            return model;
        }
        public static LantanexJsonModel GetALIUserInfoModel(string userKey)
        {
            var model = new LantanexJsonModel
            {
                aliAppId = AccountConfig.ALILogin_WebURL_Arg_APPID,
                authType = 2,
                sign = AccountConfig.Lantanex_AUTH_Salt,
                packageName = AccountConfig.Lantanex_AUTH_PackageName,
                third = userKey,
            };
            return model;
        }

        public static LantanexJsonModel GetPriceItemModel()
        {

            var model = new LantanexJsonModel
            {
                aliAppId = AccountConfig.ALILogin_WebURL_Arg_APPID,
                functionId = "vipy_isend_alipay",
                sign = AccountConfig.Lantanex_AUTH_Salt,
                packageName = AccountConfig.Lantanex_AUTH_PackageName,
                cashFeeType = 1,
            };
            return model;
        }
        /// <summary>
        /// price is the decimal text scaled to a whole number of hundredths and rounded half to
        /// even: "19.90" becomes "1990" and "0.125" becomes "12". Parsing uses the current culture,
        /// the same culture that turned the price into text in GetAllPrivilegeItem. A non-numeric
        /// price throws.
        /// </summary>
        public static LantanexJsonModel GetPayQRCodeModel(string userID, string price, string body, int buyCount)
        {
            var model = new LantanexJsonModel
            {
                aliAppId = AccountConfig.ALILogin_WebURL_Arg_APPID,
                sign = AccountConfig.Lantanex_AUTH_Salt,
                packageName = AccountConfig.Lantanex_AUTH_PackageName,
                userID = userID,
                price = Math.Round((decimal.Parse(price) * 100), 0) + "",
                body = body,
                buyCount = buyCount,
            };
            return model;
        }

        /// <summary>
        /// Counts whole seconds from DateTime.MinValue, read as UTC and converted to local time,
        /// not from 1970. A gap of 25,000,000 ticks gives 2, because integer division drops the
        /// remainder.
        /// </summary>
        public static long GetJsTimestamp(DateTime d)
        {
            System.DateTime time = System.DateTime.MinValue;
            DateTime startTime = TimeZoneInfo.ConvertTime(time, TimeZoneInfo.Utc, TimeZoneInfo.Local);
            return (d.Ticks - startTime.Ticks) / 10000000;
        }
    }
}
