/*
 * Base view model shared by the pages. It supplies change notification through Prism's
 * BindableBase, empty navigation hooks for subclasses to override, dialog helpers bound to the
 * current main page, and a common error display.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using BralaRa.Common.Utilities;
using Prism.Mvvm;
using Prism.Navigation;

namespace BralaRa.ViewModels
{
    public class VMBase : BindableBase, INavigationAware
    {
        protected INavigationService NavigationService { get; private set; }

        public VMBase(INavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        /// <summary>
        /// NavigationService stays null with this constructor.
        /// </summary>
        public VMBase()
        {
        }

        /// <summary>
        /// The chosen button is discarded, since the returned Task carries no result; callers only
        /// wait for the sheet to close.
        /// </summary>
        public async Task DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            await Xamarin.Forms.Application.Current.MainPage.DisplayActionSheet(title, cancel, destruction, buttons);
        }

        public async Task DisplayAlert(string title, string message, string cancel)
        {
            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(title, message, cancel);
        }

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Passes the message, or the default text when called without one, to the shared exception
        /// display with a fixed second argument of 4.
        /// </summary>
        public void RaiseException(string message = "Something went wrong")
        {
            GlobalUtils.Instance.ShowExceptionMessage(message, 4);
        }

        private string _title;

        public string Title
        {
            get { return _title; }
            // SetProperty raises the change only when the new title differs from the stored one.
            set { SetProperty(ref _title, value); }
        }
    }
}
