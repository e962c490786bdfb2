/*
 * Attribute carrying per-member JSON serialization overrides. Each setting is kept in a nullable
 * field, so an unset value can be told apart from one set explicitly to its default. Each getter
 * reports the library default when its field is unset. JsonIgnoreAttribute marks a member to leave
 * out of serialization.
 */
using System;

namespace Newtonsoft.Json
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter, AllowMultiple = false)]
    public sealed class JsonPropertyAttribute : Attribute
    {
        /// <summary>
        /// Internal, so the serializer can check HasValue and apply only the overrides that were
        /// actually set, instead of the getter defaults.
        /// </summary>
        internal NullValueHandling? _nullValueHandling;
        internal DefaultValueHandling? _defaultValueHandling;
        internal ReferenceLoopHandling? _referenceLoopHandling;
        internal ObjectCreationHandling? _objectCreationHandling;
        internal TypeNameHandling? _typeNameHandling;
        internal bool? _isReference;
        internal int? _order;

        public JsonPropertyAttribute()
        {
        }

        /// <summary>
        /// The ABTest classes use this form, for example to map ResponseStatus to "status".
        /// </summary>
        public JsonPropertyAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }

        public NullValueHandling NullValueHandling
        {
            get { return _nullValueHandling ?? NullValueHandling.Include; }
            set { _nullValueHandling = value; }
        }

        public DefaultValueHandling DefaultValueHandling
        {
            get { return _defaultValueHandling ?? DefaultValueHandling.Include; }
            set { _defaultValueHandling = value; }
        }

        public ReferenceLoopHandling ReferenceLoopHandling
        {
            get { return _referenceLoopHandling ?? ReferenceLoopHandling.Error; }
            set { _referenceLoopHandling = value; }
        }

        public ObjectCreationHandling ObjectCreationHandling
        {
            get { return _objectCreationHandling ?? ObjectCreationHandling.Auto; }
            set { _objectCreationHandling = value; }
        }

        public TypeNameHandling TypeNameHandling
        {
            get { return _typeNameHandling ?? TypeNameHandling.None; }
            set { _typeNameHandling = value; }
        }

        public bool IsReference
        {
            get { return _isReference ?? false; }
            set { _isReference = value; }
        }

        public int Order
        {
            get { return _order ?? 0; }
            set { _order = value; }
        }

        /// <summary>
        /// When set, replaces the member name as the JSON key.
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// Not nullable like the other settings, so an unset value is the enum's zero value.
        /// </summary>
        public Required Required { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class JsonIgnoreAttribute : Attribute
    {
        public JsonIgnoreAttribute()
        {
        }
    }
}
