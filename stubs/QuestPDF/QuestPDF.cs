// Stand-in for the QuestPDF library, which the package registry here does not serve: only the members this
// project calls, writing through PdfPig. Draws each text as a line, at its size, bold for SemiBold; table cells
// side by side; header, footer and page number; a new page when full. Draws no borders, colours, paddings,
// alignment or spacing; a Row's items go one under another; no text wraps.
using QuestPDF.Elements;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace QuestPDF.Fluent;

public class TextSpanDescriptor(string text)
{
    internal readonly string Value = text; // null: the page number
    internal float? Size;
    internal bool Bold;
    public TextSpanDescriptor FontSize(float size) { Size = size; return this; }
    public TextSpanDescriptor SemiBold() { Bold = true; return this; }
    public TextSpanDescriptor FontColor(string color) => this;
}

public class TextDescriptor(List<TextSpanDescriptor> spans)
{
    public TextSpanDescriptor Span(string text) { var span = new TextSpanDescriptor(text); spans.Add(span); return span; }
    public TextSpanDescriptor CurrentPageNumber() => Span(null);
}

public class ColumnDescriptor(IContainer container)
{
    public void Spacing(float value) { }
    public IContainer Item() => container;
}

public class RowDescriptor(IContainer container)
{
    public IContainer RelativeItem() => container;
    public IContainer ConstantItem(float width) => container;
}

// Also serves as the descriptor of its columns and of its header.
public class TableDescriptor
{
    private readonly List<Line> _lines;
    private readonly List<float> _columns = new();
    private int _cells;

    internal TableDescriptor(List<Line> lines) => _lines = lines;

    public void ColumnsDefinition(Action<TableDescriptor> handler) => handler(this);
    public void RelativeColumn() => _columns.Add(0);
    public void ConstantColumn(float width) => _columns.Add(width);
    /// <summary>
    /// Header cells are added as ordinary rows here, so a table header prints only once, unlike
    /// QuestPDF, which repeats it on each page the table spans.
    /// </summary>
    public void Header(Action<TableDescriptor> handler) => handler(this);

    public IContainer Cell()
    {
        var index = _cells++ % _columns.Count;
        if (index == 0)
            _lines.Add(new Line(_columns, _columns.Select(_ => new List<TextSpanDescriptor>()).ToArray()));
        return new Container(_lines, _lines[^1].Cells[index]);
    }
}

public class PageDescriptor
{
    internal PageSize PageSize = PageSizes.A4;
    internal float MarginPoints;
    internal readonly TextStyle Style = new();
    internal readonly List<Line> HeaderLines = new(), ContentLines = new(), FooterLines = new();

    public void Size(PageSize size) => PageSize = size;
    public void Margin(float value, Unit unit) => MarginPoints = unit == Unit.Centimetre ? value * 28.3465f : value;
    public void PageColor(string color) { }
    /// <summary>
    /// The style the handler returns is discarded here, and the size takes effect only because
    /// FontSize changes Style in place; QuestPDF uses the returned style.
    /// </summary>
    public void DefaultTextStyle(Func<TextStyle, TextStyle> handler) => handler(Style);
    public IContainer Header() => new Container(HeaderLines);
    public IContainer Content() => new Container(ContentLines);
    public IContainer Footer() => new Container(FooterLines);
}

public class Document
{
    private readonly List<PageDescriptor> _pages = new();

    public static Document Create(Action<Document> handler)
    {
        var document = new Document();
        handler(document);
        return document;
    }

    public void Page(Action<PageDescriptor> handler)
    {
        _pages.Add(new PageDescriptor());
        handler(_pages[^1]);
    }

    public void GeneratePdf(string path)
    {
        using var builder = new PdfDocumentBuilder();
        var fonts = new[] { builder.AddStandard14Font(Standard14Font.Helvetica), builder.AddStandard14Font(Standard14Font.HelveticaBold) };
        var number = 0;
        foreach (var page in _pages)
        {
            PdfPageBuilder pdfPage = null;
            var size = page.PageSize;
            var margin = page.MarginPoints;
            var width = size.Width - 2 * margin;
            double y = 0;

            double Height(Line line) => 1.2 * line.Cells.SelectMany(c => c).Select(s => s.Size ?? page.Style.Size).DefaultIfEmpty(page.Style.Size).Max();
            var bottom = margin + page.FooterLines.Sum(Height);

            double Draw(Line line, double top)
            {
                var height = Height(line);
                var fixedWidth = line.Columns.Where(c => c > 0).Sum();
                var relative = line.Columns.Count(c => c == 0);
                double x = margin;
                for (var i = 0; i < line.Cells.Length; i++)
                {
                    var spanX = x;
                    foreach (var span in line.Cells[i])
                    {
                        var letters = pdfPage.AddText(span.Value ?? number.ToString(), span.Size ?? page.Style.Size,
                            new PdfPoint(spanX, top - height / 1.2), fonts[span.Bold ? 1 : 0]);
                        if (letters.Count > 0) spanX = letters[^1].EndBaseLine.X;
                    }
                    x += line.Columns[i] > 0 ? line.Columns[i] : (width - fixedWidth) / relative;
                }
                return top - height;
            }

            void NewPage()
            {
                pdfPage = builder.AddPage(size.Width, size.Height);
                number++;
                y = size.Height - margin;
                foreach (var line in page.HeaderLines) y = Draw(line, y);
                var footerTop = bottom;
                foreach (var line in page.FooterLines) footerTop = Draw(line, footerTop);
            }

            NewPage();
            foreach (var line in page.ContentLines)
            {
                if (y - Height(line) < bottom) NewPage();
                y = Draw(line, y);
            }
        }
        File.WriteAllBytes(path, builder.Build());
    }
}
