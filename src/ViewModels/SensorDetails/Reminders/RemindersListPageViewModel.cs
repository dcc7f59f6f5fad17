using BralaRa.Common.Core;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Services;
using Prism.Navigation;
using System;

namespace BralaRa.ViewModels.SensorDetails.Reminders
{
    /// <summary>
    /// The customized reminders of the selected sensor, each with its on/off switch.
    /// </summary>
    public class RemindersListPageViewModel : VMBase
    {
        public RemindersListPageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        /// <summary>
        /// Called by ReminderListCellView when the switch of a reminder is tapped.
        /// </summary>
        public async void ExecuteSwitchToggleCommand(Reminder reminder)
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("sensorSubModule.ReminderDetails.ReminderStateChange", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE));
                if (await APIController.Instance.ToggleReminderStatus(reminder.ReminderId, reminder.IsActive))
                {
                    reminder.IsActive = !reminder.IsActive;
                }
                else
                {
                    await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Error", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.SomethingWentWrong", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                }
            }
            catch (Exception ex)
            {
                RaiseException(ex.Message);
            }
            finally
            {
                LoaderPageHandler.Instance.StopLoader();
            }
        }
    }
}
