// Stand-in for Telerik UI for Blazor (not served by any registry here): the editor's paste settings and its toolbar tools.
using Microsoft.AspNetCore.Components;

namespace Telerik.Blazor.Components
{
    /// <summary>Paste clean-up options; the stand-in textarea keeps pasted text as it comes, so they render nothing.</summary>
    public class EditorPasteSettings : ComponentBase
    {
        [Parameter] public bool ConvertMsLists { get; set; }
        [Parameter] public bool RemoveMsClasses { get; set; }
        [Parameter] public bool RemoveMsStyles { get; set; }
        [Parameter] public bool RemoveHtmlComments { get; set; }
        [Parameter] public bool RemoveAllAttributes { get; set; }
    }
}

namespace Telerik.Blazor.Components.Editor
{
    public interface IEditorTool
    {
    }

    public class EditorButtonGroup : IEditorTool
    {
        public EditorButtonGroup(params IEditorTool[] tools) => Tools = tools;

        public IReadOnlyList<IEditorTool> Tools { get; }
    }

    public class Bold : IEditorTool
    {
    }

    public class Italic : IEditorTool
    {
    }

    public class Underline : IEditorTool
    {
    }
}
