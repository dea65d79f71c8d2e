/*
 * Adds a paged, projected, filtered and sortable GraphQL field to the root Query type, listing
 * Document records from an injected MongoDB collection.
 */
using JALVITRA.Integration.Map.DI.v1.Model;
using HotChocolate;
using HotChocolate.Data;
using HotChocolate.Types;
using MongoDB.Driver;

namespace JALVITRA.Integration.Map.DI.v1
{
    [ExtendObjectType(typeof(Query))]
    public class DocumentQuery
    {
        [UsePaging]
        [UseProjection]
        [UseFiltering]
        [UseSorting]
        public IExecutable<Document> GetDocuments(
            [Service] IMongoCollection<Document> collection)
        { 
            // The match-all filter returns every document; AsExecutable lets the attribute
            // middleware narrow, project, sort and page the Mongo query itself.
            return collection.Find(_ => true).AsExecutable();
        }
    }

}
