using System;
using System.Drawing;
using System.Runtime.Serialization;

namespace PrinoTro.Model
{
    /// <summary>
    /// 一段笔迹：起点、终点、时间和笔宽
    /// </summary>
    [DataContract]
    public class SignModel
    {
        /// <summary>
        /// With no Name on DataMember, the property names are the serialized names. Renaming a
        /// property changes stored records.
        /// </summary>
        [DataMember]
        public DateTime DateTime { get; set; }

        [DataMember]
        public Point Pt1 { get; set; }

        [DataMember]
        public Point Pt2 { get; set; }

        /// <summary>
        /// 笔宽
        /// </summary>
        [DataMember]
        public float Pressure { get; set; }
    }
}
