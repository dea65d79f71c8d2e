using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using JALVITRA.Data.Csv;
using JALVITRA.Enums;
using JALVITRA.Integration.Map.DI.v1.Model;
using JALVITRA.Integration.Map.Interfaces.v1;

namespace JALVITRA.Integration.Map.DI.v1.Helpers
{
    /// <summary>
    /// Csv.
    /// header.csv
    /// lines.csv
    /// </summary>
    public class ImportHelper
    {
        private readonly CsvSettings _csvSettings = new()
        {
            HeaderIndex = 1,
            CultureInfo = new CultureInfo("en-IE"),
            Delimiter = "\t",
        };

        private string _csvPath = string.Empty;

        public static IEnumerable<IDocument> LoadData(string csvPath)
        {
            var map = new List<IDocument>();
            var helper = new ImportHelper();

            foreach (var header in helper.LoadHeader(csvPath))
            {
                var document = new Model.Document
                {
                    Licence = header.Licence,
                    DocHeader = header,
                    Version = header.Version,
                    Settings = header.Settings,
                    DocLines = helper.LoadLines(header.Uid, header.FatherUid),
                    Spec = header.DocSpec
                };

                map.Add(document);
            }

            return map;
        }

        private IEnumerable<DocHeader> LoadHeader(string csvPath)
        {
            _csvPath = csvPath;
            if (!Directory.Exists(_csvPath)) throw new DirectoryNotFoundException(csvPath);
            var csv = new CsvReader(Path.Combine(csvPath, "header.csv"), _csvSettings);

            foreach (var row in csv.GetRows())
            {
                yield return LoadHeader(row);
            }
        }

        private DocHeader LoadHeader(CsvFields row)
        {
            var tagList = new HashSet<string>();
            var tags = row.GetValue("TAGS").Trim().ToLower();
            if (!string.IsNullOrEmpty(tags))
            {
                foreach (var tag in tags.Split(','))
                    tagList.Add(tag.Trim());
            }

            var header = new DocHeader()
            {
                Licence = row.GetValue("LIC UID"),
                Sequence = row.GetValue<int>("SEQUENCE"),
                Uid = row.GetValue<int>("UID"),
                FatherUid = row.GetValue<int?>("FATHER UID"),
                ObjTypes = GetObjectTypeList(row),
                Tags = tagList.ToList(),
                DocSpec = new DocSpec
                {
                    Name = row.GetValue("¹NAME"),
                    Gateway = row.GetEnumValue<Gateway>("¹GATEWAY"),
                    Date = row.GetValue<DateTimeOffset>("¹DATE"),
                    Version = row.GetValue<Version>("¹VERSION")
                },
                Version = row.GetValue<Version>("VERSION"),
                Settings = new CsvSettings
                {
                    CultureInfo = new CultureInfo(row.GetValue("²CULTURE INFO")),
                    DateFormat = row.GetValue("²DATE FORMAT"),
                    Delimiter = row.GetValue("²DELIMITER"),
                    HeaderIndex = row.GetValue("²HAS HEADER").Equals("yes", StringComparison.OrdinalIgnoreCase) ? 0 : -1,
                    QuoteChar = row.GetValue("²QUOTE CHAR"),
                    CommentChar = row.GetValue("²COMMENT CHAR"),
                    HasLevel = row.GetValue("²HAS LEVEL").Equals("yes", StringComparison.OrdinalIgnoreCase),
                }
            };
            return header;
        }

        private List<DocLine> LoadLines(int uid, int? fatherUid)
        {
            if (!fatherUid.HasValue)
                return LoadLines(uid);

            var lines = LoadLines(fatherUid.Value);
            UpdateLines(uid, ref lines);
            return lines;
        }

        private List<DocLine> LoadLines(int uid)
        {
            var fileName = Path.Combine(_csvPath, "lines.csv");
            if (!File.Exists(fileName)) return [];
            var csv = new CsvReader(fileName, _csvSettings);

            var lines = new List<DocLine>();

            foreach (var row in csv.GetRows().Where(t => t.GetValue<int>("UID") == uid).OrderBy(t => t.GetValue<int>("SEQ")))
            {
                ReportLevel rl;

                switch (row.GetValue("RL"))
                {
                    case "HR":
                        rl = ReportLevel.HeaderReport;
                        break;

                    case "HP":
                        rl = ReportLevel.HeaderPage;
                        break;

                    case "PC":
                        rl = ReportLevel.PageContent;
                        break;

                    case "FP":
                        rl = ReportLevel.FooterPage;
                        break;

                    case "FR":
                        rl = ReportLevel.FooterReport;
                        break;

                    default:
#if DEBUG
                        throw new NotImplementedException("Line Level: " + row.GetValue("RL"));
#else
                        rl = ReportLevel.PageContent;
                        break;
#endif
                }

                try
                {
                    var line = new DocLine()
                    {
                        Sequence = row.GetValue<int>("SEQ"),
                        VisOrder = row.GetValue<int?>("VO"),
                        ReportLevel = rl,
                        IndexLine = row.GetValue<int>("INDEX LINE"),
                        Field = row.GetValue("FIELD"),
                        ReportLineStatus = row.GetEnumValue<ReportLineStatus>("STATUS"),
                        Description = row.GetValue("DESCRIPTION"),
                        Table = row.GetValue("TABLE"),
                        Column = row.GetValue("COLUMN"),
                        DefaultValue = row.GetValue("DEF. VALUE"),
                        Function = row.GetValue("FUNCTION (!anonymous)"),
                        PrintFunction = row.GetValue("PRINT FUNCTION"),
                        Length = row.GetValue<int?>("LENGTH"),
                        Sample = row.GetValue("SAMPLE"),
                        Comments = row.GetValue("COMMENTS")
                    };
                    lines.Add(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    throw;
                }
            }

            return lines;
        }

        private void UpdateLines(int uid, ref List<DocLine> lines)
        {
            var linesToUpdate = LoadLines(uid);

            foreach (var line in lines) line.ReadOnly = true;

            foreach (var lineUp in linesToUpdate) lines[lines.FindIndex(line => line.Sequence == lineUp.Sequence)] = lineUp;
        }

        private static List<Enums.ObjType> GetObjectTypeList(CsvFields row)
        {
            var values = new List<Enums.ObjType>();
            foreach (string val in row.GetValue("OBJTYPES").Split(','))
            {
                if (int.TryParse(val, out var intVal))
                    values.Add((Enums.ObjType)intVal);
            }

            return values;
        }
    }
}
