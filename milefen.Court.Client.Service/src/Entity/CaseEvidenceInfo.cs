/*
 * Holds one piece of case evidence. The JsonProperty attributes bind each property to its
 * camelCase key when Newtonsoft.Json serializes or deserializes it. ZipFileList stays null unless
 * the JSON supplies it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace milefen.Court.Client.Service.Entity
{
    public class CaseEvidenceInfo
    {
        [JsonProperty("jzid")]
        public int Jzid { get; set; }

        [JsonProperty("type")]
        public int Type { get; set; }

        [JsonProperty("htmlContent")]
        public string HtmlContent { get; set; }

        [JsonProperty("imageUrl")]
        public string ImageUrl { get; set; }

        [JsonProperty("pdfUrl")]
        public string PdfUrl { get; set; }

        [JsonProperty("fileName")]
        public string FileName { get; set; }

        [JsonProperty("zipFileList")]
        public List<string> ZipFileList { get; set; }
    }
}
