/*
 * Outcome of a purchase attempt and the account type that made it.
 */
namespace EasyPay
{
    public class PayResult
    {
        public bool IsSuccess { set; get; }
        public UserAccountType UserAccountType { set; get; }
        public string SuccessMessage { set; get; }
    }
}
