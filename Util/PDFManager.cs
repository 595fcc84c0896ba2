/*
 * Builds a PDF report with MigraDoc from a list of PDFPage objects, renders and saves it, then
 * opens the saved file in the shell's default viewer. Save stores the configuration version in a
 * static field and then calls CreateDocument, which reads that field while drawing the cover.
 * CreateDocument builds the document in a fixed order: styles, cover, a contents list of
 * hyperlinks, running header and footer, and then each page's title and sections. Each section
 * switches between A3 landscape and portrait MigraDoc sections and emits headings, tables,
 * matrices or text lines, with long text wrapped by per-character width measurement. The
 * AddContent overloads assemble the page list beforehand, and most drawing steps catch and log
 * their own exceptions through NLog.
 */
using DR60Configurator.Util.Properties;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using MigraDocColor = MigraDocCore.DocumentObjectModel.Color;
using MigraDocVerticalAlignment = MigraDocCore.DocumentObjectModel.Tables.VerticalAlignment;

namespace DR60Configurator.Util
{
    public class PDFManager
    {
        private static Logger logger = NLog.LogManager.GetLogger("Util.PDFManager");
        

      
        /// <summary>
        /// Static state shared by all instances: Save writes it before building the document, and
        /// DefineCover prints it on the cover. Calling CreateDocument directly shows whatever value
        /// the last Save left, or zero if Save has never run.
        /// </summary>
        private static decimal configVersion;


        public PDFManager()
        {

        }

        #region CopyrightText
        private static string CopyrightText { get => $"© 2026 GE Dratevik {Resources.And_or_its_affiliates} {AllRightText}"; }
        #endregion

        private static string AllRightText { get => Components.LanguageResources.Properties.Resources.All_rights_reserved; }


        /// <summary>
        /// Saves a PDF file.
        /// </summary>
        public bool Save(string filename, List<PDFPage> pdfPage, decimal configVersionFile)
        {
            
            // Exceptions from document creation, rendering, saving or launching the viewer all end
            // in the catch and a false result. Most Define* helpers catch their own errors, so a
            // partly built document can still be saved and yield true.
            try
            {
                // Must be set before CreateDocument, because DefineCover reads this static field
                // while drawing the cover.
                configVersion = configVersionFile;

                Document? document = CreateDocument(pdfPage);

                // The true argument asks PdfSharpCore for Unicode text encoding, which the
                // symbol-font styles rely on for characters outside plain ANSI.
                PdfDocumentRenderer pdfRenderer = new PdfDocumentRenderer(true)
                {
                    Document = document
                };
                pdfRenderer.RenderDocument();

                pdfRenderer.PdfDocument.Save(filename);

                // UseShellExecute lets the operating system pick the program registered for .pdf
                // files. A failure here still lands in the catch, even though the file is already
                // written.
                Process.Start(new ProcessStartInfo(filename) { UseShellExecute = true });

                return true;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error saving pdf file", ex);
                return false;
            }

        }

        /// <summary>
        /// Creates the document.
        /// </summary>
        static public Document CreateDocument(List<PDFPage> pdfPage)
        {
            

            // Create a new MigraDoc document
            Document? document = new Document();
            // Document metadata written into the PDF's information dictionary; this is not visible
            // page text.
            document.Info.Title = "DR60 Configurator";
            document.Info.Author = "GE Dratevik";

            // Styles have to be registered first, because every later paragraph and TOC entry
            // refers to them by name.
            DefineStyles(document);

            DefineCover(document);

            
            // Contains the List of PDF pages, including the corresponding sections.
            Dictionary<string,List<PDFSection>> contents = new Dictionary<string,List<PDFSection>>();
            // Only pages with a non-empty TitlePage get a contents entry. Titles must be unique:
            // Dictionary.Add throws on a repeated title, which is not caught here, so Save logs
            // the error and returns false.
            for (int i = 0; i < pdfPage.Count; i++)
            {
                if (!string.IsNullOrEmpty(pdfPage.ElementAt(i).TitlePage))
                {
                    string title = pdfPage.ElementAt(i).TitlePage;

                    contents.Add(title, pdfPage.ElementAt(i).SectionPage);
                }
            }
            
            // The contents list is built from titles before the pages exist. Its hyperlinks
            // resolve later only because DefineTitleContent and DefinePageContent add bookmarks
            // with exactly the same strings.
            DefineContents(document, contents);

            // Runs while the contents section is the last section, so the running header and
            // footer are attached to that section. The cover already has its own footer from
            // DefineHeaderFooterFirstPage.
            DefineHeaderFooter(document); 

            for (int i = 0; i < pdfPage.Count; i++)
            {
                DefineTitleContent(document, pdfPage.ElementAt(i));
                // The first section of a page shares the page's title section and skips its own
                // page break. Every later section may start a new page or a new landscape section.
                bool isFirstSection = true;
                foreach (PDFSection section in pdfPage.ElementAt(i).SectionPage)
                {
                    // Fill all the sections
                    DefinePageContent(document, section.Subtitle, section.Field, section.Fields, section.IsPageBreak, section.AddSpaceAfter, section.IsHorizontal, isFirstSection);
                    isFirstSection = false;
                }

            }

            return document;
        }



