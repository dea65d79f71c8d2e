using System.Reflection;
using JALVITRA.Attributes;

namespace JALVITRA.Extensions;

public static class MongoExtensions
{
    /// <summary>
    /// The collection named by <see cref="MongoCollectionAttribute"/>, else the type's name.
    /// </summary>
    public static string GetCollectionName<T>() =>
        typeof(T).GetCustomAttribute<MongoCollectionAttribute>()?.Name ?? typeof(T).Name;
}

public static class IntExtensions
{
    /// <summary>
    /// Column letters as Excel names them: 1 is A, 26 is Z, 27 is AA.
    /// </summary>
    public static string ToExcelColumnsLike(this int column)
    {
        var name = "";
        for (; column > 0; column = (column - 1) / 26)
            name = (char)('A' + (column - 1) % 26) + name;
        return name;
    }
}
