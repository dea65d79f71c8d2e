/*
 * Empty HotChocolate query root, and class-level [Authorize] guards its fields.
 */
using HotChocolate.Authorization;

namespace JALVITRA.Integration.Map.DI.v1
{
    [Authorize]
    public class Query
    {
    }
}
