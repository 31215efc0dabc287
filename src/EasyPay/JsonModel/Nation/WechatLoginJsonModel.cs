/*
 * Holds WeChat's reply to the exchange of a login code for tokens; NationUserAccount reads only
 * the openid from it.
 */
using System;

namespace EasyPay.JsonModel.Nation
{
    [Serializable]
    public class WechatLoginJsonModel
    {
        public string access_token { get; set; }
        public string refresh_token { get;set; }
        public string openid { get; set; }
        public string scope { get;set; }
        public double expires_in { get; set; }
    }
}
