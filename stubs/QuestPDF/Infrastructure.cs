// Part of the QuestPDF stand-in: see QuestPDF.cs.
using QuestPDF.Fluent;

namespace QuestPDF.Infrastructure;

public enum Unit { Point, Centimetre }

public interface IComponent
{
    void Compose(IContainer container);
}

public class TextStyle
{
    internal float Size = 12;
    public TextStyle FontSize(float size) { Size = size; return this; }
}

public interface IContainer
{
    IContainer Border(float width) => this;
    IContainer BorderBottom(float width) => this;
    IContainer BorderColor(string color) => this;
    IContainer Background(string color) => this;
    IContainer Padding(float value) => this;
    IContainer PaddingTop(float value) => this;
    IContainer PaddingBottom(float value) => this;
    IContainer PaddingVertical(float value, Unit unit) => this;
    IContainer AlignCenter() => this;
    IContainer AlignMiddle() => this;
    IContainer AlignRight() => this;
    IContainer ShowOnce() => this;
    IContainer MinWidth(float value) => this;
    IContainer MinHeight(float value) => this;
    /// <summary>
    /// Cell positions given here are ignored, so cells fill a table in call order; QuestPDF places
    /// a cell at the row and column given.
    /// </summary>
    IContainer Row(uint row) => this;
    IContainer Column(uint column) => this;
    IContainer Element(Func<IContainer, IContainer> handler) => handler(this);
    void Element(Action<IContainer> handler) => handler(this);
    void Column(Action<ColumnDescriptor> handler) => handler(new ColumnDescriptor(this));
    void Row(Action<RowDescriptor> handler) => handler(new RowDescriptor(this));
    void Table(Action<TableDescriptor> handler);
    TextSpanDescriptor Text(string text);
    void Text(Action<TextDescriptor> handler);
}
