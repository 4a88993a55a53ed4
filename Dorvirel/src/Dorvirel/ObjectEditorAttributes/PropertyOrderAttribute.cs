using System;

namespace Dorvirel.ObjectEditorAttributes
{
	/// <summary>
	/// Use this class to set the order of the properties.
	/// <code>
	/// [TypeConverter(typeof(PropertySorter))]
	/// class SampleClass
	/// {
	///		[PropertyOrderAttribute(1)]
	///		public string PropertyA {get;}
	/// }
	/// </code>
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class PropertyOrderAttribute: Attribute
	{
		private int propOrder;

		/// <summary>
		/// The order value has no range check; negative values place a property before the default
		/// 0.
		/// </summary>
		public PropertyOrderAttribute(int order)
		{
			propOrder = order;
		}

		/// <summary>
		/// Gets the property order value.
		/// </summary>
		public int Order
		{
			get {return propOrder;}
		}
	}
}
