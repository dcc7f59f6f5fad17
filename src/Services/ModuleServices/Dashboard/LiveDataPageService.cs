using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BralaRa.Model;

namespace BralaRa.Services.ModuleServices.Dashboard
{
    /// <summary>
    /// Loads the plant's gateways with their controllers and sensors and the sensors' live values.
    /// The dashboard reads the first gateway's controllers and walks every controller's sensors, so
    /// the result is either null (nothing to show: no plant id, a failed call, no gateway) or a
    /// list whose controller and sensor lists are never null; a sensor without a controller name
    /// takes its controller's.
    /// </summary>
    public class LiveDataPageService : ILiveDataPageService
    {
        public async Task<ObservableCollection<XGateWay>> LoadSensorLiveDataAsync(string plantId)
        {
            var gateways = await APIController.Instance.GetPlantLiveDataAsync(plantId);
            if (gateways == null)
                return null;

            var result = new ObservableCollection<XGateWay>(gateways.Where(g => g != null));
            foreach (var gateway in result)
            {
                gateway.Controllers = new ObservableCollection<Controller>((gateway.Controllers ?? new ObservableCollection<Controller>()).Where(c => c != null));
                foreach (var controller in gateway.Controllers)
                {
                    controller.Sensors = new ObservableCollection<EachSensor>((controller.Sensors ?? new ObservableCollection<EachSensor>()).Where(s => s != null));
                    foreach (var sensor in controller.Sensors)
                    {
                        if (string.IsNullOrEmpty(sensor.ControllerName))
                            sensor.ControllerName = controller.ControllerName;
                        if (string.IsNullOrEmpty(sensor.ControllerId))
                            sensor.ControllerId = controller.ControllerId;
                    }
                }
            }
            return result.Count == 0 ? null : result;
        }
    }
}
