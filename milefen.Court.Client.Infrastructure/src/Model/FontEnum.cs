using milefen.Court.Client.Infrastructure.Helper;

namespace milefen.Court.Client.Infrastructure.Model
{
    /// <summary>
    /// The EnumDescription text, not the member name, gives the font shown. Values are set
    /// explicitly from 0 to 3, so keep them as they are when adding fonts.
    /// </summary>
    public enum FontEnum
    {
        /// <summary>
        /// 微软雅黑
        /// </summary>
        [EnumDescription("微软雅黑")]
        MicrosoftYaHei = 0,

        /// <summary>
        /// 仿宋
        /// </summary>
        [EnumDescription("仿宋")]
        Font = 1,

        /// <summary>
        /// 黑体
        /// </summary>
        [EnumDescription("黑体")]
        Blackbody = 2,

        /// <summary>
        ///  宋体
        /// </summary>
        [EnumDescription("宋体")]
        Arial = 3,
    }
}
