/*
 * Contract for an account service covering current login and privilege state with change events,
 * platform and account type, and user info. It also covers login, purchase and logout operations
 * and requests to show the login or purchase view. The enums below give the values these members
 * use.
 */
using System;
using System.Threading.Tasks;
using EasyPay.Model;

namespace EasyPay
{
    public interface IUserAccount
    {
        LoginStatus CurrentLoginStatus { get; }
        PrivilegeStatus CurrentLPrivilegeStatus { get; }
        Platform CurrentPlatform { get; }
        event Action<LoginStatus> CurrentLoginStatusChanged;
        event Action<PrivilegeStatus> CurrentPrivilegeStatusChanged;
        event Action<int, string, int,string,string,bool> VipPurchased;
        /// <summary>
        /// Both setters take a delegate rather than a LoginType value, so an implementation can ask
        /// for the choice when it needs it.
        /// </summary>
        void SetWin32LoginType(Func<LoginType> func);
        void SetWin32PayType(Func<LoginType> func);
        UserAccountType AccountType { get; }
        PrivilegeItem[] Privileges { get; }
        UserInfo User { get; }
        Task<bool> UserLoginAsync();
        Task<bool> DefaultUserLoginAsync(bool useCache = true);
        Task<PayResult> Purchase(PrivilegeItem privilegeItem);
        bool UserLogoutAsync();
        Task<bool> GetAllPrivilegeItem();
        void ShowLoginView();
        void ShowPurchaseView();
    }

    /// <summary>
    /// LoginStatus and PrivilegeStatus share the same three states: in progress, succeeded and
    /// failed.
    /// </summary>
    public enum LoginStatus
    {
        Loading,Suc,Fail
    }
    public enum PrivilegeStatus
    {
        Loading, Suc, Fail
    }

    public enum UserAccountType
    {
       Nation,Mircosoft
    }
    public enum Platform
    {
        uwp,win32
    }
    public enum LoginType
    {
        WeChat,
        ALI
    }
}
