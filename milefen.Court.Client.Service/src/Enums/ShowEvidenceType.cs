/*
 * Evidence display modes; Closed is 0 and the others count up to 4.
 */
namespace milefen.Court.Client.Service.Enums
{
    /// <summary>
    /// 展示证据类型
    /// </summary>
    public enum ShowEvidenceType
    {
        Closed=0,
        Clerk,
        Plaintiff,
        Defendant,
        Entity
    }
}
