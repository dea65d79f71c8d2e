/*
 * Stores System.Version values in MongoDB as strings and reads them back. DocHeader.Version is
 * bound to it through its BsonSerializer attribute.
 */
using System;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

namespace JALVITRA.Integration.Map.DI.v1.Serializers
{
    public sealed class VersionSerializer : SerializerBase<Version>
    {
        public override Version Deserialize(
            BsonDeserializationContext context,
            BsonDeserializationArgs args)
        {
            var type = context.Reader.GetCurrentBsonType();

            if (type == BsonType.Null)
            {
                // The null must be consumed from the reader before returning, or the next read
                // would start at the wrong position.
                context.Reader.ReadNull();
                return null;
            }

            if (type == BsonType.String)
            {
                var value = context.Reader.ReadString();
                // Blank strings also become null. Otherwise the text is parsed, so "1.2.3" yields
                // Version 1.2.3 and malformed text makes Version.Parse throw.
                return string.IsNullOrWhiteSpace(value)
                    ? null
                    : Version.Parse(value);
            }

            // Numbers, documents and every other BSON type are rejected.
            throw new FormatException(
                $"Cannot deserialize Version from BSON type {type}.");
        }

        public override void Serialize(
            BsonSerializationContext context,
            BsonSerializationArgs args,
            Version value)
        {
            if (value is null)
            {
                context.Writer.WriteNull();
                return;
            }

            // ToString keeps only the components that were set, so new Version(1, 2) is stored as
            // "1.2".
            context.Writer.WriteString(value.ToString());
        }
    }
}
