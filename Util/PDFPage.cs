using System.Collections.Generic;

namespace DR60Configurator.Util
{
    /// <summary>
    /// One report page; IsHorizontal selects landscape orientation for the page.
    /// </summary>
    public class PDFPage
    {
        public string TitlePage { get; set; }
        public List<PDFSection> SectionPage {get;set;}
        public bool IsHorizontal {get;set;}

    }
    public class PDFSection
    {
        public string Subtitle { get; set; }
        public List<PDFFields> Fields { get; set; }
        /// <summary>
        /// When set, the section starts after a page break.
        /// </summary>
        public bool IsPageBreak { get; set; } // ngắt trang
        public bool AddSpaceAfter { get; set; }

        public string Field {
            get;
            set;
        }

        public bool IsHorizontal { get; set; }
    }

    /// <summary>
    /// One block of report content; IsTable and IsMatrix choose whether it renders as plain fields,
    /// a table or a matrix.
    /// </summary>
    public class PDFFields
    {
        /// <summary>
        /// tiêu đề của đối tượng
        /// </summary>
        public string TitleFields { get; set; }
        /// <summary>
        /// chuỗi style của tiêu đề đối tượng
        /// </summary>
        public string StyleTitleFields { get; set; }
        /// <summary>
        /// key: title của đối tượng, value: nội dung đối tượng
        /// </summary>
        public Dictionary<string, string> TextFields { get; set; }
        /// <summary>
        /// chuỗi style của title và giá trị của đối tượng
        /// </summary>
        public string StyleTextFields { get; set; }

        /// <summary>
        /// giá trị của đối tượng
        /// </summary>
        public List<string> ValueFields { get; set; }
        /// <summary>
        /// chuỗi style của giá trị của đối tượng
        /// </summary>
        public string StyleValueFields { get; set; }
        /// <summary>
        /// Tiêu đề của bảng
        /// </summary>
        public List<string> HeaderFields { get; set; }

        /// <summary>
        /// Rows holds one list of cell strings per table row, in column order.
        /// </summary>
        public List<string> RowFields { get; set; }

        public List<List<string>> Rows { get; set; }
        public bool HasUnicodeHex { get; set; }
        public bool IsTable { get; set; }

        public bool IsMatrix { get; set; }
        public string LeftIndentTable { get; set; }
        /// <summary>
        /// One width per column, matched to HeaderFields by position.
        /// </summary>
        public List<int> SizeColumn {get;set;}

        /// <summary>
        /// Indexes of columns whose cells hold Unicode hex codes to be turned into symbols.
        /// </summary>
        public List<int> ColumnHasUnicode {get;set;}
    }
}
