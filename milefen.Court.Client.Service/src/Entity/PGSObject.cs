/*
 * Pairs a PGS message string with a paragraph number, set through the two-argument constructor or
 * assigned after empty construction.
 */
namespace milefen.Court.Client.Service.Entity
{
    public class PGSObject
    {
        public PGSObject()
        {
        }
        public PGSObject(string messgae, int paragraph)
        {
            PgsMessage = messgae;
            Paragraph = paragraph;
        }


        public string PgsMessage
        {
            get;
            set;
        }

        public int Paragraph
        {
            get;
            set;
        }
    }
}
