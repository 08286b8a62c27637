/*
 * Holds a BSON ObjectId, rejecting a null array or any array whose length is not exactly 12 bytes,
 * and keeps the array reference it is given.
 */
using System;
using Newtonsoft.Json;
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
                throw new ArgumentException("An ObjectId must be 12 bytes", "value");

            Value = value;
        }
    }
}
