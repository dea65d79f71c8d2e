/*
 * Data access for mapping documents. It lists them all, finds one by logical id, and inserts a
 * document only after checking that no stored document shares its licence and header Uid.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JALVITRA.Integration.Map.DI.v1.Model;
using MongoDB.Driver;

namespace JALVITRA.Integration.Map.DI.v1.Repositories
{
    public class DocumentRepository : BsonRepository<Document>
    {
        public DocumentRepository(IMongoDatabase database)
            : base(database, Model.Document.GetCollection())
        {
        }

        public IEnumerable<Document> GetDocuments() => Collection.Find(_ => true).ToEnumerable();

        /// <summary>
        /// Returns null when no stored document has that Lid.
        /// </summary>
        public Document GetDocument(string lid) => Collection.Find(t => t.Lid == lid).FirstOrDefault();

        public async Task InsertAsync(string licUid, Document document)
        {
            // A licence holds one document per header Uid, so a second insert with licence "A" and
            // Uid 5 throws ArgumentException.
            if(await Exists(licUid, document.DocHeader.Uid)) throw new System.ArgumentException("Document already exists");

            await Collection.InsertOneAsync(document);
        }

        public async Task<bool> Exists(string licUid, int uid)
        {
            // Both conditions must match, so the same Uid under another licence is not a
            // duplicate.
            var filter = Builders<Document>.Filter.And(
                Builders<Document>.Filter.Eq(t => t.Licence, licUid),
                Builders<Document>.Filter.Eq(t => t.DocHeader.Uid, uid)
            );
            
            return await Collection.Find(filter).AnyAsync();
        }
    }
}
