// Part of the stand-in for Prism.Forms: the page dialog service.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);
        Task DisplayAlertAsync(string title, string message, string cancelButton);
    }

    /// <summary>Shows alerts on the page of the view model it was made for, else on the application's main page.</summary>
    class PageDialogService : IPageDialogService
    {
        readonly Page _page;

        public PageDialogService(Page page) => _page = page;

        Page Page => _page ?? Application.Current.MainPage;

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton) =>
            Page.DisplayAlert(title, message, acceptButton, cancelButton);

        public Task DisplayAlertAsync(string title, string message, string cancelButton) =>
            Page.DisplayAlert(title, message, cancelButton);
    }
}
