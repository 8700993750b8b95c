/*
 * Parses a message carrying one isLocationChange flag, returning false instead of throwing.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    public class FormLocationChangeMessage
    {
        public FormLocationChangeMessage()
        {
        }

        public static bool TryParse(JObject json, out FormLocationChangeMessage csm)
        {
            csm = new FormLocationChangeMessage();
            try
            {
                // A missing key leaves the flag false and still returns true.
                csm.IsLocationChange = json.Value<bool>("isLocationChange");
                return true;
            }
            catch
            {
                return false;
            }
        }

        
        public bool IsLocationChange
        {
            get;
            set;
        }
    }
}
