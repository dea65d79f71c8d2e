// Stand-in for a MongoDB server, which this machine has not: an in-memory server of the parts of
// MongoDB's wire protocol that MongoDB.Driver uses here (isMaster over OP_QUERY; hello, find, insert
// and update over OP_MSG). Matching, projection, sorting and updates are mingo's; the documents live
// as long as the process. Listens on 127.0.0.1, port MONGO_PORT (default 27017).
import net from 'node:net';
import { BSON } from 'bson';
import { find, updateMany, updateOne } from 'mingo';

const collections = {};
const readOptions = { useBigInt64: true, allowObjectSmallerThanBufferSize: true };
let lastRequestId = 0;

function run(body, sequences) {
  const command = Object.keys(body)[0];
  const ns = `${body.$db}.${body[command]}`;
  const documents = () => (collections[ns] ??= []);
  switch (command) {
    case 'hello':
    case 'isMaster':
    case 'ismaster':
      return {
        helloOk: true, ismaster: true, isWritablePrimary: true, maxBsonObjectSize: 16777216,
        maxMessageSizeBytes: 48000000, maxWriteBatchSize: 100000, localTime: new Date(),
        logicalSessionTimeoutMinutes: 30, minWireVersion: 0, maxWireVersion: 21, ok: 1,
      };
    case 'insert': {
      const added = body.documents ?? sequences.documents;
      documents().push(...added);
      return { n: added.length, ok: 1 };
    }
    case 'find': {
      let cursor = find(documents(), body.filter ?? {}, body.projection);
      if (body.sort) cursor = cursor.sort(body.sort);
      if (body.skip) cursor = cursor.skip(Number(body.skip));
      if (body.limit) cursor = cursor.limit(Math.abs(Number(body.limit)));
      return { cursor: { firstBatch: cursor.all(), id: 0n, ns }, ok: 1 };
    }
    case 'update': {
      let n = 0, nModified = 0;
      for (const { q, u, multi } of body.updates ?? sequences.updates) {
        const result = (multi ? updateMany : updateOne)(documents(), q, u);
        n += result.matchedCount;
        nModified += result.modifiedCount;
      }
      return { n, nModified, ok: 1 };
    }
    default:
      return { ok: 1 };
  }
}

function answer(body, sequences) {
  try {
    return run(body, sequences);
  } catch (error) {
    return { ok: 0, errmsg: String(error.message), code: 2 };
  }
}

function send(socket, responseTo, opCode, prefix, reply) {
  const header = Buffer.alloc(16);
  const body = BSON.serialize(reply);
  header.writeInt32LE(16 + prefix.length + body.length, 0);
  header.writeInt32LE(++lastRequestId, 4);
  header.writeInt32LE(responseTo, 8);
  header.writeInt32LE(opCode, 12);
  socket.write(Buffer.concat([header, prefix, body]));
}

function receive(socket, message) {
  const requestId = message.readInt32LE(4);
  const opCode = message.readInt32LE(12);
  if (opCode === 2004) {
    // OP_QUERY: flags, collection name, skip and return counts, then the command; OP_REPLY holds
    // one document.
    const query = BSON.deserialize(message.subarray(message.indexOf(0, 20) + 9), readOptions);
    const prefix = Buffer.alloc(20);
    prefix.writeInt32LE(1, 16);
    send(socket, requestId, 1, prefix, answer(query, {}));
  } else if (opCode === 2013) {
    // OP_MSG: flags, then a body section (kind 0) and document sequences (kind 1).
    const end = message.readUInt32LE(16) & 1 ? message.length - 4 : message.length;
    let body, position = 20;
    const sequences = {};
    while (position < end) {
      const kind = message[position];
      const size = message.readInt32LE(position + 1);
      if (kind === 0) {
        body = BSON.deserialize(message.subarray(position + 1, position + 1 + size), readOptions);
      } else {
        const nameEnd = message.indexOf(0, position + 5);
        const documents = (sequences[message.toString('utf8', position + 5, nameEnd)] = []);
        for (let at = nameEnd + 1; at < position + 1 + size; at += message.readInt32LE(at))
          documents.push(BSON.deserialize(message.subarray(at, at + message.readInt32LE(at)), readOptions));
      }
      position += 1 + size;
    }
    send(socket, requestId, 2013, Buffer.alloc(5), answer(body, sequences));
  }
}

net.createServer((socket) => {
  let pending = Buffer.alloc(0);
  socket.on('data', (chunk) => {
    pending = Buffer.concat([pending, chunk]);
    while (pending.length >= 4 && pending.length >= pending.readInt32LE(0)) {
      const size = pending.readInt32LE(0);
      receive(socket, pending.subarray(0, size));
      pending = pending.subarray(size);
    }
  });
  socket.on('error', () => {});
}).listen(Number(process.env.MONGO_PORT ?? 27017), '127.0.0.1');
