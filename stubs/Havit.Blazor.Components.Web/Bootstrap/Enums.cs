// Stand-in for Havit.Blazor (not served by any registry here): the option enums its components take, with the values the code uses.
namespace Havit.Blazor.Components.Web.Bootstrap;

public enum ThemeColor { Primary, Secondary, Success, Danger, Warning, Info, Dark }

public enum ButtonSize { Regular, Small }

public enum ValidationMessageMode { Regular, Tooltip, TextMessage }

public enum BadgeType { Regular, RoundedPill, Light }

public enum BindEvent { OnChange, OnInput }

public enum InputType { Text, Email }

public enum OffcanvasSize { Regular, Small, Large }

public enum OffcanvasBackdrop { True, Static }

public enum OffcanvasPlacement { End, Start, Bottom }

public enum OffcanvasRenderMode { OpenOnly }

public enum ModalSize { Regular, Small }

public enum ModalBackdrop { True, Static }

public enum ModalFullscreen { Disabled, SmallDown, LargeDown }

public enum TabPanelRenderMode { ActiveTabOnly, VisibleTabOnly, AllTabs, PreserveLazy }

public enum TabPanelVariant { Standard, Card }

public enum NavVariant { Tabs, Pills, Underline }

public enum TooltipPlacement { Top }

public enum SpinnerSize { Regular, Small }

public enum SidebarResponsiveBreakpoint { AlwaysCollapsed }

public enum PlaceholderAnimation { Glow }

public enum PlaceholderSize { Default, Lg }

public enum Spacing { Medium }

/// <summary>The buttons of a message box; ShowAsync returns the one clicked.</summary>
[Flags]
public enum MessageBoxButtons
{
    Ok = 1,
    OK = Ok,
    Cancel = 2,
    Custom = 4,
    OkCancel = Ok | Cancel,
    CustomCancel = Custom | Cancel
}
