/*
 * Base repository that binds a named MongoDB collection of BsonBase-derived models for its
 * subclasses.
 */
using System;
using JALVITRA.Integration.Map.DI;
using MongoDB.Driver;

namespace JALVITRA.Integration.Map.DI.v1.Repositories
{
    public abstract class BsonRepository<T> where T : BsonBase
    {
        protected readonly IMongoCollection<T> Collection;

        protected BsonRepository(IMongoDatabase database, string collectionName)
        {
            Collection = database.GetCollection<T>(collectionName);
        }

        protected void UpdatedAt(ref T model)
        {
            // The filter matches on the stored Id, so only that single document has its UpdatedAt
            // set to now. The in-memory model is not changed.
            var filter = Builders<T>.Filter.Eq(x => x.Id, model.Id);
            
            var update = Builders<T>.Update
                .Set(x => x.UpdatedAt, DateTimeOffset.UtcNow);
            
            Collection.UpdateOne(filter, update);
        }
    }
}