        /// <summary>
        /// Defines the styles used in the document.
        /// </summary>
        static public string Style_FC = "FC";
        static public string Style_FC2 = "FC2";
        static public string Style_FC3 = "FC3";
        static public string Style_FC4 = "FC4";

        static public string Style_Unicode_FC1 = "Unicode_FC1";
        static public string Style_Unicode_FC2 = "Unicode_FC2";
        static public string Style_Unicode_FC3 = "Unicode_FC3";
        static public string Style_TOC = "TOC";
        static public string Style_TOC2 = "TOC2";
        static public string Style_TOC3 = "TOC3";
        static public string Style_TOC4 = "TOC4";
        static public string Style_HeadingTitle1 = "HeadingTitle1";
        static public string Style_HeadingTitle2 = "HeadingTitle2";
        static public string Style_HeadingTitle3 = "HeadingTitle3";
        static public string Style_Heading2 = "Heading2";
        static public string Style_Heading3 = "Heading3";
        static public string Style_Footer1 = "Footer1";
        static public string Style_Header1 = "Header1";
        static public string Style_Header2 = "Header2";
        static public string Style_CoverTitle = "CoverTitle";
        static public string Style_CoverSubTitle = "CoverSubTitle";

        /// <summary>
        /// Custom styles are created with AddStyle from built-in bases, so each inherits its base's
        /// font and paragraph settings unless it overrides them. Indents step up in 0.25–0.5 cm
        /// increments to show nesting depth.
        /// </summary>
        static private void DefineStyles(Document doc)
        {
            // Makes the CMYK colours used below, such as FromCmyk for the footer and table
            // shading, render as CMYK in the PDF.
            doc.UseCmykColor = true;

            Style? style = doc.Styles["Normal"];
            style.Font.Name = "Inter";
            style.Font.Size = 12;


            Style? blockStyle = doc.Styles.AddStyle(Style_CoverTitle, "Heading1");
            blockStyle.ParagraphFormat.Font.Size = 25;
            blockStyle.ParagraphFormat.SpaceBefore = Unit.FromCentimeter(10);
            blockStyle.ParagraphFormat.SpaceAfter = 15;
            blockStyle.ParagraphFormat.Alignment = ParagraphAlignment.Center;
            blockStyle.ParagraphFormat.Font.Bold = true;

            Style? blockStyle2 = doc.Styles.AddStyle(Style_CoverSubTitle, "Heading2");
            blockStyle2.ParagraphFormat.SpaceAfter = Unit.FromCentimeter(8);
            blockStyle2.ParagraphFormat.Alignment = ParagraphAlignment.Center;
            blockStyle2.Font.Bold = false;

            style = doc.Styles["Heading1"];
            style.Font.Size = 16;

            style.ParagraphFormat.Alignment = ParagraphAlignment.Left;

            // Every Heading1 paragraph, meaning the contents heading and each page title, starts
            // on a new page even when an existing section is reused.
            style.ParagraphFormat.PageBreakBefore = true;
            style.ParagraphFormat.SpaceAfter = 10;

            style = doc.Styles["Heading2"];
            style.Font.Size = 14;
            style.Font.Color = Colors.Black;
            style.ParagraphFormat.LeftIndent = "1cm";
            style.ParagraphFormat.PageBreakBefore = false;

            style.Font.Bold = true;
            style.ParagraphFormat.SpaceAfter = 5;

            style = doc.Styles["Heading3"];
            style.Font.Size = 12;
            style.ParagraphFormat.LeftIndent = "1.5cm";
            style.ParagraphFormat.PageBreakBefore = false;
            style.Font.Bold = true;
            style.ParagraphFormat.SpaceAfter = 2;
            style.ParagraphFormat.SpaceBefore = 5;

            Style? style100 = doc.Styles.AddStyle(Style_HeadingTitle1, "Heading3");
            style100.Font.Size = 12;
            style100.ParagraphFormat.LeftIndent = "2cm";
            style100.Font.Bold = false;
            style100.ParagraphFormat.SpaceBefore = 1;

            Style? style101 = doc.Styles.AddStyle(Style_HeadingTitle2, "Heading4");
            style101.Font.Size = 11;
            style101.Font.Bold = false;
            style101.Font.Italic = true;
            style101.ParagraphFormat.LeftIndent = "2.5cm";

            Style? style102 = doc.Styles.AddStyle(Style_HeadingTitle3, "Heading3");
            style102.Font.Size = 12;
            style102.ParagraphFormat.LeftIndent = "2cm";
            style102.Font.Bold = true;


            style = doc.Styles["Footer"];
            style.ParagraphFormat.Font.Color = MigraDocColor.FromCmyk(0, 0, 0, 87);
            // A right-aligned tab stop at 16 cm in the footer style; the derived Footer1 style
            // inherits it.
            style.ParagraphFormat.AddTabStop("16cm", TabAlignment.Right);

            Style? style200 = doc.Styles.AddStyle(Style_Footer1, "Footer");
            style200.ParagraphFormat.Font.Size = 8;
            style200.ParagraphFormat.Font.Bold = false;

            Style? header = doc.Styles.AddStyle(Style_Header1, "Header");
            header.ParagraphFormat.AddTabStop("16cm", TabAlignment.Right);
            header.ParagraphFormat.Font.Size = 8;

            Style? header101 = doc.Styles.AddStyle(Style_Header2, "Header");
            header101.ParagraphFormat.Font.Italic = true;
            header101.ParagraphFormat.Font.Size = 10;

            // The four TOC styles share a right tab at 16 cm with a dotted leader, so the "\t"
            // written by CreateHyperlink pulls the page number to the right edge with dots before
            // it. Only the left indent differs between levels: 0, 0.5, 0.75 and 1 cm.
            Style? toc = doc.Styles.AddStyle(Style_TOC, "Normal");
            toc.ParagraphFormat.AddTabStop("16cm", TabAlignment.Right, TabLeader.Dots);

            Style? toc1 = doc.Styles.AddStyle(Style_TOC2, "Normal");
            toc1.ParagraphFormat.AddTabStop("16cm", TabAlignment.Right, TabLeader.Dots);
            toc1.ParagraphFormat.LeftIndent = "0.5cm";

            Style? toc2 = doc.Styles.AddStyle(Style_TOC3, "Normal");
            toc2.ParagraphFormat.AddTabStop("16cm", TabAlignment.Right, TabLeader.Dots);
            toc2.ParagraphFormat.LeftIndent = "0.75cm";

            Style? toc3 = doc.Styles.AddStyle(Style_TOC4, "Normal");
            toc3.ParagraphFormat.AddTabStop("16cm", TabAlignment.Right, TabLeader.Dots);
            toc3.ParagraphFormat.LeftIndent = "1cm";

            Style? Style_FC_ = doc.Styles.AddStyle(Style_FC, "Normal");
            Style_FC_.ParagraphFormat.LeftIndent = "1.5cm";
            Style_FC_.ParagraphFormat.SpaceAfter = 5;

            Style? Style_FC2_ = doc.Styles.AddStyle(Style_FC2, "Normal");
            Style_FC2_.ParagraphFormat.LeftIndent = "2cm";
            Style_FC2_.ParagraphFormat.SpaceAfter = 5;

            Style? Style_FC3_ = doc.Styles.AddStyle(Style_FC3, "Normal");
            Style_FC3_.ParagraphFormat.LeftIndent = "2.5cm";
            Style_FC3_.ParagraphFormat.SpaceAfter = 5;

            Style? Style_FC4_ = doc.Styles.AddStyle(Style_FC4, "Normal");
            Style_FC4_.ParagraphFormat.LeftIndent = "2.75cm";
            Style_FC4_.ParagraphFormat.SpaceAfter = 5;

            // The three Unicode styles switch only the font to a symbol face. Two of them also add
            // a left indent to match the FC levels.
            Style? Style_Unicode_FC1_ = doc.Styles.AddStyle(Style_Unicode_FC1, "Normal");
            Style_Unicode_FC1_.Font.Name = "Segoe UI Symbol";

            Style? Style_Unicode_FC2_ = doc.Styles.AddStyle(Style_Unicode_FC2, "Normal");
            Style_Unicode_FC2_.ParagraphFormat.LeftIndent = "2.75cm";
            Style_Unicode_FC2_.Font.Name = "Segoe UI Symbol";

            Style? Style_Unicode_FC3_ = doc.Styles.AddStyle(Style_Unicode_FC3, "Normal");
            Style_Unicode_FC3_.ParagraphFormat.LeftIndent = "1.5cm";
            Style_Unicode_FC3_.Font.Name = "Segoe UI Symbol";

        }

