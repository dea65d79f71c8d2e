/*
 * Common base record for MongoDB-stored models. It holds a string id stored as an ObjectId, a
 * logical id, and creation and update audit fields. The parameterless constructor assigns fresh
 * identities, and the copy constructor carries them into record `with` copies.
 */
using System;
using JALVITRA;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace JALVITRA.Integration.Map.DI
{
    /// <summary>
    /// Base class.
    /// </summary>
    public abstract record BsonBase
    {
        [BsonId]
        [BsonRepresentation(BsonType.ObjectId)]
        public string Id { get; init; }

        /// <summary>
        /// Logical identification.
        /// </summary>
        public virtual string Lid { get; init; }

        [BsonRepresentation(BsonType.String)]
        public DateTimeOffset CreatedAt { get; init; }

        /// <summary>
        /// This property has no backing value, so each read returns the current UTC time.
        /// </summary>
        [BsonRepresentation(BsonType.String)]
        public DateTimeOffset UpdatedAt { get => DateTimeOffset.UtcNow; }

        public string CreatedBy { get; init; }

        public string UpdatedBy { get; set; }

        // Copy
        protected BsonBase(BsonBase original)
        {
            // Copying Id and Lid keeps a `with` copy pointing at the same stored document instead
            // of minting new identifiers.
            Id = original.Id;
            Lid = original.Lid;
            CreatedAt = original.CreatedAt;
            CreatedBy = original.CreatedBy;
            UpdatedBy = original.UpdatedBy;
        }

        protected BsonBase()
        {
            // Every new instance gets its own ObjectId and GUID, so callers never supply
            // identifiers.
            Id = ObjectId.GenerateNewId().ToString();
            Lid = Guid.NewGuid().ToString();
            CreatedAt = DateTimeOffset.UtcNow;
        }
    }
}
