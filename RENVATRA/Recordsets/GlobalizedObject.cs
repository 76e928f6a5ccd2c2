using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using RENVATRA.ComponentModel;

namespace RENVATRA.Recordsets
{
    /// <summary>
    /// An object whose properties show in a property grid under localized names: the strings
    /// resource named after the class ("Namespace.Class.Strings") gives each property its display
    /// name ("prop"), category ("propCategory") and description ("propDescription"). A class
    /// without such a resource, or a property without an entry, keeps its own. The properties are
    /// listed by their PropertyOrderAttribute, unordered ones last.
    /// </summary>
    public abstract class GlobalizedObject : ICustomTypeDescriptor
    {
        /// <summary>
        /// Holds null for a type without a strings resource, so its lookup is not repeated. It is
        /// static and shared, hence the lock.
        /// </summary>
        private static readonly Dictionary<Type, ResourceManager> strings = new Dictionary<Type, ResourceManager>();

        private static ResourceManager GetStrings(Type type)
        {
            lock (strings)
            {
                ResourceManager manager;
                if (!strings.TryGetValue(type, out manager))
                {
                    // For RENVATRA.Recordsets.Foo the resource looked for is
                    // "RENVATRA.Recordsets.Foo.Strings.resources". A nested type's FullName holds
                    // '+'.
                    string name = type.FullName + ".Strings";
                    // The manifest is checked first because a ResourceManager without its resource
                    // throws MissingManifestResourceException on each GetString.
                    if (type.Assembly.GetManifestResourceInfo(name + ".resources") != null)
                        manager = new ResourceManager(name, type.Assembly);
                    strings[type] = manager;
                }
                return manager;
            }
        }

        private static int GetOrder(PropertyDescriptor property)
        {
            PropertyOrderAttribute order = (PropertyOrderAttribute)property.Attributes[typeof(PropertyOrderAttribute)];
            // Unordered properties get int.MaxValue, so they sort last. A property ordered
            // int.MaxValue ties with them.
            return order == null ? int.MaxValue : order.Order;
        }

        #region ICustomTypeDescriptor

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The true asks for the type's own reflected properties. Going through TypeDescriptor
            // without it would call this method again and never end.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(this, attributes, true);
            ResourceManager manager = GetStrings(this.GetType());
            List<PropertyDescriptor> globalized = new List<PropertyDescriptor>();
            // Every property is wrapped, even when manager is null; the wrapper then keeps the
            // base names.
            foreach (PropertyDescriptor property in properties)
                globalized.Add(new GlobalizedPropertyDescriptor(property, manager));
            // OrderBy is stable, so properties of the same order keep the order the type gives them.
            PropertyDescriptor[] sorted = globalized.OrderBy(GetOrder).ToArray();
            return new PropertyDescriptorCollection(sorted, true);
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return this.GetProperties(null);
        }

        /// <summary>
        /// Each of these passes true for the same reason as GetProperties: to get the default
        /// description and not loop back into this one.
        /// </summary>
        public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        public string GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        public string GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        public EventDescriptor GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
        public PropertyDescriptor GetDefaultProperty() { return TypeDescriptor.GetDefaultProperty(this, true); }
        public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
        public EventDescriptorCollection GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
        public EventDescriptorCollection GetEvents() { return TypeDescriptor.GetEvents(this, true); }
        /// <summary>
        /// The object owns all its properties, including those the wrapper describes.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd) { return this; }

        #endregion ICustomTypeDescriptor

        /// <summary>
        /// A property as the base describes it, but for the names the strings resource gives it.
        /// </summary>
        private sealed class GlobalizedPropertyDescriptor : PropertyDescriptor
        {
            private readonly PropertyDescriptor property;
            private readonly ResourceManager manager;

            /// <summary>
            /// The base copies name and attributes; the wrapped descriptor is kept for the names
            /// and values it still gives.
            /// </summary>
            public GlobalizedPropertyDescriptor(PropertyDescriptor property, ResourceManager manager)
                : base(property)
            {
                this.property = property;
                this.manager = manager;
            }

            private string GetString(string key, string defaultValue)
            {
                string value = this.manager == null ? null : this.manager.GetString(key);
                // An empty entry counts as missing, so a blank resource string never blanks out a
                // name. A property Title looks for "Title", "TitleCategory" and
                // "TitleDescription".
                return string.IsNullOrEmpty(value) ? defaultValue : value;
            }

            public override string DisplayName { get { return this.GetString(this.property.Name, this.property.DisplayName); } }
            public override string Category { get { return this.GetString(this.property.Name + "Category", this.property.Category); } }
            public override string Description { get { return this.GetString(this.property.Name + "Description", this.property.Description); } }

            public override Type ComponentType { get { return this.property.ComponentType; } }
            public override bool IsReadOnly { get { return this.property.IsReadOnly; } }
            public override Type PropertyType { get { return this.property.PropertyType; } }
            public override bool CanResetValue(object component) { return this.property.CanResetValue(component); }
            public override object GetValue(object component) { return this.property.GetValue(component); }
            public override void ResetValue(object component) { this.property.ResetValue(component); }
            public override void SetValue(object component, object value) { this.property.SetValue(component, value); }
            public override bool ShouldSerializeValue(object component) { return this.property.ShouldSerializeValue(component); }
        }
    }
}
