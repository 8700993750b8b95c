/*
 * Lists the selectable skins, each tagged with display text through the EnumDescription attribute
 * from the Helper namespace.
 */
using milefen.Court.Client.Infrastructure.Helper;

namespace milefen.Court.Client.Infrastructure.Model
{
    public enum SkinEnum
    {
        /// <summary>
        /// Blue is first, so it has value 0 and is the default for an unset SkinEnum.
        /// </summary>
        [EnumDescription("蓝色")]
        Blue,
        /// <summary>
        /// 棕色
        /// </summary>

        [EnumDescription("棕色")]
        Brown,
        /// <summary>
        /// 天蓝
        /// </summary>
        [EnumDescription("天蓝")]
        SkyBlue
    }
}
