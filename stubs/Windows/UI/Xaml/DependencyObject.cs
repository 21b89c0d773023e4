// Stand-in for the Windows Runtime API: the dependency-property system of Windows.UI.Xaml.
using System;
using System.Collections.Generic;

namespace Windows.UI.Xaml
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return values.TryGetValue(dp, out value) ? value : dp.DefaultValue;
        }

        /// <summary>
        /// Calls the changed-callback when the value differs from the old one. Before the first set
        /// the old value is the metadata's default as given, so a default of UnsetValue makes the
        /// first set always call back.
        /// </summary>
        public void SetValue(DependencyProperty dp, object value)
        {
            object oldValue;
            if (!values.TryGetValue(dp, out oldValue))
            {
                oldValue = dp.Metadata != null ? dp.Metadata.DefaultValue : dp.DefaultValue;
            }
            values[dp] = value;
            if (!Equals(oldValue, value) && dp.Metadata != null && dp.Metadata.PropertyChangedCallback != null)
            {
                dp.Metadata.PropertyChangedCallback(this, new DependencyPropertyChangedEventArgs(value));
            }
        }
    }

    public sealed class DependencyProperty
    {
        public static readonly object UnsetValue = new object();

        private readonly Type propertyType;

        private DependencyProperty(Type propertyType, PropertyMetadata metadata)
        {
            this.propertyType = propertyType;
            Metadata = metadata;
        }

        internal PropertyMetadata Metadata { get; private set; }

        /// <summary>
        /// The metadata's default; with none, or UnsetValue, the property type's default.
        /// </summary>
        internal object DefaultValue
        {
            get
            {
                if (Metadata != null && Metadata.DefaultValue != UnsetValue)
                {
                    return Metadata.DefaultValue;
                }
                return propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null;
            }
        }

        /// <summary>
        /// Register and RegisterAttached ignore the name and owner type and keep only the property
        /// type and metadata, whereas Windows records them with the property.
        /// </summary>
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(propertyType, typeMetadata);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return new DependencyProperty(propertyType, defaultMetadata);
        }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) : this(defaultValue, null)
        {
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }

        public object DefaultValue { get; private set; }
        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    /// <summary>
    /// Only NewValue is carried here; the Windows class also gives OldValue and Property.
    /// </summary>
    public sealed class DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(object newValue)
        {
            NewValue = newValue;
        }

        public object NewValue { get; private set; }
    }
}
