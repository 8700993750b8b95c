/*
 * Builds the JSON command strings the control sends over its socket. Each command carries an
 * operation name and a numeric control type, and process commands can also carry case fields.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WelraLia
{
    public class MessageHelper
    {
        public static string ProcessControl( int type ,string caseName = null, bool isTimeSpeak = false, string caseData = null)
        {
            
            // caseData is parsed so it goes in as nested JSON rather than a quoted string, and
            // text that is not valid JSON throws here; null arguments are written as JSON nulls.
            return JsonConvert.SerializeObject(new { operation = "processControl", controlType =  type , caseName = caseName,timesSpeak = isTimeSpeak,caseData = caseData == null ? null : JToken.Parse(caseData) });
        }
        public static string CourtControl(int type)
        {
            // Types 1 to 4 are sent by OpenCourt, PauseCourt, RecoveryCourt and CloseCourt in that
            // order.
            return JsonConvert.SerializeObject(new {operation="courtControl", controlType =  type});
        }
    }
}
