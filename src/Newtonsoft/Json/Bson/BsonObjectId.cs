/*
 * Holds a BSON ObjectId and rejects any byte array that is not exactly 12 bytes long.
 */
using System;
using Newtonsoft.Json.Utilities;

namespace Newtonsoft.Json.Bson
{
   public class BsonObjectId
   {
      public byte[] Value { get; private set; }

      public BsonObjectId(byte[] value)
      {
         ValidationUtils.ArgumentNotNull(value, "value");
         if (value.Length != 12)
            throw new Exception("An ObjectId must be 12 bytes");

         // The array reference is stored as is, so later changes the caller makes to it show up in
         // Value.
         Value = value;
      }
   }
}
