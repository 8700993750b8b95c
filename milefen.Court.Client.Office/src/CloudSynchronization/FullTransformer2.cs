/*
 * Struct counterparts of the count models, plus a three-string message record; all fields start at
 * their default values.
 */
namespace milefen.Court.Client.Office.CloudSynchronization
{
    public struct FullTransformer2
    {
        public int allparagraph;

        public int allpage;

        public AllParagraphs2 pages;
    }


    public struct FullTransformerNew
    {
        public string messageType;

        public string messageText;

        public string messageTag;
    }
}
