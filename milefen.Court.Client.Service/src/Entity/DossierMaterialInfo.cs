/*
 * Shapes paged dossier-material listings and upload outcomes. DossierMaterialInfo holds paging
 * counters and a list of page entries, each naming a jzid, a file and a type.
 * DossierUploadResultInfo splits an upload into successful entries and failed names with codes.
 */
using System.Collections.Generic;

namespace milefen.Court.Client.Service.Entity
{
    public class DossierMaterialInfo
    {
        public int pageNumber { get; set; }
        public int pageSize { get; set; }
        public int totalSize { get; set; }
        public int totalPage { get; set; }

        /// <summary>
        /// Stays null until something assigns it.
        /// </summary>
        public List<DossierMaterialPageInfo> pages { get; set; }
    }

    public class DossierMaterialPageInfo
    {
        public int jzid { get; set; }
        public string file { get; set; }
        public string type { get; set; }
    }

    public class DossierUploadResultInfo
    {
        public List<DossierMaterialPageInfo> success { get; set; }
        public List<UploadErrorInfo> failed { get; set; }
        /// <summary>False when the server refused the upload; FailedFileNameString then holds its message.</summary>
        public bool Result { get; set; } = true;
        public string FailedFileNameString { get; set; }
    }

    public class UploadErrorInfo
    {
        public string name { get; set; }
        public int code { get; set; }
    }
}
