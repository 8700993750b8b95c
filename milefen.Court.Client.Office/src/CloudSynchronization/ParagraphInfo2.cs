/*
 * Value-type pairing of a paragraph number with its text content.
 */
namespace milefen.Court.Client.Office.CloudSynchronization
{
    public struct ParagraphInfo2
    {
        public int paragraph;

        public string content;
    }
}
