/*
 * Availability result whose AvailableServices getter rebuilds the grouped service list on every
 * read from DataManager.Lookups.ServiziSap. DataManager.Lookups and IdsServices must be set before
 * reading it.
 */
using IlRifiutologo.Data; 
using Newtonsoft.Json; 
using System; 
using System.Collections.Generic; 
using System.Linq; 

namespace IlRifiutologo.Net
{ 
    public class GetAvailableServicesResponse 
    { 
        [JsonConverter(typeof(BoolConverter))] 
        public bool IsServiceAvailable { get; set; } 
        public int IdComune { get; set; } 
        public String Comune { get; set; } 
        public int IdComuneSap { get; set; } 
        public String ComuneSap { get; set; } 
        public int[] IdsServices { get; set; } 
        private IList<AvailableServices> _availableServices;
        public IList<AvailableServices> AvailableServices
        {
            get {
                var result = new List<AvailableServices>(); 
                // Services listed in IdsServices with IdPadre 0 become groups, each with the
                // listed services whose IdPadre is its Id; IdsServices [1,5], with 5 under parent
                // 1, gives one group for 1 holding 5.
                foreach (var service in DataManager.Lookups.ServiziSap.Where(x => IdsServices.Contains(x.Id) && x.IdPadre == 0).ToList())
                {
                    var serviziFigli = DataManager.Lookups.ServiziSap.Where(x => IdsServices.Contains(x.Id) && x.IdPadre == service.Id).ToList();
                    result.Add(new AvailableServices(service, serviziFigli));
                } 
                _availableServices = result; 
                return _availableServices;
            }
            set
            {
                // The next read of the getter replaces whatever is stored here.
                _availableServices = value;
            }
        }
        public bool IsServiceOverused { get; set; } 
        public string OverusedMessage { get; set; } 
    } 
}
