using RENVATRA;
using System;
using System.Windows.Forms;

namespace LANROTOR.Recordsets
{
  /// <summary>
  /// Contains information if a property is changes and the propertychange event is raised.
  /// </summary>
  public class PropertyChangedEventArgs
  {
    /// <summary>
    /// Readonly, so the name is fixed once the constructor has run.
    /// </summary>
    public readonly String PropertyName;

    public PropertyChangedEventArgs(String property)
    {
      PropertyName = property;
    }
  }

  /// <summary>
  /// Contains information if a property is changes and the propertychange event is raised.
  /// </summary>
  public class NodePropertyChangedEventArgs
  {
    public readonly String PropertyName;
    public readonly INode Node;

    /// <summary>
    /// Both arguments are stored unchecked, so a listener may receive a null node or property name.
    /// </summary>
    public NodePropertyChangedEventArgs(INode node, String property)
    {
      Node = node;
      PropertyName = property;
    }
  }
}
