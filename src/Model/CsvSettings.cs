/*
 * Holds the CSV reading options, with tab-delimited, en-IE defaults.
 */
using System.Globalization;
using JALVITRA.Interfaces.Csv;

namespace JALVITRA.Integration.Map.DI.v1.Model
{
    public class CsvSettings: ICsvSettings
    {
        public CultureInfo CultureInfo { get; set; } = new("en-IE");
        
        public string Delimiter { get; set; } = "\t";
        
        public string QuoteChar { get; set; } = "\"";
        
        public string ScapeChar { get; set; } = "\"\"";
        
        public string CommentChar { get; set; } = "#";
        
        public string TempChar { get; set; } = "~~";
        
        public string IndexColumnName { get; set; } = "index";
        
        /// <summary>
        /// ImportHelper sets this to 0 when a header row says "yes" for HAS HEADER and to -1
        /// otherwise.
        /// </summary>
        public int HeaderIndex { get; set; } = 0;
        
        public string DateFormat { get; set; } = "dd/MM/yyyy";
        
        /// <summary>
        /// ImportHelper sets this from the header row's HAS LEVEL flag, which is true only for
        /// "yes".
        /// </summary>
        public bool HasLevel { get; set; } = false;
    }
}
