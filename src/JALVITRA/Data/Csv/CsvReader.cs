using System.ComponentModel;
using System.Globalization;
using System.Text;
using JALVITRA.Helpers;
using JALVITRA.Interfaces.Csv;

namespace JALVITRA.Data.Csv;

/// <summary>
/// Reads a delimited text file: the header row at HeaderIndex names the columns of the rows after
/// it; rows that start with CommentChar are skipped.
/// </summary>
public class CsvReader(string file, ICsvSettings settings)
{
    public IEnumerable<CsvFields> GetRows()
    {
        var lines = File.ReadAllLines(file);
        var header = settings.HeaderIndex < 0 ? [] : Split(lines[settings.HeaderIndex]);

        foreach (var line in lines.Skip(settings.HeaderIndex + 1))
        {
            var at = 0;
            if (line.Length > 0 && !At(line, ref at, settings.CommentChar))
                yield return new CsvFields(header, Split(line), settings.CultureInfo);
        }
    }

    private string[] Split(string line)
    {
        var fields = new List<string>();
        var field = new StringBuilder();
        var quoted = false;

        for (var i = 0; i < line.Length; i++)
        {
            if (quoted && At(line, ref i, settings.ScapeChar)) field.Append(settings.QuoteChar);
            else if (At(line, ref i, settings.QuoteChar)) quoted = !quoted;
            else if (!quoted && At(line, ref i, settings.Delimiter))
            {
                fields.Add(field.ToString());
                field.Clear();
            }
            else field.Append(line[i]);
        }

        fields.Add(field.ToString());
        return fields.ToArray();
    }

    /// <summary>
    /// Whether <paramref name="token"/> stands at <paramref name="i"/>; if so, i moves onto its last
    /// character.
    /// </summary>
    private static bool At(string line, ref int i, string token)
    {
        if (token.Length == 0 || !line.AsSpan(i).StartsWith(token)) return false;
        i += token.Length - 1;
        return true;
    }
}

/// <summary>
/// One row's fields by column name.
/// </summary>
public class CsvFields(string[] header, string[] values, CultureInfo culture)
{
    public string GetValue(string name)
    {
        var index = Array.IndexOf(header, name);
        if (index < 0) throw new KeyNotFoundException($"No column {name}");
        return index < values.Length ? values[index] : "";
    }

    /// <summary>
    /// The field converted with the file's culture; an empty field is null for a nullable type.
    /// </summary>
    public T GetValue<T>(string name)
    {
        var text = GetValue(name);
        return text.Length == 0 && default(T) is null
            ? default!
            : (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(null, culture, text)!;
    }

    public T GetEnumValue<T>(string name) where T : struct, Enum => EnumHelper.Select<T>(GetValue(name), true);
}
