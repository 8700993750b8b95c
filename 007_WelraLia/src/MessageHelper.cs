using Newtonsoft.Json;

namespace WelraLia
{
    public class MessageHelper
    {
        public static string ProcessControl( int type ,string caseName = null, bool isTimeSpeak = false, string caseData = null)
        {
            
            return JsonConvert.SerializeObject(new { msgType = "processControl", type =  type , caseName = caseName,isTimeSpeak = isTimeSpeak,caseData = caseData });
        }
        public static string CourtControl(int type)
        {
            return JsonConvert.SerializeObject(new {msgType="courtControl", type =  type});
        }
    }
}
