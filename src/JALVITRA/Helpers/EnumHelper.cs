namespace JALVITRA.Helpers;

public static class EnumHelper
{
    /// <summary>
    /// The member of <typeparamref name="T"/> named by <paramref name="text"/>.
    /// </summary>
    public static T Select<T>(string text, bool ignoreCase) where T : struct, Enum =>
        Enum.Parse<T>(text, ignoreCase);
}
