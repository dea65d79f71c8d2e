using System.Globalization;

namespace JALVITRA.Interfaces.Csv;

/// <summary>
/// How a delimited file is read.
/// </summary>
public interface ICsvSettings
{
    CultureInfo CultureInfo { get; }
    string Delimiter { get; }
    string QuoteChar { get; }
    string ScapeChar { get; }
    string CommentChar { get; }

    /// <summary>
    /// Row of the header; -1 when the file has none.
    /// </summary>
    int HeaderIndex { get; }
}
