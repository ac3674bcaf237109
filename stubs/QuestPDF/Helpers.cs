// Part of the QuestPDF stand-in: see QuestPDF.cs.
namespace QuestPDF.Helpers;

public record PageSize(float Width, float Height);

public static class PageSizes
{
    public static readonly PageSize A4 = new(595.4f, 842f);
}

public static class Colors
{
    public const string White = "#FFFFFF";
    public static class Blue { public const string Medium = "#2196F3"; }
    public static class Grey
    {
        public const string Lighten3 = "#EEEEEE", Lighten2 = "#E0E0E0", Darken1 = "#757575", Darken2 = "#616161";
    }
}
