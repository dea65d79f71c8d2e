using JALVITRA.Integration.Map.Interfaces.v1;

namespace JALVITRA.Integration.Map.DI.v1.Model;

/// <summary>
/// Names a group and environment and the value that replaces a function name there.
/// </summary>
public record DocEnvironment : IDocEnvironment
{
    /// <summary>
    /// Name of the group, like a server, the main installation or a customer.
    /// <see cref="IDocEnvironment.Group"/>
    /// </summary>
    public string? Group { get; set; }

    /// <summary>
    /// Name of the environment like uat, dev, etc. Prod is off course optional. 
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Value that will replace the name of a function.
    /// </summary>
    public string? Value { get; set; }

    /// <summary>
    /// Value used when no environment-specific value applies, going by its name and the Value
    /// description.
    /// </summary>
    public string? Default { get; set; }
}
