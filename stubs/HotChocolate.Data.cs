// Stand-in for HotChocolate.Data and HotChocolate.Data.MongoDb, which the package registry does not
// serve at 16: [UseProjection], [UseFiltering] and [UseSorting] add nothing to a field, and
// AsExecutable hands the found documents to [UsePaging] as a queryable.
using System.Reflection;
using HotChocolate.Types;
using HotChocolate.Types.Descriptors;
using MongoDB.Driver;

namespace HotChocolate.Data;

public abstract class AddsNothingAttribute : ObjectFieldDescriptorAttribute
{
    protected override void OnConfigure(IDescriptorContext context, IObjectFieldDescriptor descriptor, MemberInfo? member) { }
}

public sealed class UseProjectionAttribute : AddsNothingAttribute;

public sealed class UseFilteringAttribute : AddsNothingAttribute;

public sealed class UseSortingAttribute : AddsNothingAttribute;

public static class MongoExecutableExtensions
{
    public static IExecutable<T> AsExecutable<T>(this IFindFluent<T, T> find) =>
        Executable.From(find.ToEnumerable().AsQueryable());
}
