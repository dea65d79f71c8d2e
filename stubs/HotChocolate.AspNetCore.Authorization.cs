// Replacement for HotChocolate.AspNetCore.Authorization, which the package registry does not serve
// at 16: [Authorize] with no policy or roles lets an authenticated caller through.
using HotChocolate.Authorization;
using HotChocolate.Resolvers;

namespace HotChocolate.AspNetCore.Authorization;

public sealed class AuthenticatedAuthorizationHandler : IAuthorizationHandler
{
    public ValueTask<AuthorizeResult> AuthorizeAsync(
        IMiddlewareContext context, AuthorizeDirective directive, CancellationToken cancellationToken = default) =>
        Authorize(context.Services);

    public ValueTask<AuthorizeResult> AuthorizeAsync(
        AuthorizationContext context, IReadOnlyList<AuthorizeDirective> directives, CancellationToken cancellationToken = default) =>
        Authorize(context.Services);

    private static ValueTask<AuthorizeResult> Authorize(IServiceProvider services) =>
        new(services.GetRequiredService<IHttpContextAccessor>().HttpContext?.User.Identity?.IsAuthenticated == true
            ? AuthorizeResult.Allowed
            : AuthorizeResult.NotAuthenticated);
}
