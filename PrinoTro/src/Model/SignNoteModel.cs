using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PrinoTro.Model
{
    /// <summary>
    /// 签批笔迹记录，按书写顺序
    /// </summary>
    [DataContract]
    public class SignNoteModel
    {
        /// <summary>
        /// Starts as an empty list so a new note can take strokes at once.
        /// </summary>
        [DataMember]
        public List<SignModel> Signs { get; set; } = new List<SignModel>();
    }
}
