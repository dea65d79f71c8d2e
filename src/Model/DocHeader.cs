using System;
using System.Collections.Generic;
using JALVITRA.Enums;
using JALVITRA.Integration.Map.Interfaces;
using System.Text.Json.Serialization;

namespace JALVITRA.Integration.Map.DI.v1.Model
{
    /// <summary>
    /// The template header.
    /// </summary>
    public class DocHeader : IDocHeader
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
        
        public string Licence { get; set; }

        public List<ObjType> ObjTypes { get; set; } = new();

        public List<string> Tags { get; set; } = new();

        public CsvSettings Settings { get; set; } = new CsvSettings();

        public DocSpec DocSpec { get; set; } = new();

        public Version Version { get; set; }


    }
}
