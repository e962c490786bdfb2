/*
 * Wraps an attribute object whose type is known only at run time and reads its MetadataClassType
 * property through reflection.
 */
using System;
using System.Reflection;
using Newtonsoft.Json.Utilities;

namespace Newtonsoft.Json.Serialization
{
   internal class LateBoundMetadataTypeAttribute : IMetadataTypeAttribute
   {
      /// <summary>
      /// Static, so it is looked up once from the first wrapped attribute's type and then reused by
      /// every instance.
      /// </summary>
      private static PropertyInfo _metadataClassTypeProperty;
      private readonly object _attribute;

      public LateBoundMetadataTypeAttribute(object attribute)
      {
         _attribute = attribute;
      }
      
      public Type MetadataClassType
      {
         get
         {
            if (_metadataClassTypeProperty == null)
            {
               _metadataClassTypeProperty = _attribute.GetType().GetProperty("MetadataClassType");
            }

            // Reads the property from the wrapped attribute and casts the value to Type.
            return (Type)ReflectionUtils.GetMemberValue(_metadataClassTypeProperty, _attribute);
         }
      }
   }
}
