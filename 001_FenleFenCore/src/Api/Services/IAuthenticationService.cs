/*
 * Declares the app-level authentication contract: credential login that returns an access code,
 * pincode registration with or without an SMS code, re-login with a pincode, automatic login,
 * logout, device deregistration, token retrieval, and reading or storing a fingerprint preference.
 */
using System.Threading.Tasks;
using Akavache;
using FenleFen.Core.Api.Clients;
using FenleFen.Core.Models;
using Splat;
using Acr.UserDialogs;
using Plugin.Permissions.Abstractions;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;
using FenleFen.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using FenleFen.Core.Api;
using FenleFen.Core.Messages;
using FenleFen.Core.Api.Services;
using Plugin.Connectivity.Abstractions;
using Plugin.Fingerprint.Abstractions;
using MvvmCross.Localization;

namespace FenleFen.Core.Api.Services
{
    public interface IAuthenticationService
    {
        Task<AccessCodeResult> Login(string username, string password);
        Task<AuthTokenResult> RegisterPincode(string accessCode, string pincode);
        /// <summary>
        /// This overload differs from the one above only in its trailing smscode, in the same way
        /// that SetPincodeWithSms differs from SetPincode on IAuthenticationClient.
        /// </summary>
        Task<AuthTokenResult> RegisterPincode(string accessCode, string pincode, string smscode);
        Task<bool> ReLogin(string pincode);
        Task<bool> AutoLogin();
        Task<bool> CanLoginWithPincode();
        Task<bool> Logout();
        Task<bool> UnregisterDevice();
        Task<bool> IsLoggedIn();
        Task<AuthTokenResult> GetTokenAsync();
        Task<bool> GetUseFingerprintAsync();
        Task SetUseFingerprintAsync(bool useFingerprint);
    }
}
