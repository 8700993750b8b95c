/*
 * Extension method that turns a MicLanguageType into its Chinese display name; for example
 * MicLanguageType.cantonese gives 粤语.
 */
namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 将语种枚举转换为中文
    /// </summary>
    public static class EnumToString
    {
        public static string ToFriendlyString(this MicLanguageType me)
        {
            switch (me)
            {
                case MicLanguageType.mandarin:
                    return "普通话";
                case MicLanguageType.uygur:
                    return "维语";
                case MicLanguageType.tibetan:
                    return "藏语";
                case MicLanguageType.cantonese:
                    return "粤语";
                case MicLanguageType.english:
                    return "英语";
                default:
                    // Any other value, including an integer cast to the enum, returns null, so
                    // callers must handle null.
                    return null;
            }
        }
    }
}
