/*
 * Plain holder for a user's name, VIP flag and expiry date as text.
 */
namespace EasyPay.Model
{
    public class UserInfo
    {
        public string Name { set; get; }
        public bool IsVIP { set; get; }
        public string ExpireDate { set; get; }
    }
}
