namespace JALVITRA.Integration.Map.Interfaces.v1;

/// <summary>
/// A stored integration-map document.
/// </summary>
public interface IDocument;

public interface IDocHeader;

public interface IDocLine;

public interface IDocSpec;

public interface IDocEnvironment
{
    /// <summary>
    /// Name of the group, like a server, the main installation or a customer.
    /// </summary>
    string? Group { get; }
}

public interface IQuery;