        static private void DefineCover(Document doc)
        {
            Section section = doc.AddSection();

            // Cover title combining the product name with the running software version reported by
            // DR60Utility.
            section.AddParagraph($"DR60 Configurator {DR60Utility.GetSoftwareVersion()}", Style_CoverTitle);

            section.AddParagraph($"{Resources.Configuration_Version} {configVersion}", Style_CoverSubTitle);
            

            // The date uses the current UI culture's short pattern, and the time is always 24-hour
            // HH:mm regardless of culture.
            Paragraph paragraph = section.AddParagraph($"{Resources.Date}: {DateTime.Now.ToString(CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern)} - {DateTime.Now.ToString("HH:mm")}");
            paragraph.Format.Alignment = ParagraphAlignment.Right;

            DefineHeaderFooterFirstPage(section);

        }
        /// <summary>
        /// Writes one TOC entry per page title, then nested entries for section subtitles and for
        /// field-group titles. Field titles styled HeadingTitle2 are left out, so italic
        /// sub-headings stay in the body only.
        /// </summary>
        private static void DefineContents(Document document, Dictionary<string, List<PDFSection>> contents)
        {
            Section? section = document.AddSection();
            Paragraph? paragraph1 = section.AddParagraph(Resources.Contents.ToUpper(), "Heading1");
            // Bookmarks the contents heading under its upper-cased localized name, so it can be a
            // link target like the other headings.
            paragraph1.AddBookmark(Resources.Contents.ToUpper());

            foreach (KeyValuePair<string, List<PDFSection>> content in contents)
            {

                Paragraph? paragraph = section.AddParagraph();
                paragraph.Style = Style_TOC;
                CreateHyperlink(paragraph, content.Key);

                foreach (PDFSection pdf in content.Value)
                {
                    if (!string.IsNullOrEmpty(pdf.Subtitle))
                    {
                        Paragraph? paragraph2 = section.AddParagraph();
                        paragraph2.Style = Style_TOC2;
                        CreateHyperlink(paragraph2, pdf.Subtitle);
                    }


                    if (pdf.Fields != null && pdf.Fields.Count > 0)
                    {
                        foreach (PDFFields fields in pdf.Fields)
                        {
                            if (!string.IsNullOrEmpty(fields.TitleFields) && fields.StyleTitleFields != Style_HeadingTitle2)
                            {
                                Paragraph? paragraph3 = section.AddParagraph();
                                paragraph3.Style = Style_TOC3;
                                CreateHyperlink(paragraph3, fields.TitleFields);
                            }
                        }
                    }


                }
            }


        }

