/*
 * Describes the pay server's JSON replies as deserialization targets. Each Wrap type holds its
 * payload in data: one user record for login, an array of price entries for the price list, or the
 * order result for a QR code request. None of these types has a succ property, so IsResultOK
 * accepts them on status, errors and non-null Data.
 */
using System;

namespace EasyPay.JsonModel.Nation
{
    [Serializable]
    public class LantanexWrapUserInfoJsonModel
    {
        public LantanexUserInfoJsonModel data { get; set; }
    }
    [Serializable]
    public class LantanexWrapPrivilegeJsonModel
    {
        public LantanexPrivilegeJsonModel[] data { get; set; }
    }

    [Serializable]
    public class LantanexWrapPurchaseJsonModel
    {
        public LantanexPurchaseJsonModel data { get; set; }
    }
    [Serializable]
    public class LantanexUserInfoJsonModel
    {
        public string userId { get; set; }
        public bool isR { get; set; }
        /// <summary>
        /// Kept as text and copied straight into UserInfo.ExpiredDate.
        /// </summary>
        public string timeExpire { get; set; }
        public long createTime { get; set; }

        public string accessToken {get;set;  }
    }

    [Serializable]
    public class LantanexPrivilegeJsonModel
    {
        public string functionId { get; set; }
        public decimal price { get; set; }
        public string subject { get; set; }

        public int buyCount { get; set; }
    }

    [Serializable]
    public class LantanexPurchaseJsonModel
    {
        public string prepayId { get; set; }

        public string codeUrl { get; set; }
        /// <summary>
        /// GetPurchaseQRCode returns this only when code_url is null.
        /// </summary>
        public string qr_code { get; set; }

        public string code_url { get; set; }
    }
}
