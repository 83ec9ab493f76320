/*
 * Hosts the main screen: Initialize registers the push token, ShowInitialViewModelsCommand opens
 * the root files view and the More view, and LogOut clears service state before returning to
 * login.
 */
using System;
using System.Threading.Tasks;
using FenleFen.Core.ViewModels.Setup;
using FenleFen.Core.ViewModels.Login;
using MvvmCross.Commands;

namespace FenleFen.Core.ViewModels.Main
{
    public class MainViewModel : BaseViewModel
    {
        public MainViewModel()
        {
            ShowInitialViewModelsCommand = new MvxAsyncCommand(ShowInitialViewModels);
        }

        public override Task Initialize()
        {
            return FenleFenService.RegisterPushToken();
        }
        public override string AnalyticsName => "Main";

        public IMvxAsyncCommand ShowInitialViewModelsCommand { get; private set; }
        
        private async Task ShowInitialViewModels()
        {
            var tasks = new[] {
                NavigationService.Navigate<RootFilesViewModel>(),
                NavigationService.Navigate<MoreViewModel>(),
            };
            // Both navigations are started before either is awaited, so they run together, and the
            // command finishes when both are done.
            await Task.WhenAll(tasks);
        }

        public async Task LogOut()
        {
            FenleFenService.Clear();
            await NavigationService.Navigate<LoginViewModel>();
        }
    }
}