        /// <summary>
        /// Links to a bookmark named exactly like the visible text. The text is followed by a tab,
        /// and the page-number field reads the page of that same bookmark. A text with no matching
        /// bookmark in the document gets a link with no target page.
        /// </summary>
        private static MigraDocCore.DocumentObjectModel.Hyperlink CreateHyperlink(MigraDocCore.DocumentObjectModel.Paragraph paragraph, string text)
        {
            MigraDocCore.DocumentObjectModel.Hyperlink? hyperlink = paragraph.AddHyperlink(text);
            hyperlink.AddText(text + "\t");
            hyperlink.AddPageRefField(text);
            return hyperlink;
        }

        private static void DefineHeaderFooter(Document document)
        {
            try
            {
                Section? section = document.LastSection;

                // With odd/even headers enabled, both the primary (odd) and even-page containers
                // are filled with identical content, so every page shows the same header and
                // footer.
                section.PageSetup.OddAndEvenPagesHeaderFooter = true;

                Paragraph header = new Paragraph();
                header.Style = Style_Header1;
                header.AddText("Reason DR60 Digital Record");

                section.Headers.Primary.Add(header);
                // The even-page header gets its own clone, so the two containers never share one
                // paragraph object.
                section.Headers.EvenPage.Add(header.Clone());


                Paragraph footer = new Paragraph();
                footer.AddFormattedText(CopyrightText, Style_Footer1);
                footer.AddLineBreak();

                footer.AddFormattedText($"DR60 Configurator {DR60Utility.GetSoftwareVersion()}", Style_Footer1);
                footer.AddTab();

                footer.AddPageField();

                section.Footers.Primary.Add(footer);
                section.Footers.EvenPage.Add(footer.Clone());

            }
            catch (Exception ex)
            {
                logger.ErrorException("Error define header and footer in PDF file", ex);
            }

        }

