/*
 * Holds hot-word strings grouped by category and a HotWordSplit record marking one word as foe or
 * automatic. An enum helper's GetDescription maps an enum value to the text of its Description
 * attribute.
 */
using System;

namespace milefen.Court.Client.Service.Entity
{
    public class HotWordInfo
    {
        public string DsrHotword { get; set; }
        public string FoeHotword { get; set; }
        public string TmyHotword { get; set; }
        public string PersonName { get; set; }
        public string PersonNameAuto { get; set; }
        public string PlaceName { get; set; }
        public string PlaceNameAuto { get; set; }
        public string OthersNameAuto { get; set; }
    }

    public class HotWordSplit
    {
        public string Hotword { get; set; }
        public bool IsFoeHotword { get; set; } = false;
        public bool IsAuto { get; set; } = false;
    }

    public  class EnumHelper
    {
        public enum HotwordsEunmType
        {
            [System.ComponentModel.Description("人名")]
            PersonName =0,
            [System.ComponentModel.Description("地名")]
            PlaceName =1
        }

        /// <summary> 
        /// 获取枚举的描述信息 
        /// </summary> 
        /// <param name="en"></param> 
        /// <returns></returns> 
        public static string GetDescription(System.Enum en)
        {
            Type type = en.GetType();     //获取类型 

            // The member is looked up by the value's name. A value with no declared member, such
            // as (HotwordsEunmType)5 whose ToString() is "5", finds nothing and falls through to
            // return "5".
            System.Reflection.MemberInfo[] memberInfos = type.GetMember(en.ToString());   //获取成员 

            if (memberInfos != null && memberInfos.Length > 0)
            {
                System.ComponentModel.DescriptionAttribute[] attrs = memberInfos[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false) as System.ComponentModel.DescriptionAttribute[];  //获取描述特性 

                // Only the first Description attribute is used. A member without one returns its
                // plain name.
                if (attrs != null && attrs.Length > 0)
                {
                    return attrs[0].Description;        //返回当前描述 
                }
            }

            return en.ToString();
        }
    }

}
