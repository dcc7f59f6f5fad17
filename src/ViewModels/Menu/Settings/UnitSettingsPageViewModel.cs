/*
 * Keeps the temperature unit choice, Fahrenheit or Celsius, in SecureStorage under
 * "TempUnitSelected" and shows it as a pair of radio-style images. Both tap commands swap the two
 * images and write their unit back. At construction the stored value is read and the matching
 * command runs, so a missing value becomes "°F" and is written to storage.
 */
using Newtonsoft.Json;
using OxyPlot;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BralaRa.ViewModels.Menu.Settings
{
public class UnitSettingsPageViewModel : VMBase
{
    ImageSource _tempFahrenheitImageSource;
    ImageSource _tempCelsiusImageSource;

    ICommand _tempFahrenheitTappedCommand;
    ICommand _tempCelsiusTappedCommand;

    /// <summary>
    /// File names, converted to ImageSource through the Xamarin.Forms string conversion when
    /// assigned to the image properties.
    /// </summary>
    public static string iconRadioButtonSelectedBlue { get { return "icon_selected_circle_blue.png"; } }
    public static string iconRadioButtonUnSelectedGrey { get { return "icon_empty_circle_grey.png"; } }

    public ImageSource TempFahrenheitImageSource
    {
        get { return _tempFahrenheitImageSource; }
        set
        {
            if (_tempFahrenheitImageSource != value)
            {
                _tempFahrenheitImageSource = value;
                RaisePropertyChanged(nameof(TempFahrenheitImageSource));
            }
        }
    }

    public ImageSource TempCelsiusImageSource
    {
        get { return _tempCelsiusImageSource; }
        set
        {
            if (_tempCelsiusImageSource != value)
            {
                _tempCelsiusImageSource = value;
                RaisePropertyChanged(nameof(TempCelsiusImageSource));
            }
        }
    }

    public ICommand TempFahrenheitTappedCommand => _tempFahrenheitTappedCommand ?? (_tempFahrenheitTappedCommand =  new Command(() =>
   {
       ExecuteTempFahrenheitTappedCommand();

   }));

    public ICommand TempCelsiusTappedCommand => _tempCelsiusTappedCommand ?? (_tempCelsiusTappedCommand= new Command(() =>
   {
       ExecuteTempCelsiusTappedCommand();
   }));

    public UnitSettingsPageViewModel(INavigationService navigationService) : base(navigationService)
    {
        // GetDefaultUnitSelection is async void, so the constructor returns before the stored unit
        // is read and the images are set.
        GetDefaultUnitSelection();
    }

    private async void GetDefaultUnitSelection()
    {
        var currentTempUnitSelected = await SecureStorage.GetAsync("TempUnitSelected");

        // A value other than null, "°F" or "°C" matches neither branch, so both images stay unset
        // and storage is left unchanged.
        if (currentTempUnitSelected == null || currentTempUnitSelected.Equals("°F"))
        {
            ExecuteTempFahrenheitTappedCommand();
        }
        else if (currentTempUnitSelected.Equals("°C"))
        {
            ExecuteTempCelsiusTappedCommand();
        }
    }
    private async void ExecuteTempFahrenheitTappedCommand()
    {

        // The images change before the write is awaited, so the view updates at once whatever the
        // outcome of storing.
        TempFahrenheitImageSource = (ImageSource)iconRadioButtonSelectedBlue;
        TempCelsiusImageSource = (ImageSource)iconRadioButtonUnSelectedGrey;

        await SecureStorage.SetAsync("TempUnitSelected","°F");

    }

    private async void ExecuteTempCelsiusTappedCommand()
    {
        TempFahrenheitImageSource = (ImageSource)iconRadioButtonUnSelectedGrey;
        TempCelsiusImageSource = (ImageSource)iconRadioButtonSelectedBlue;

        await SecureStorage.SetAsync("TempUnitSelected", "°C");
    }
}
}
