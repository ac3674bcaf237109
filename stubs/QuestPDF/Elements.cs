// Part of the QuestPDF stand-in: see QuestPDF.cs.
using QuestPDF.Fluent;
using QuestPDF.Infrastructure;

namespace QuestPDF.Elements;

// Cells side by side, in columns of a constant width, or 0 for an equal share of the rest.
internal record Line(List<float> Columns, List<TextSpanDescriptor>[] Cells);

// Writes each text as a new line, or into its table cell.
internal class Container(List<Line> lines, List<TextSpanDescriptor> cell = null) : IContainer
{
    private List<TextSpanDescriptor> Spans()
    {
        if (cell != null) return cell;
        var line = new Line(new List<float> { 0 }, new[] { new List<TextSpanDescriptor>() });
        lines.Add(line);
        return line.Cells[0];
    }

    public void Table(Action<TableDescriptor> handler) => handler(new TableDescriptor(lines));

    public TextSpanDescriptor Text(string text) => new TextDescriptor(Spans()).Span(text);

    public void Text(Action<TextDescriptor> handler) => handler(new TextDescriptor(Spans()));
}
