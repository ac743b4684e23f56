// Stand-in for Telerik UI for Blazor (not served by any registry here): namespaces the client only names in `using` lines.
namespace Telerik.Blazor.Components.Grid
{
    internal static class NamespaceHolder { }
}

namespace Telerik.Blazor.Components.Grid.Models
{
    internal static class NamespaceHolder { }
}

namespace Telerik.Blazor.Components.Grid.Commands
{
    internal static class NamespaceHolder { }
}

namespace Telerik.Blazor.Components.Upload
{
    internal static class NamespaceHolder { }
}

namespace Telerik.Blazor.Components.Upload.Events
{
    internal static class NamespaceHolder { }
}

namespace Telerik.Blazor.Components.Notification
{
    internal static class NamespaceHolder { }
}

namespace Telerik.Blazor.Components.Tabs.Shared
{
    internal static class NamespaceHolder { }
}

namespace Telerik.Blazor.Components.Common.Breadcrumb.Models
{
    internal static class NamespaceHolder { }
}
