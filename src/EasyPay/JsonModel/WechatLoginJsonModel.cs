/*
 * Holds an OAuth-style token response: access and refresh tokens, lifetime in expires_in, scope,
 * and openid and unionid identifiers.
 */
namespace EasyPay.JsonModel
{
  public class WechatLoginJsonModel
    {
        public string access_token { set; get; }
        public int expires_in { set; get; }
        public string refresh_token { set; get; }
        public string openid { set; get; }
        public string scope { set; get; }
        public string unionid { set; get; }
    }
}
