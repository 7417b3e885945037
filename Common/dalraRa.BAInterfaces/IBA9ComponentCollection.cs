using System.Collections.Generic;

namespace dalraRa.BAInterfaces
{
    /// <summary>
    /// An ordered list of components: the sub-components a component runs, or the chapters of a
    /// study book.
    /// </summary>
    public class IBA9ComponentCollection : List<IBA9Component>
    {
    }
}
