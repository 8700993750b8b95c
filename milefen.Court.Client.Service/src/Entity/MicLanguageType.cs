namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 麦克风类型
    /// </summary>
    public enum MicLanguageType
    {
        /// <summary>
        /// 普通话
        /// </summary>
        mandarin = 0,

        /// <summary>
        /// 维吾尔语
        /// </summary>
        uygur = 1,

        /// <summary>
        /// 藏语
        /// </summary>
        tibetan = 2,

        /// <summary>
        /// 粤语
        /// </summary>
        cantonese = 3,

        /// <summary>
        /// 英语
        /// </summary>
        english = 4
    }
}
