// Stand-in for the maker's Blazor framework: app-wide values the framework keeps.
namespace SnkNetBlazor.StaticValueServices;

public static class SnkBlazorStaticValueService
{
    /// <summary>Menu codes the signed-in user may open.</summary>
    public static List<string> ValidMenuList { get; set; } = new();
}

public static class SnkGridConfig
{
    public static bool HasEditColumn { get; set; }
}
