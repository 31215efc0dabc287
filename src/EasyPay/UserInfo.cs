/*
 * Cached user state; ExpiredDate is text, such as yyyy-MM-dd from Store licences.
 */
using System;

namespace EasyPay
{
    public class UserInfo
    {
        public string UserName { set; get; }
        public string ShowName { set; get; }
        public bool IsVIP { set; get; }
        public string ExpiredDate { set; get; }
        public DateTime UpdateDate { set; get; }
    }
}
