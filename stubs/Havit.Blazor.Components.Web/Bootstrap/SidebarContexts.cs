// Stand-in for Havit.Blazor (not served by any registry here): the contexts HxSidebar hands to its footer and item templates (the code reads nothing from them).
namespace Havit.Blazor.Components.Web.Bootstrap;

public class SidebarFooterTemplateContext
{
}

public class SidebarItemContentTemplateContext
{
}
