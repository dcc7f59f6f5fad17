/*
 * Asynchronously loads the live sensor data for one plant ID as an observable collection of
 * XGateWay items.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BralaRa.Model;

namespace BralaRa.Services.ModuleServices.Dashboard
{
    public interface ILiveDataPageService
    {
        Task<ObservableCollection<XGateWay>> LoadSensorLiveDataAsync(string plantId);
    }
}
