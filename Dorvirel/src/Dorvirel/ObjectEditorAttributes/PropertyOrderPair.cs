using System;

namespace Dorvirel.ObjectEditorAttributes
{
    /// <summary>
    /// Used by the PropertySorter class to sort the
    /// properties of an object. Uses the PropertyOrderAttribute
    /// on the property to sort the list by order, then alphabetically.
    /// </summary>
    public class PropertyOrderPair: IComparable
    {
        private int _propOrder;
        private string _name;

        public string Name { get { return _name; } }
        public PropertyOrderPair(string name, int order)
        {
            _propOrder = order;
            _name = name;
        }
        /// <summary>
        /// Lower order comes first; equal orders fall back to string.Compare on the names, so ties
        /// are sorted by name under the current culture.
        /// </summary>
        public int CompareTo(object obj)
        {
            // obj must be a PropertyOrderPair; any other type makes the cast throw.
            int objOrder = ((PropertyOrderPair)obj)._propOrder;
            if (objOrder == this._propOrder)
            {
                string objName = ((PropertyOrderPair)obj)._name;
                return string.Compare(_name, objName);
            }
            else if (objOrder > this._propOrder)
                return -1;
            else
                return 1;
        }
    }
}
