/*
 * Meeting update kinds, numbered implicitly from 0 in declaration order.
 */
namespace milefen.Court.Client.Service.Enums
{
    public enum MeetingUpdateType
    {
        DisplayBoard,//认知与结论牌
        Subtitle,//认知与结论字幕修改
        Commissioner//解说员修改
    }
}
