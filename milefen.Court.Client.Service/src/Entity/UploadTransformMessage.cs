namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 上传转写消息
    /// </summary>
    public class UploadTransformMessage
    {
        public TrialInfoObject TrialInfo { get; set; }
    }
}
