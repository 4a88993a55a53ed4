using System;
using System.Collections;
using System.ComponentModel;

namespace Dorvirel.ObjectEditorAttributes
{
    /// <summary>
    /// Specifies that this property can be filtered
    /// by what is set on the arg's
    /// FilterString property
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited=true)]
    internal class DynamicPropertyFilterAttribute : Attribute
    {
        string _propertyToCompare;
        string _filterString;

        public string PropertyToCompare
        {
            get {return _propertyToCompare;}
        }
        public string FilterString
        {
            get {return _filterString;}
        }

        public DynamicPropertyFilterAttribute(string propertyToCompare, string filterString)
        {
            this._propertyToCompare = propertyToCompare;
            this._filterString = filterString;
        }
    }

    /// <summary>
    /// Used to sort the properties of an object using the
    /// PropertyOrderAttribute on the property.
    /// </summary>
    public class PropertySorter: ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Properties with no PropertyOrderAttribute get order 0, so they sort before any
            // property with a positive order and are ordered by name among themselves.
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);
            ArrayList orderedProperties = new ArrayList();
            foreach (PropertyDescriptor pd in pdc)
            {
                // Test to see if PropertyDescriptor has a PropertyOrderAttribute.
                Attribute attribute = pd.Attributes[typeof(PropertyOrderAttribute)];
                if (attribute != null)
                {
                    PropertyOrderAttribute poa = (PropertyOrderAttribute)attribute;
                    orderedProperties.Add(new PropertyOrderPair(pd.Name, poa.Order));
                }
                else
                {
                    // Default order to zero
                    orderedProperties.Add(new PropertyOrderPair(pd.Name, 0));
                }
            }

            orderedProperties.Sort(); // sort by priority

            ArrayList propertyNames = new ArrayList();
            foreach (PropertyOrderPair pop in orderedProperties)
            {
                propertyNames.Add(pop.Name);
            }

            // Sorting by an explicit name list sets the display order in the grid.
            return pdc.Sort((string[])propertyNames.ToArray(typeof(string)));
        }
    }

        public class MyPropertySorter : ExpandableObjectConverter
        {
            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// Each property's order is its position in what TypeDescriptor returns, so the sort
            /// keeps that order and does not sort by name.
            /// </summary>
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);
                ArrayList orderedProperties = new ArrayList();
                int position = 0;
                foreach (PropertyDescriptor pd in pdc)
                {
                    orderedProperties.Add(new PropertyOrderPair(pd.Name, position));
                    position++;
                }

                orderedProperties.Sort(); // sort by priority

                ArrayList propertyNames = new ArrayList();
                foreach (PropertyOrderPair pop in orderedProperties)
                {
                    propertyNames.Add(pop.Name);
                }

                return pdc.Sort((string[])propertyNames.ToArray(typeof(string)));
            }
        }
}
