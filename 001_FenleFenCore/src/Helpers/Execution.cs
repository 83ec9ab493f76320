/*
 * Wraps asynchronous calls so view models get a uniform Result back, with an optional loading
 * indicator, error dialogs, retry prompts and handling of expired sessions. The public
 * TryGetResult and Try methods show the indicator and run the call through retry or
 * retryWithApiResult. They then apply the caller's failure message, show an error if asked, and
 * hide the indicator in finally. A 401 or 410 ApiException, thrown or carried in a result, stops
 * retrying at once and goes to HandleTokenExpiredException instead of the usual error dialog.
 * Dialogs and delays are skipped while App.IsRunningInUnitTest is set.
 */
using Acr.UserDialogs;
using FenleFen.Core.Models;
using FenleFen.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Core.Navigation;
using Microsoft.AppCenter.Crashes;
using Refit;
using System;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace FenleFen.Core.Helpers
{
    public static class Execution
    {
        /// <summary>
        /// Shows the dialog only when requested and outside unit tests, falling back to "Laden" for
        /// a null title; it is marshalled to the main thread because it is UI.
        /// </summary>
        private static async Task ShowLoading(bool showLoading, string title = null)
        {
            if (showLoading && !App.IsRunningInUnitTest)
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    UserDialogs.Instance.ShowLoading(title ?? "Laden");
                });
        }

        /// <summary>
        /// Unlike ShowLoading, this always switches to the main thread and checks the flags there,
        /// so a call with showLoading false still costs a thread hop but hides nothing.
        /// </summary>
        private static async Task HideLoading(bool showLoading) => await MainThread.InvokeOnMainThreadAsync(() =>
        {
            if (showLoading && !App.IsRunningInUnitTest)
                UserDialogs.Instance.HideLoading();
        });

        /// <summary>
        /// A result carrying an exception takes the exception path with showError forced to true,
        /// so it is reported and shown. Otherwise the result's own message is shown, falling back
        /// to unsuccesfulMessage when that message or the result itself is null.
        /// </summary>
        private static Task<bool> ShowError(Result result, string unsuccesfulMessage = null, bool withRetry = false)
        {
            if (result?.Exception != null)
                return ShowError(result.Exception, unsuccesfulMessage, true, withRetry);
            else
                return ShowError(result?.Message ?? unsuccesfulMessage, withRetry);
        }

        /// <summary>
        /// Reports ex to App Center Crashes before anything else, even when nothing is shown. If
        /// showError is set, the message is unsuccesfulMessage when non-empty, then a non-blank
        /// ReasonPhrase of a Refit ApiException, then ex.Message. With showError false it returns
        /// false and opens no dialog.
        /// </summary>
        private static async Task<bool> ShowError(Exception ex, string unsuccesfulMessage = null, bool showError = false, bool withRetry = false)
        {
            Crashes.TrackError(ex);
            if (showError)
            {
                var message = unsuccesfulMessage;
                if (ex != null && string.IsNullOrEmpty(message))
                {
                    if (ex is ApiException && !string.IsNullOrWhiteSpace((ex as ApiException).ReasonPhrase))
                    {
                        message = (ex as ApiException).ReasonPhrase;
                    }
                    else
                    {
                        message = ex.Message;
                    }
                }
                return await ShowError(message, withRetry);
            }
            return false;
        }

        /// <summary>
        /// Returns true only when withRetry is set and the user presses "Probeer opnieuw", which is
        /// ConfirmAsync's cancel button, hence the negation. Every other path returns false,
        /// including unit tests and plain alerts, and the retry loops read false as stop.
        /// </summary>
        public static async Task<bool> ShowError(string message, bool withRetry = false, string title = null)
        {
            if (title == null)
                title = "Foutmelding";
            if (App.IsRunningInUnitTest)
                return false;

            await Task.Delay(300);
            if (withRetry)
                return !await MainThread.InvokeOnMainThreadAsync(() => UserDialogs.Instance.ConfirmAsync(message, title, cancelText: "Probeer opnieuw"));
            else
                await MainThread.InvokeOnMainThreadAsync(() => UserDialogs.Instance.AlertAsync(message, title));
            return false;
        }

        /// <summary>
        /// Runs func, whose IApiResult reports failure through a non-empty ErrorMessage, and wraps
        /// it in Result&lt;T&gt;. After the attempts, an expired session returns at once; otherwise
        /// unsuccesfulMessage replaces the message, the error is shown and doSomethingOnSuccess
        /// runs. If that callback throws, the catch turns the return value into a failed result.
        /// </summary>
        public static async Task<Result<T>> TryGetResult<T>(Func<Task<T>> func, string unsuccesfulMessage = null, bool showError = false, bool showLoading = false, string loadingTitle = null, Action<Result<T>> doSomethingOnSuccess = null, int maxRetry = 0)
            where T : IApiResult
        {
            try
            {
                await ShowLoading(showLoading, loadingTitle);

                var result = await retryWithApiResult(func, maxRetry, showError);
                // HandleTokenExpiredException has already shown the session dialog and started
                // navigation, so the result goes back without the message override or the normal
                // error dialog.
                if (!result.Success && result.Exception != null && await HandleTokenExpiredException(result.Exception))
                    return result;

                if (!result.Success && unsuccesfulMessage != null)
                    result.Message = unsuccesfulMessage;

                // With maxRetry above zero, failures were already shown inside the retry loop, so
                // no second dialog is shown here.
                if (!result.Success && showError && maxRetry <= 0)
                {
                    // The indicator is hidden before the error dialog opens so the two do not
                    // overlap; finally hides it again.
                    await HideLoading(showLoading);
                    await ShowError(result, unsuccesfulMessage);
                }

                if (result.Success && doSomethingOnSuccess != null)
                    doSomethingOnSuccess.Invoke(result);
                return result;
            }
            catch (Exception ex)
            {
                await HideLoading(showLoading);
                // Exceptions from func are caught inside the retry loops, so this catch sees
                // failures from the loading dialog, the error dialogs, navigation or the success
                // callback.
                if (!await HandleTokenExpiredException(ex))
                    await ShowError(ex, unsuccesfulMessage, showError);
                return Result<T>.FailedResult(ex.Message, ex);
            }
            finally
            {
                await HideLoading(showLoading);
            }
        }

        /// <summary>
        /// Same flow as the IApiResult overload for a func that already returns Result&lt;T&gt;,
        /// without a success callback; success is the Result's own Success flag.
        /// </summary>
        public static async Task<Result<T>> TryGetResult<T>(Func<Task<Result<T>>> func, string unsuccesfulMessage = null, bool showError = false, bool showLoading = false, string loadingTitle = null, int maxRetry = 0)
        {
            try
            {
                await ShowLoading(showLoading, loadingTitle);

                var result = await retry(func, maxRetry, showError);
                if (!result.Success && result.Exception != null && await HandleTokenExpiredException(result.Exception))
                    return result;

                if (!result.Success && unsuccesfulMessage != null)
                    result.Message = unsuccesfulMessage;

                if (!result.Success && showError && maxRetry <= 0)
                {
                    await HideLoading(showLoading);
                    await ShowError(result, unsuccesfulMessage);
                }

                return result;
            }
            catch (Exception ex)
            {
                await HideLoading(showLoading);
                if (!await HandleTokenExpiredException(ex))
                    await ShowError(ex, unsuccesfulMessage, showError);
                return Result<T>.FailedResult(ex.Message, ex);
            }
            finally
            {
                await HideLoading(showLoading);
            }
        }

        /// <summary>
        /// Non-generic counterpart of the previous overload, for a plain Result.
        /// </summary>
        public static async Task<Result> TryGetResult(Func<Task<Result>> func, string unsuccesfulMessage = null, bool showError = false, bool showLoading = false, string loadingTitle = null, int maxRetry = 0)
        {
            try
            {
                await ShowLoading(showLoading, loadingTitle);

                var result = await retry(func, maxRetry, showError);
                if (!result.Success && result.Exception != null && await HandleTokenExpiredException(result.Exception))
                    return result;

                if (!result.Success && unsuccesfulMessage != null)
                    result.Message = unsuccesfulMessage;

                if (!result.Success && showError && maxRetry <= 0)
                {
                    await HideLoading(showLoading);
                    await ShowError(result, unsuccesfulMessage);
                }

                return result;
            }
            catch (Exception ex)
            {
                await HideLoading(showLoading);
                if (!await HandleTokenExpiredException(ex))
                    await ShowError(ex, unsuccesfulMessage, showError);
                return Result.FailedResult(ex.Message, ex);
            }
            finally
            {
                await HideLoading(showLoading);
            }
        }

        /// <summary>
        /// Reduces TryGetResult to its Success flag, with a null result counted as failure; no
        /// loading title or retry count is passed, so a single attempt is made.
        /// </summary>
        public static async Task<bool> Try<T>(Func<Task<Result<T>>> func, string unsuccesfulMessage = null, bool showError = false, bool showLoading = false)
            => (await TryGetResult(func, unsuccesfulMessage, showError, showLoading))?.Success ?? false;

        public static async Task<bool> Try(Func<Task<Result>> func, string unsuccesfulMessage = null, bool showError = false, bool showLoading = false)
            => (await TryGetResult(func, unsuccesfulMessage, showError, showLoading))?.Success ?? false;

        /// <summary>
        /// Success here means task completed without throwing. Unlike the other overloads, error
        /// dialogs and the loading indicator are on by default, and there is no retry.
        /// </summary>
        public static async Task<bool> Try(Func<Task> task, string unsuccesfulMessage = null, bool showError = true, bool showLoading = true, string loadingTitle = null)
        {
            try
            {
                await ShowLoading(showLoading, loadingTitle);
                await task();
                return true;
            }
            catch (Exception ex)
            {
                await HideLoading(showLoading);
                if (!await HandleTokenExpiredException(ex))
                    await ShowError(ex, unsuccesfulMessage, showError);
                return false;
            }
            finally
            {
                await HideLoading(showLoading);
            }
        }

        /// <summary>
        /// Calls func up to maxRetry + 1 times, stopping at the first result with Success set. With
        /// maxRetry 2, three attempts are allowed: the first two failures are offered with the
        /// retry button and the third is shown as a plain alert. With maxRetry 0 there is one
        /// attempt and no dialog here; a negative value skips the loop and returns the T built
        /// before it.
        /// </summary>
        private static async Task<T> retry<T>(Func<Task<T>> func, int maxRetry, bool showError = false) where T : Result, new()
        {
            var success = false;
            var result = new T();
            // Captured before the counter counts down, so it still records whether retrying was
            // requested once maxRetry reaches zero.
            var retries = maxRetry > 0;
            while (!success && maxRetry >= 0)
            {
                try
                {
                    // A null result is a failure like any other.
                    result = await func.Invoke() ?? new T();
                    success = result?.Success ?? false;
                }
                catch (Exception ex)
                {
                    success = false;
                    // The exception is kept on a fresh T, so the token check below and the caller
                    // can inspect it, and success stays false so the loop continues.
                    result = new T() { Exception = ex, Message = ex.Message };
                }

                // An expired session is neither retried nor shown here; the caller handles it
                // through HandleTokenExpiredException.
                if (!result.Success && result.Exception != null && IsTokenExpiredException(result.Exception))
                    return result;

                // With retries, each failure with a message is shown: with the "Probeer opnieuw"
                // choice while attempts remain, the last one as a plain error. If the user does
                // not choose "Probeer opnieuw", the current failed result is returned without
                // further attempts.
                if (!success && showError && retries && !string.IsNullOrEmpty(result?.Message))
                    if (!await ShowError(result?.Message, maxRetry > 0))
                        return result;

                maxRetry = maxRetry - 1;
            }
            return result;
        }

        /// <summary>
        /// Like retry, but func returns an IApiResult: an attempt succeeds when ErrorMessage is
        /// null or empty, so a null data also counts as success, with Data null. Each attempt
        /// replaces returnResult, so the last attempt's outcome is returned.
        /// </summary>
        private static async Task<Result<T>> retryWithApiResult<T>(Func<Task<T>> func, int maxRetry, bool showError = false) 
            where T: IApiResult
        {
            var success = false;
            var returnResult = new Result<T>();
            var retries = maxRetry > 0;
            while (!success && maxRetry >= 0)
            {
                try
                {
                    var data = await func.Invoke();
                    success = string.IsNullOrEmpty(data?.ErrorMessage);
                    returnResult = new Result<T>() { Success = success, Message = data?.ErrorMessage, Data = data };
                }
                catch (Exception ex)
                {
                    success = false;
                    returnResult = new Result<T>() { Success = success, Exception = ex, Message = ex.Message };
                }

                if (!returnResult.Success && returnResult.Exception != null && IsTokenExpiredException(returnResult.Exception))
                    return returnResult;

                if (!success && showError && retries && !string.IsNullOrEmpty(returnResult?.Message))
                    if (!await ShowError(returnResult?.Message, maxRetry > 0))
                        return returnResult;

                maxRetry = maxRetry - 1;
            }
            return returnResult;
        }


        private static bool IsTokenExpiredException(Exception ex)
        {
            // Treats HTTP 401 Unauthorized and 410 Gone from a Refit ApiException as an expired
            // session; any other exception, or a different status, gives false.
            return ex is ApiException exception && (exception.StatusCode == HttpStatusCode.Gone || exception.StatusCode == HttpStatusCode.Unauthorized);
        }

        /// <summary>
        /// Returns true when it has taken over, meaning the session message was shown and
        /// navigation to a login screen started; callers then skip their own error dialog.
        /// </summary>
        private static async Task<bool> HandleTokenExpiredException(Exception ex)
        {
            if (IsTokenExpiredException(ex))
            {
                // Passed withRetry false, so this is a plain alert that is awaited before
                // navigation begins.
                await ShowError("Uw sessie is verlopen", false, "Sessie verlopen");
                // A registered device goes back to the PIN login. Otherwise the user restarts device
                // setup.
                if (Settings.DeviceIsRegistered)
                    await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<PinCodeLoginViewModel>();
                else
                    await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<LoginViewModel>();
                return true;
            }
            return false;
        }
    }
}
