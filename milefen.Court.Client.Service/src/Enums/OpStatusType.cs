/*
 * Operation result codes. 0 means success, and failures use explicit codes 101 to 113, so the
 * numbers stay fixed if members are reordered.
 */
namespace milefen.Court.Client.Service.Enums
{
    /// <summary>
    /// 业务的执行状态枚举值
    /// </summary>
    public enum OpStatusType
    {
        成功 = 0,
        声卡配置异常 = 101,
        声卡连接异常 = 102,
        服务连接异常 = 103,
        后台服务异常 = 104,
        DNS解析失败 = 105,
        未知系统异常=106,
        证据取证服务异常 = 107,
        文件上传格式错误 = 108,
        文件上传失败 = 109,
        GuaranteeReject = 110,//拒绝执行（当前状态不允许）
        CaseTrialExisted = 111,//案件已开庭
        operationNotSupported = 112,//服务端拒绝该操作
        AuthError = 113,
    }
}
