/*
 * Value-type wrapper around a list of paragraph entries; the list starts null.
 */
using System.Collections.Generic;

namespace milefen.Court.Client.Office.CloudSynchronization
{
    public struct AllParagraphs2
    {
        public List<ParagraphInfo2> pageList;
    }
}