        private static void DefineHeaderFooterFirstPage(Section section)
        {
            try
            {
                // Only the footer is populated for the cover page.
                Paragraph header = new Paragraph();
                header.Style = Style_Header1;

                header = new Paragraph();
                header.AddFormattedText(CopyrightText, Style_Footer1);
                header.AddLineBreak();
                header.AddFormattedText(Resources.GE_is_a_trademark_of_GarteDex_Company_and_is_used_under_trademark_license, Style_Footer1);

                // Attached to the cover section's primary footer, so only the cover pages show the
                // trademark line instead of the running footer.
                section.Footers.Primary.Add(header);
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error define header and footer in PDF file", ex);
            }

        }
        private static void DefineTitleContent(Document document, PDFPage pdfPage)
        {
            try
            {
                if (!string.IsNullOrEmpty(pdfPage.TitlePage))
                {
                    MigraDocCore.DocumentObjectModel.Section section;
                    // Orientation of the title follows the page's first section, so a landscape
                    // first section shares the title's landscape section. An empty SectionPage
                    // makes First() throw, which is caught and logged, and no title is written for
                    // that page.
                    if (pdfPage.SectionPage.First().IsHorizontal)
                    {
                        section = SetHorizontalOrientation(document);
                    }
                    else
                    {
                        section = SetVerticalOrientation(document);
                    }
                    //Title
                    Paragraph? header = section.AddParagraph(pdfPage.TitlePage, "Heading1");
                    // Bookmark name equals the title text; this is the target for the TOC
                    // hyperlink created from the same string in DefineContents.
                    header.AddBookmark(pdfPage.TitlePage);
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error define title content in PDF file", ex);
            }
        }
        private static void DefinePageContent(Document document, string subTitle, string subTitleContent, List<PDFFields> fields, bool isPageBreak = false, bool addSpaceAfter = false, bool isHorizontal = false, bool isFirstSection = false)
        {
            try
            {
                Section section;
                if (isHorizontal)
                {
                    section = SetHorizontalOrientation(document, isFirstSection);
                }
                else
                {
                    section = SetVerticalOrientation(document);
                }
                // A page break is added only for later sections that ask for one. The first
                // section always follows its title directly.
                if (!isFirstSection && isPageBreak)
                {
                    section.AddPageBreak();
                }

                if (!string.IsNullOrEmpty(subTitle))
                {
                    Paragraph paragraph2 = section.AddParagraph();
                    paragraph2.AddText(subTitle);
                    paragraph2.Style = Style_Heading2;

                    // Subtitle bookmarks match the second-level TOC entries created in
                    // DefineContents.
                    paragraph2.AddBookmark(subTitle);
                }

                if (!string.IsNullOrEmpty(subTitleContent))
                {
                    Paragraph paragraph3 = section.AddParagraph();
                    paragraph3.AddText(subTitleContent);
                    paragraph3.Style = Style_Heading3;

                    paragraph3.AddBookmark(subTitleContent);
                }



                if (fields != null && fields.Count > 0)
                {
                    foreach (PDFFields fieldsList in fields)
                    {
                        // Each field group is drawn in one of three ways, checked in this order: a
                        // table (IsTable), a coloured matrix (IsMatrix), or plain text lines.
                        // IsTable wins when both flags are set.
                        if (fieldsList.IsTable)
                        {
                            DefineTableContent(document, section, fieldsList);
                            if (!string.IsNullOrEmpty(fieldsList.TitleFields))
                            {
                                // An empty paragraph placed after the table carries the bookmark
                                // for the group title, so the TOC entry for a table points to the
                                // position just below it.
                                Paragraph? paragraph = section.AddParagraph();

                                paragraph.Style = fieldsList.StyleTitleFields ?? Style_Heading3;

                                paragraph.AddBookmark(fieldsList.TitleFields);
                            }

                            // Empty paragraph used as vertical spacing after the table.
                            section.AddParagraph();
                        }
                        else if (fieldsList.IsMatrix)
                        {
                            DefineMatrixContent(document, fieldsList);
                            section.AddParagraph();
                        }
                        else
                        {
                            string stylePoint = Style_FC;
                            // Usable line width in points from the default page setup, not from
                            // the current A3 section's setup. It is later reduced by each style's
                            // left indent.
                            double widthPage = (float)document.DefaultPageSetup.PageWidth - (float)document.DefaultPageSetup.LeftMargin - (float)document.DefaultPageSetup.RightMargin;

                            if (!string.IsNullOrEmpty(fieldsList.TitleFields))
                            {
                                Paragraph paragraph4 = section.AddParagraph();
                                paragraph4.Style = fieldsList.StyleTitleFields ?? Style_Heading3;

                                // Example: with widthPage 500 pt and a style indented 2 cm (about
                                // 56.7 pt), the title may be about 443.3 pt wide before MakeFit
                                // breaks it.
                                double adjustWidthPage = widthPage - document.Styles[paragraph4.Style].ParagraphFormat.LeftIndent.Point;

                                paragraph4.AddText(AdjustIfTooWideToFitIn(document, (Unit)adjustWidthPage, fieldsList.TitleFields, paragraph4.Style));


                                stylePoint = Style_FC2;

                                paragraph4.AddBookmark(fieldsList.TitleFields);
                            }

                            if (fieldsList.TextFields != null)
                            {
                                // TextFields entries are key/value pairs, each drawn as a bold
                                // "key: " followed by its value, in StyleTextFields or FC2 when
                                // that is null.
                                stylePoint = fieldsList.StyleTextFields ?? Style_FC2;

                                for (int i = 0; i < fieldsList.TextFields.Count; i++)
                                {

                                    AddTextItem(document, fieldsList.TextFields.ElementAt(i).Key, stylePoint, widthPage, fieldsList.TextFields.ElementAt(i).Value);
                                }

                            }
                            if (fieldsList.ValueFields != null)
                            {
                                stylePoint = fieldsList.StyleValueFields ?? Style_FC2;

                                foreach (string valueField in fieldsList.ValueFields)
                                {
                                    // ValueFields are single strings with no label. Their style
                                    // falls back to FC2 when StyleValueFields is null.
                                    AddTextItem(document, valueField, fieldsList.StyleValueFields ?? stylePoint, widthPage);
                                }
                            }
                        }

                        // Extra 10 pt spacing goes on the section's last paragraph after each
                        // field group when the section requests it.
                        if (addSpaceAfter && section.LastParagraph != null)
                            section.LastParagraph.Format.SpaceAfter = 10;
                    }

                }

            }
            catch (Exception ex)
            {
                logger.ErrorException("Error define page content in PDF file", ex);
            }

        }

        /// <summary>
        /// Draws an optional title paragraph, a blank line, then a bordered table. It has one
        /// column per header entry, a grey bold header row, and one row per entry in Rows.
        /// </summary>
        private static void DefineTableContent(Document document, Section section, PDFFields fields)
        {
            try
            {
                // Title
                Dictionary<string, string> texts = fields.TextFields;
                if (fields.TitleFields != null)
                    section.AddParagraph(fields.TitleFields, fields.StyleTitleFields);

                section.AddParagraph();

                // Table
                MigraDocCore.DocumentObjectModel.Tables.Table table = section.AddTable();
                table.Borders.Width = 0.5;
                if (!string.IsNullOrEmpty(fields.LeftIndentTable))
                    table.Rows.LeftIndent = (Unit)fields.LeftIndentTable;

                for (int i = 0; i < fields.HeaderFields.Count; i++)
                {
                    Unit width = Unit.FromCentimeter(4);

                    // SizeColumn gives widths in centimetres by column index and needs at least
                    // one entry per header. Without it, every column is 4 cm.
                    if (fields.SizeColumn != null)
                        width = Unit.FromCentimeter(fields.SizeColumn[i]);

                    table.AddColumn(width).Format.Alignment = ParagraphAlignment.Center;
                }

                // First line header field
                MigraDocCore.DocumentObjectModel.Tables.Row row = table.AddRow();
                row.Shading.Color = MigraDocColor.FromCmyk(0, 0, 0, 17);
                row.Format.Font.Bold = true;
                for (int i = 0; i < fields.HeaderFields.Count; i++)
                {
                    MigraDocCore.DocumentObjectModel.Tables.Cell cell = row.Cells[i];
                    cell.AddParagraph(fields.HeaderFields[i]);
                }

                // Line field
                foreach (List<string> adress in fields.Rows)
                {
                    row = table.AddRow();


                    // Each data row fills cells by index. A row longer than HeaderFields makes
                    // Cells[i] throw; the exception is caught below and the rest of the table is
                    // not drawn.
                    for (int i = 0; i < adress.Count; i++)
                    {
                        MigraDocCore.DocumentObjectModel.Tables.Cell cell2 = row.Cells[i];

                        cell2.VerticalAlignment = MigraDocVerticalAlignment.Center;

                        // Only the column indexes listed in ColumnHasUnicode get the symbol font,
                        // and only when HasUnicodeHex is set.
                        if (fields.HasUnicodeHex && fields.ColumnHasUnicode != null && fields.ColumnHasUnicode.Contains(i))
                        {
                            cell2.Format.Font.ApplyFont(new MigraDocCore.DocumentObjectModel.Font("Segoe UI Symbol"));
                        }

                        cell2.Format.Alignment = ParagraphAlignment.Center;


                        // Cell text is wrapped to the column width minus 5 pt, measured with the
                        // Normal font. Example: a 4 cm column is about 113.4 pt, so text breaks at
                        // about 108.4 pt.
                        cell2.AddParagraph(AdjustIfTooWideToFitIn(document, (Unit)((float)table.Columns[i].Width - 5), adress[i], "Normal"));


                    }
                }



            }
            catch (Exception ex)
            {
                logger.ErrorException("Error define table content in PDF file", ex);
            }


        }


        /// <summary>
        /// Returns the current landscape section only for a page's first section. Every other call
        /// adds a new A3 landscape section whose page setup is a fresh clone of the document
        /// default.
        /// </summary>
        private static MigraDocCore.DocumentObjectModel.Section SetHorizontalOrientation(Document document, bool isFirstSection = false)
        {
            if (isFirstSection && document.LastSection.PageSetup.Orientation == Orientation.Landscape)
                return document.LastSection;

            MigraDocCore.DocumentObjectModel.Section? newSection = document.AddSection();

            newSection.PageSetup = document.DefaultPageSetup.Clone();

            newSection.PageSetup.PageFormat = PageFormat.A3;
            newSection.PageSetup.Orientation = Orientation.Landscape;
            return newSection;
        }
        private static MigraDocCore.DocumentObjectModel.Section SetVerticalOrientation(Document document)
        {
            // A portrait last section is reused, so consecutive portrait content shares one
            // section. Switching back from landscape opens a new A3 portrait section.
            if (document.LastSection.PageSetup.Orientation == Orientation.Portrait)
                return document.LastSection;

            MigraDocCore.DocumentObjectModel.Section? section = document.AddSection();

            section.PageSetup = document.DefaultPageSetup.Clone();

            section.PageSetup.PageFormat = PageFormat.A3;
            section.PageSetup.Orientation = Orientation.Portrait;
            return section;
        }

        /// <summary>
        /// Returns the text with '\r' characters inserted wherever MakeFit split it, or an empty
        /// string for null or empty input, so MakeFit never sees an empty text.
        /// </summary>
        private static string AdjustIfTooWideToFitIn(Document document, Unit widthText, string text, string style)
        {
            if (!string.IsNullOrEmpty(text))
            {
                StringBuilder builder = new StringBuilder(text);
                string adjusted = MakeFit(document, text, widthText, style);
                builder.Replace(text, adjusted);
                return builder.ToString();
            }
            else
                return string.Empty;
        }

        private static bool TooWide(Document document, string word, Unit width, string style)
        {
            // Measures in points with a cloned copy of the named style's font through a throwaway
            // PdfSharpCore measure context, and reports whether the string is wider than the given
            // width in points.
            return (new TextMeasurement(PdfSharpCore.Drawing.XGraphics.CreateMeasureContext(new PdfSharpCore.Drawing.XSize(2000, 2000), PdfSharpCore.Drawing.XGraphicsUnit.Point, PdfSharpCore.Drawing.XPageDirection.Downwards), document.Styles[style].Font.Clone()).MeasureString(word).Width > (float)width);
        }


        /// <summary>
        /// Greedy per-character wrap: letters are added while the line still fits, and when one
        /// more letter would overflow, the line is closed with '\r' and a new line starts with that
        /// letter. Example: if three letters fit, "ABCDEFG" becomes "ABC\rDEF\rG". Each letter
        /// costs one TooWide measurement.
        /// </summary>
        private static string MakeFit(Document document, string word, Unit width, string style)
        {
            StringBuilder resultBuilder = new StringBuilder();
            string resultString = string.Empty;
            string resultText = word;
            foreach (char letter in resultText)
            {
                if (TooWide(document, resultString + letter, width, style))
                {
                    resultBuilder.Append(resultString);
                    resultBuilder.Append('\r');
                    resultString = letter.ToString();
                }
                else
                    resultString += letter;
            }

            resultBuilder.Append(resultString);

            return resultBuilder.ToString();
        }

        /// <summary>
        /// Draws a grid: a 12 cm label column, then NumberOfColumns columns of 5 mm each. A bold
        /// header spans those narrow columns, a second row shows RowHeader and the numbers 1..N,
        /// and each later TextFields entry becomes a row with shaded cells. A missing or
        /// non-numeric key throws, and the exception is caught and logged.
        /// </summary>
        private static void DefineMatrixContent(Document document, PDFFields fields)
        {
            try
            {
                Dictionary<string, string> texts = fields.TextFields;

                // Adds the table to the document's last section, which is the section
                // DefinePageContent just chose or created.
                MigraDocCore.DocumentObjectModel.Tables.Table table = document.LastSection.AddTable();


                table.Borders.Width = 0.5;
                table.Rows.LeftIndent = "1cm";

                table.AddColumn(Unit.FromCentimeter(12)).Format.Alignment = ParagraphAlignment.Center;

                int numberOfTextReceiverIn = Convert.ToInt32(texts["NumberOfColumns"]);
                for (int i = 0; i < numberOfTextReceiverIn; i++)
                {
                    MigraDocCore.DocumentObjectModel.Tables.Column? column = table.AddColumn(Unit.FromMillimeter(5));
                    column.Format.Alignment = ParagraphAlignment.Center;
                    column.Format.Font.Size = 10;
                }


                MigraDocCore.DocumentObjectModel.Tables.Row row = table.AddRow();
                row.Format.Font.Bold = true;
                MigraDocCore.DocumentObjectModel.Tables.Cell cell = row.Cells[1];
                cell.AddParagraph(texts["ColumnHeader"]);
                // Merges the header cell to the right across all N narrow columns. Example: N = 8
                // gives MergeRight = 7.
                cell.MergeRight = numberOfTextReceiverIn - 1;


                row = table.AddRow();
                MigraDocCore.DocumentObjectModel.Tables.Cell cell2 = row.Cells[0];
                cell2.AddParagraph(texts["RowHeader"]);
                cell2.Format.Font.Bold = true;

                for (int i = 1; i <= numberOfTextReceiverIn; i++)
                {
                    row.Cells[i].AddParagraph(i.ToString());
                }


                // The first three TextFields entries in enumeration order are taken to be the
                // three setting keys. Every later entry's key becomes a row label, and its value
                // is a ';'-separated list of column indices.
                for (int i = 3; i < texts.Count; i++)
                {
                    row = table.AddRow();

                    row.Cells[0].AddParagraph(texts.ElementAt(i).Key);

                    string params2 = texts.ElementAt(i).Value;
                    if (params2 != null)
                    {
                        string[] rows = (string[])params2.Split(';');

                        for (int j = 0; j < numberOfTextReceiverIn; j++)
                        {
                            // Indices in the value are zero-based while the labels are one-based.
                            // Example: with N = 4, "0;2" shades the cells under labels 1 and 3. A
                            // null value leaves the row unshaded.
                            if (rows.Contains(j.ToString()))
                                row.Cells[j + 1].Shading.Color = MigraDocColor.FromCmyk(100, 55, 0, 0);
                        }
                    }
                }



            }
            catch (Exception ex)
            {
                logger.ErrorException("Error define matrix content in PDF file", ex);
            }


        }


        /// <summary>
        /// Appends a paragraph to the document's last section and wraps the text to the page width
        /// minus the style's indent, measured with the Normal font. A line break follows each item.
        /// </summary>
        private static void AddTextItem(Document document, string text, string style, double widthPage, string valueText = null)
        {
            try
            {
                Paragraph paragraph = document.LastSection.AddParagraph();
                paragraph.Style = style;

                double adjustWidthPage = widthPage - document.Styles[style].ParagraphFormat.LeftIndent.Point;

                if (valueText != null)
                {

                    paragraph.AddFormattedText($"{text}: ", TextFormat.Bold);
                    // The whole "text: value" string is wrapped 10 pt narrower so the bold label
                    // counts toward the first line's width. The label part (text.Length + 2
                    // characters) is then cut off, since it was already written in bold.
                    paragraph.AddText(AdjustIfTooWideToFitIn(document, (Unit)(adjustWidthPage - 10), $"{text}: {valueText}", "Normal").Substring(text.Length + 2));
                }
                else
                    paragraph.AddText(AdjustIfTooWideToFitIn(document, (Unit)adjustWidthPage, text, "Normal"));

                paragraph.AddLineBreak();
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error add text item in PDF file", ex);
            }
        }

        /// <summary>
        /// Wraps a single section in a new page with the given title and appends it to the caller's
        /// list; the section's own flags are left as set.
        /// </summary>
        public bool AddContent(List<PDFPage> pdfPage, string title, PDFSection section)
        {
            try
            {

                PDFPage page = new PDFPage();
                page.TitlePage = title;
                page.SectionPage = new List<PDFSection>();
                page.SectionPage.Add(section);


                pdfPage.Add(page);

                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Wraps several sections in one new titled page. Each section is changed in place to break
        /// the page and add trailing space, so every section after the first starts a new page.
        /// </summary>
        public bool AddContent(List<PDFPage> pdfPage, string title, List<PDFSection> sections)
        {
            try
            {

                PDFPage page = new PDFPage();
                page.TitlePage = title;

                page.SectionPage = new List<PDFSection>();

                foreach (PDFSection section in sections)
                {
                    section.AddSpaceAfter = true;
                    section.IsPageBreak = true;
                    page.SectionPage.Add(section);
                }

                pdfPage.Add(page);

                return true;
            }
            catch
            {
                return false;
            }
        }
        

    }

}
