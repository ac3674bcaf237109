/*
 * Lays out a printable assembly parts list with QuestPDF from one AssemblyPartsDocumentModel. The
 * caller fills the model's part and document rows, then passes the same instance to
 * AssemblyPartsHeaderComponent for the title band and to AssemblyPartsComponent for the body
 * tables, and neither component changes it. Text passes through AsmPdf.Dash, so a blank value
 * prints as a dash, except the needed quantity, which stays empty. The drawings table appears only
 * when at least one document row exists.
 */
using QuestPDF.Elements;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace MES.Framework.API.Components;

// View model for the Assembly Parts printable list
public class AssemblyPartRow
{
    public string PartName { get; set; }
    public string Description { get; set; }
    public string BinName { get; set; }
    /// <summary>
    /// Preformatted stock count shown in the Qty column, where a null or whitespace value prints as
    /// a dash.
    /// </summary>
    public string OnHand { get; set; }
    /// <summary>
    /// Preformatted needed quantity that bypasses Dash, so null or whitespace leaves the Qty Needed
    /// cell blank rather than showing a dash.
    /// </summary>
    public string Quantity { get; set; }
}

public class AssemblyDocumentRow
{
    public string DocumentName { get; set; }
    public string Title { get; set; }
}

public class AssemblyPartsDocumentModel
{
    public string AssemblyName { get; set; }
    public string OwnerAssetName { get; set; }
    public string OwnerAssetPath { get; set; }

    /// <summary>
    /// Both lists start empty rather than null, so the components can read Count without a null
    /// check, and assigning null would make them throw.
    /// </summary>
    public List<AssemblyPartRow> Parts { get; set; } = new();
    public List<AssemblyDocumentRow> Documents { get; set; } = new();
}

// Consistent blank placeholder for missing values
internal static class AsmPdf
{
    /// <summary>
    /// Null, empty and whitespace-only values all map to "-" and anything else is returned
    /// unchanged, e.g. "B-12" stays "B-12" while "  " becomes "-".
    /// </summary>
    public static string Dash(string value) => string.IsNullOrWhiteSpace(value) ? "-" : value;
}

// Header band
public class AssemblyPartsHeaderComponent : IComponent
{
    private readonly AssemblyPartsDocumentModel _model;

    public AssemblyPartsHeaderComponent(AssemblyPartsDocumentModel model) { _model = model; }

    public void Compose(IContainer container)
    {
        container.BorderBottom(2).BorderColor(Colors.Grey.Darken1).PaddingBottom(5).Row(row =>
        {
            row.RelativeItem().Column(c =>
            {
                c.Item().Text("TELBETEC CMMS  -  ASSEMBLY PARTS LIST").FontSize(9).FontColor(Colors.Grey.Darken1);
                c.Item().Text(AsmPdf.Dash(_model.AssemblyName)).FontSize(16).SemiBold();
                // The name is used only when the path is null, so an empty or whitespace path
                // still takes precedence and prints as a dash.
                c.Item().Text(AsmPdf.Dash(_model.OwnerAssetPath ?? _model.OwnerAssetName)).FontSize(9).FontColor(Colors.Grey.Darken2);
            });

            row.ConstantItem(110).AlignRight().Column(c =>
            {
                c.Item().AlignRight().Text($"{_model.Parts.Count} parts").FontSize(12).SemiBold();
                // The drawings count line is left out when there are no documents, just as the
                // body skips the drawings table in that case.
                if (_model.Documents.Count > 0)
                    c.Item().AlignRight().Text($"{_model.Documents.Count} drawings").FontSize(9).FontColor(Colors.Grey.Darken2);
            });
        });
    }
}

// Parts + documents tables
public class AssemblyPartsComponent : IComponent
{
    private readonly AssemblyPartsDocumentModel _model;

    public AssemblyPartsComponent(AssemblyPartsDocumentModel model) { _model = model; }

    public void Compose(IContainer container)
    {
        container.Column(column =>
        {
            // An empty parts list gets a sentence instead of a table, so no header row is printed
            // without rows under it.
            if (_model.Parts.Count == 0)
            {
                column.Item().PaddingTop(20).Text("This assembly has no parts yet.").FontSize(11).FontColor(Colors.Grey.Darken1);
            }
            else
            {
                column.Item().Element(PartsTable);
            }

            if (_model.Documents.Count > 0)
            {
                column.Item().PaddingTop(16).Text("DRAWINGS").FontSize(10).SemiBold().FontColor(Colors.Grey.Darken2);
                column.Item().PaddingTop(4).Element(DocumentsTable);
            }
        });
    }

    private void PartsTable(IContainer container)
    {
        container.Table(table =>
        {
            // Part, Bin, Qty and Qty Needed have fixed widths of 90, 55, 55 and 65, and
            // Description takes whatever width remains.
            table.ColumnsDefinition(columns =>
            {
                columns.ConstantColumn(90);
                columns.RelativeColumn();
                columns.ConstantColumn(55);
                columns.ConstantColumn(55);
                columns.ConstantColumn(65);
            });

            table.Header(header =>
            {
                HeaderCell(header.Cell(), "Part");
                HeaderCell(header.Cell(), "Description");
                HeaderCell(header.Cell(), "Bin");
                HeaderCell(header.Cell(), "Qty", alignRight: true);
                HeaderCell(header.Cell(), "Qty Needed", alignRight: true);
            });

            // Cells fill left to right and wrap after the fifth, so each part must add exactly
            // five cells in header order, or every later row shifts.
            foreach (var part in _model.Parts)
            {
                BodyCell(table.Cell(), AsmPdf.Dash(part.PartName));
                BodyCell(table.Cell(), AsmPdf.Dash(part.Description));
                BodyCell(table.Cell(), AsmPdf.Dash(part.BinName));
                BodyCell(table.Cell(), AsmPdf.Dash(part.OnHand), alignRight: true);
                // Qty Needed stays visually empty when no valid quantity exists.
                BodyCell(table.Cell(), part.Quantity, alignRight: true, bold: true);
            }
        });
    }

    private void DocumentsTable(IContainer container)
    {
        container.Table(table =>
        {
            table.ColumnsDefinition(columns =>
            {
                columns.ConstantColumn(120);
                columns.RelativeColumn();
            });

            table.Header(header =>
            {
                HeaderCell(header.Cell(), "Document");
                HeaderCell(header.Cell(), "Title");
            });

            foreach (var doc in _model.Documents)
            {
                BodyCell(table.Cell(), AsmPdf.Dash(doc.DocumentName));
                BodyCell(table.Cell(), AsmPdf.Dash(doc.Title));
            }
        });
    }

    private static void HeaderCell(IContainer cell, string text, bool alignRight = false)
    {
        var c = cell.Background(Colors.Grey.Lighten3).BorderBottom(1).BorderColor(Colors.Grey.Darken1).Padding(4);
        if (alignRight) c = c.AlignRight();
        c.Text(text).FontSize(9).SemiBold();
    }

    private static void BodyCell(IContainer cell, string text, bool alignRight = false, bool bold = false)
    {
        var c = cell.BorderBottom(1).BorderColor(Colors.Grey.Lighten2).Padding(4);
        if (alignRight) c = c.AlignRight();
        // The null coalesce covers values that skip Dash, such as Quantity, so a null becomes an
        // empty cell.
        var span = c.Text(text ?? string.Empty).FontSize(9);
        if (bold) span.SemiBold();
    }
}
