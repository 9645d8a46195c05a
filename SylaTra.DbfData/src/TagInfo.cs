using System;
namespace SylaTra.DbfData
{
  /// <summary>
  /// Describes one index order (tag): its name, key expression, FOR condition and direction.
  /// </summary>
  public class TagInfo
  {
    public TagInfo(string name, string expression, string forExpression, bool ascend)
    {
      Name = name;
      Expression = expression;
      ForExpression = forExpression;
      Ascend = ascend;
    }
    public string Name { get; set; }
    public string Expression { get; set; }
    public string ForExpression { get; set; }
    public bool Ascend { get; set; }

    public override string ToString()
    {
      return "Name='" + Name + "' Expression='" + Expression + "' For='" + ForExpression + "' Ascend=" + Ascend;
    }
    public TagInfo Clone()
    {
      return new TagInfo(Name, Expression, ForExpression, Ascend);
    }
    public bool Compare(TagInfo tag)
    {
      return TagInfo.Compare(this, tag);
    }
    /// <summary>
    /// Names match without regard to case; expressions must be the same text.
    /// </summary>
    public static bool Compare(TagInfo tagA, TagInfo tagB)
    {
      return string.Compare(tagA.Name, tagB.Name, StringComparison.OrdinalIgnoreCase) == 0
      && (tagA.Expression ?? "") == (tagB.Expression ?? "")
      && (tagA.ForExpression ?? "") == (tagB.ForExpression ?? "")
      && (tagA.Ascend == tagB.Ascend);
    }
  }
}
