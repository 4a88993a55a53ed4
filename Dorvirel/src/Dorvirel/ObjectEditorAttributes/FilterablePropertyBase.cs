namespace Dorvirel.ObjectEditorAttributes
{
    /// <summary>
    /// Common base of the objects that are edited in a PropertyGrid; the order of their properties
    /// comes from the PropertySorter type converter and PropertyOrderAttribute.
    /// </summary>
    public class FilterablePropertyBase
    {
    }
}
