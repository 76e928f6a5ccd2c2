// Owner: presentation
namespace LANROTOR
{
    // The enums the PowerPoint wrappers pass to the host and read back from it. The values are
    // the host's own constants, since the wrappers hand the numbers over as they are.

    /// <summary>The host's tri-state: true is -1, as COM reports it.</summary>
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0
    }

    /// <summary>The layout of a new slide.</summary>
    public enum Layout
    {
        Blank = 12
    }

    /// <summary>The direction of a text box's text.</summary>
    public enum TextOrientation
    {
        Horizontal = 1
    }

    /// <summary>The alignment of a paragraph.</summary>
    public enum Alignment
    {
        Left = 1,
        Center = 2,
        Right = 3
    }

    /// <summary>How text is anchored across its frame.</summary>
    public enum HorizontalAnchor
    {
        None = 1,
        Center = 2
    }

    /// <summary>How text is anchored down its frame.</summary>
    public enum VerticalAnchor
    {
        Top = 1,
        Middle = 3,
        Bottom = 4
    }

    /// <summary>The style of a line.</summary>
    public enum LineStyle
    {
        Single = 1
    }

    /// <summary>A border of a table cell.</summary>
    public enum BorderType
    {
        Top = 1,
        Left = 2,
        Bottom = 3,
        Right = 4
    }

    /// <summary>The kind of a fill.</summary>
    public enum FillType
    {
        Solid = 1,
        Patterned = 2,
        Gradient = 3,
        Textured = 4,
        Background = 5,
        Picture = 6
    }

    /// <summary>The direction of a gradient fill.</summary>
    public enum GradientType
    {
        Horizontal = 1,
        Vertical = 2
    }

    /// <summary>How shapes are spread.</summary>
    public enum Distribute
    {
        Horizontally = 0,
        Vertically = 1
    }

    /// <summary>A preset text effect (the first of the host's presets is 0).</summary>
    public enum TextEffect
    {
        Effect1 = 0
    }
}
