/*
 * Request and response shapes for a JSON HTTP API. LantanexJsonModel is the request body. Its
 * constructor stamps a nonce, a timestamp and an MD5 signature, and its static factories fill the
 * fields each call needs. The Wrap classes mirror responses as succ, statusCode, data and time,
 * with data holding price items, a payment order or user info.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace EasyPay.JsonModel
{
    /// <summary>
    /// Property names are lowercase or snake_case so that serialization with default naming
    /// produces these exact keys.
    /// </summary>
    public class LantanexJsonModel
    {
        public string userId { set; get; }
        public string app_id { set; get; }
        public string appid { set; get; }
        public string total_fee { set; get; }
        public string total_amount { set; get; }
        public string body { set; get; }
        public string attach { set; get; }
        public string spbill_create_ip { set; get; }
        public string subject { set; get; }
        public int vipType { set; get; }

        /// <summary>
        /// Get-only, so it is written when serializing as the constant "windows" but can never be
        /// changed.
        /// </summary>
        public string platformType
        {
            get
            {
                return "windows";
            }
        }
        public string aliUserId { set; get; }
        public string loginPlatform { set; get; }
        public string sign { set; get; }
        public string accessToken { set; get; }
        /// <summary>
        /// Read from AccountConfig on each access and not settable per request.
        /// </summary>
        public string packageName { get { return AccountConfig.Lantanex_AUTH_PackageName; } }
        public string timestamp { set; get; }
        public string noncestr { set; get; }
        public string openId { set; get; }
        /// <summary>
        /// Builds a fresh Head object on every read, with versioncode fixed at 1 and the package
        /// name from AccountConfig.
        /// </summary>
        public Head head
        {
            get
            {
                return new Head() { versioncode = 1,
                    packagename = AccountConfig.Lantanex_AUTH_PackageName,
                    flavorName = "windows"
                };
            }
        }
        public class Head
        {
            public int versioncode { set; get; }
            public string packagename { set; get; }
            public string flavorName { set; get; }
        }

        /// <summary>
        /// Signs only noncestr and timestamp, joined in this fixed order with the configured salt
        /// after "&amp;key=". It returns the MD5 as 32 uppercase hex characters. Both fields must
        /// be set before the call, and the constructor ensures this.
        /// </summary>
        public string GetSign()
        {
            string source = "noncestr=" + noncestr + "&timestamp=" + timestamp + "&key=" + AccountConfig.Lantanex_AUTH_Salt;
            source = GetMD5WithString(source).ToUpper();
            return source;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes into 16 MD5 bytes and writes each as two lowercase hex digits.
        /// For example, byte 0x0A becomes Convert.ToString(10, 16) = "a", which PadLeft turns into
        /// "0a". Sixteen bytes give 32 characters.
        /// </summary>
        public string GetMD5WithString(string source)
        {
            //创建md5对象
            System.Security.Cryptography.MD5CryptoServiceProvider md5CSP =
         new System.Security.Cryptography.MD5CryptoServiceProvider();

            //将源字符串转为2进制数组。
            byte[] org = System.Text.Encoding.UTF8.GetBytes(source);
            //使用md5对象加密源数组
            byte[] crypto = md5CSP.ComputeHash(org, 0, org.Length);
            //释放资源
            md5CSP.Clear();
            //将加密后的字节数组转为字符串。
            string ret = string.Empty;
            for (int i = 0; i < crypto.Length; i++)
            {
                ret += System.Convert.ToString(crypto[i], 16).PadLeft(2, '0');
            }
            // The string is already 32 characters, so this padding leaves it unchanged.
            ret = (ret.PadLeft(32, '0'));
            return ret;
        }

        /// <summary>
        /// Seconds between local DateTime.Now and 1970-01-01 00:00. Convert.ToInt64 rounds the
        /// fractional seconds to the nearest whole number.
        /// </summary>
        public string GetTimeStamp()
        {
            return Convert.ToInt64((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
        }

        /// <summary>
        /// The default Guid text is 36 characters with four hyphens. Removing the hyphens leaves 32
        /// hex digits, so Substring keeps all of them.
        /// </summary>
        public string GetNoncestr()
        {
            return Guid.NewGuid().ToString().Replace("-", "").Substring(0, 32);
        }
        /// <summary>
        /// Order matters: GetSign reads noncestr and timestamp, so they are set first. Object
        /// initializers in the factories run after this constructor, so the fields they set do not
        /// enter the signature.
        /// </summary>
        public LantanexJsonModel()
        {
            noncestr = GetNoncestr();
            timestamp = GetTimeStamp();
            sign = GetSign();
        }
        /// <summary>
        /// The price goes into both total_fee and total_amount, and the subject into both subject
        /// and body. This serves either set of field names the server reads.
        /// </summary>
        public static LantanexJsonModel GetPayQRCodeModel(string LantanexUserID,string Price,string Subject,int vipType)
        {
            return new LantanexJsonModel()
            {
                appid = "WECHAT_APP_ID",
                app_id = AccountConfig.ALILogin_WebURL_Arg_APPID,
                vipType=vipType,
                userId = LantanexUserID,
                total_fee = Price,
                subject = Subject,
                body = Subject,
                total_amount = Price,
                spbill_create_ip = "192.168.11.84"
            };
        }
        /// <summary>
        /// Only the constructor's nonce, timestamp and sign are set.
        /// </summary>
        public static LantanexJsonModel GetPriceItemModel()
        {
            return new LantanexJsonModel()
            {
                
            };
        }
        public static LantanexJsonModel GetUserTokenLoginModel(string token)
        {
            return new LantanexJsonModel()
            {
                accessToken = token
            };
        }
        /// <summary>
        /// Sends the ALI user id with loginPlatform "ALI". The WeChat variant below uses openId
        /// with "WX".
        /// </summary>
        public static LantanexJsonModel GetALIUserInfoModel(string aliUserID)
        {
            return new LantanexJsonModel()
            {
                aliUserId = aliUserID,
                loginPlatform = "ALI"
            };
        }
        public static LantanexJsonModel GetWechatUserInfoModel(string weChatUserID)
        {
            return new LantanexJsonModel()
            {
                openId = weChatUserID,
                loginPlatform = "WX"
            };
        }


    }

    /// <summary>
    /// The data list may be null if the response omits it.
    /// </summary>
    public class LantanexWrapPrivilegeJsonModel
    {
        public bool succ { set; get; }
        public int statusCode { set; get; }
        public List<LantanexPrivilegeJsonModel> data { set; get; }
        public long time { set; get; }
    }

    public class LantanexPrivilegeJsonModel
    {
        public string purchasingType { set; get; }
        public string functionId { set; get; }
        public int buyCount { set; get; }
        public double price { set; get; }
        public string subject { set; get; }
        public double discount { set; get; }
        public string recommended { set; get; }
    }

    public class LantanexWrapPurchaseJsonModel
    {
        public bool succ { set; get; }
        public int statusCode { set; get; }
        public LantanexPurchaseJsonModel data { set; get; }
        public long time { set; get; }
    }

    public class LantanexPurchaseJsonModel
    {
        public string outTradeId { set; get; }
        public string code_url { set; get; }
        public string qr_code { set; get; }
        public string trade_type { set; get; }
        public string prepay_id { set; get; }
    }

    public class UserInfoJsonModel
    {
        public string timeExpire { set; get; }
        public string timeStart { set; get; }
        public string mobile { set; get; }
        public bool isR { set; get; }
        public string accessToken { set; get; }
        public string userId { set; get; }
        public bool isSync { set; get; }
        public string createDate { set; get; }
    }

    public class LantanexWrapUserInfoJsonModel
    {
        public bool succ { set; get; }
        public int statusCode { set; get; }
        public string msg { set; get; }
        public UserInfoJsonModel data { set; get; }
        public long time { set; get; }
    }
}
