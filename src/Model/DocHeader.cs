using System;
using System.Collections.Generic;
using JALVITRA.Enums;
using JALVITRA.Integration.Map.Interfaces.v1;
using System.Text.Json.Serialization;

namespace JALVITRA.Integration.Map.DI.v1.Model
{
    /// <summary>
    /// The template header.
    /// Header of a mapping document; Uid doubles as the numeric value of the Gateway enum, so changing
    /// it changes the gateway reported.
    /// </summary>
    public record DocHeader : IDocHeader
    {
        /// <summary>
        /// Keys lines.csv rows and, together with Licence, identifies a stored document.
        /// </summary>
        public int Uid { get; set; }
        
        public int Sequence { get; set; }
        
        /// <summary>
        /// When set, lines are loaded from this parent template, then rows with this template's uid
        /// replace them by Sequence.
        /// </summary>
        public int? FatherUid { get; set; }
        
        public string? Licence { get; init; }

        /// <summary>
        /// return the current Gateway reference according to <see cref="Uid"/> setup
        /// </summary>
        [MongoDB.Bson.Serialization.Attributes.BsonIgnore]
        public Enums.Gateway? Gateway => (Enums.Gateway?)Uid;

        public List<Enums.ObjType> ObjTypes { get; set; } = [];

        public List<string> Tags { get; set; } = [];

        /// <summary>
        /// Internal members are part of the record's value equality, so two headers with equal public
        /// data can still compare unequal.
        /// </summary>
        internal CsvSettings Settings { get; set; } = new();

        internal DocSpec? DocSpec { get; set; }

        /// <summary>
        /// Version is stored through a custom serializer rather than the driver's default handling of
        /// System.Version.
        /// </summary>
        [MongoDB.Bson.Serialization.Attributes.BsonSerializer(typeof(Serializers.VersionSerializer))]
        public Version? Version { get; set; }

        public string? FileNameRef { get; set; }

        public string? Source { get; set; }
    }
}
