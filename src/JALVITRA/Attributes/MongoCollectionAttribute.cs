namespace JALVITRA.Attributes;

/// <summary>
/// Names the MongoDB collection that stores a type.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class MongoCollectionAttribute(string name) : Attribute
{
    public string Name { get; } = name;
}
