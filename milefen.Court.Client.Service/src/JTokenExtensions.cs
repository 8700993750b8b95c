using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service
{
    /// <summary>JToken reads used by BusinessService.CourtMeeting.cs.</summary>
    public static class JTokenExtensions
    {
        /// <summary>The token as compact JSON text (null for a missing token).</summary>
        public static string ToJsonString(this JToken token)
        {
            return token?.ToString(Formatting.None);
        }

        public static int ToInt(this JToken token)
        {
            return token.Value<int>();
        }
    }
}
