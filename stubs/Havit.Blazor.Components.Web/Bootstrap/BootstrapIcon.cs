// Stand-in for Havit.Blazor (not served by any registry here): the Bootstrap icons the code uses, each named by its bi- CSS class.
namespace Havit.Blazor.Components.Web.Bootstrap;

public class BootstrapIcon : IconBase
{
    private BootstrapIcon(string name) => Name = name;

    /// <summary>The icon's name in Bootstrap Icons: HxIcon renders <c>&lt;i class="bi bi-{Name}"&gt;</c>.</summary>
    public string Name { get; }

    /// <summary>HxIcon draws Bootstrap icons itself.</summary>
    public override Type RendererComponentType => typeof(HxIcon);

    public override string ToString() => Name;

    /// <summary>
    /// This stub defines only the icons listed here, while Havit.Blazor's BootstrapIcon covers the
    /// whole Bootstrap Icons set, so an icon absent below exists in the library but not in this
    /// stub.
    /// </summary>
    public static BootstrapIcon ArrowCounterclockwise { get; } = new("arrow-counterclockwise");
    public static BootstrapIcon ArrowDown { get; } = new("arrow-down");
    public static BootstrapIcon ArrowDownSquare { get; } = new("arrow-down-square");
    public static BootstrapIcon ArrowUp { get; } = new("arrow-up");
    public static BootstrapIcon Award { get; } = new("award");
    public static BootstrapIcon AwardFill { get; } = new("award-fill");
    public static BootstrapIcon Bank { get; } = new("bank");
    public static BootstrapIcon BellFill { get; } = new("bell-fill");
    public static BootstrapIcon BellSlash { get; } = new("bell-slash");
    public static BootstrapIcon Building { get; } = new("building");
    public static BootstrapIcon Buildings { get; } = new("buildings");
    public static BootstrapIcon Calendar { get; } = new("calendar");
    public static BootstrapIcon CalendarEvent { get; } = new("calendar-event");
    public static BootstrapIcon CalendarRange { get; } = new("calendar-range");
    public static BootstrapIcon CalendarX { get; } = new("calendar-x");
    public static BootstrapIcon CardList { get; } = new("card-list");
    public static BootstrapIcon Check { get; } = new("check");
    public static BootstrapIcon CheckCircle { get; } = new("check-circle");
    public static BootstrapIcon CheckCircleFill { get; } = new("check-circle-fill");
    public static BootstrapIcon ChevronDown { get; } = new("chevron-down");
    public static BootstrapIcon ChevronUp { get; } = new("chevron-up");
    public static BootstrapIcon Clipboard2Check { get; } = new("clipboard2-check");
    public static BootstrapIcon Clipboard2X { get; } = new("clipboard2-x");
    public static BootstrapIcon Clock { get; } = new("clock");
    public static BootstrapIcon ClockHistory { get; } = new("clock-history");
    public static BootstrapIcon CloudDownload { get; } = new("cloud-download");
    public static BootstrapIcon CloudUpload { get; } = new("cloud-upload");
    public static BootstrapIcon CodeSlash { get; } = new("code-slash");
    public static BootstrapIcon Copy { get; } = new("copy");
    public static BootstrapIcon CurrencyDollar { get; } = new("currency-dollar");
    public static BootstrapIcon DatabaseFillGear { get; } = new("database-fill-gear");
    public static BootstrapIcon Dot { get; } = new("dot");
    public static BootstrapIcon Download { get; } = new("download");
    public static BootstrapIcon Envelope { get; } = new("envelope");
    public static BootstrapIcon EnvelopeCheck { get; } = new("envelope-check");
    public static BootstrapIcon EnvelopeFill { get; } = new("envelope-fill");
    public static BootstrapIcon EnvelopeHeart { get; } = new("envelope-heart");
    public static BootstrapIcon ExclamationTriangle { get; } = new("exclamation-triangle");
    public static BootstrapIcon Eye { get; } = new("eye");
    public static BootstrapIcon FileExcel { get; } = new("file-excel");
    public static BootstrapIcon FileRuled { get; } = new("file-ruled");
    public static BootstrapIcon FiletypeCsv { get; } = new("filetype-csv");
    public static BootstrapIcon Filter { get; } = new("filter");
    public static BootstrapIcon Floppy { get; } = new("floppy");
    public static BootstrapIcon Gear { get; } = new("gear");
    public static BootstrapIcon GearWideConnected { get; } = new("gear-wide-connected");
    public static BootstrapIcon Heart { get; } = new("heart");
    public static BootstrapIcon HeartFill { get; } = new("heart-fill");
    public static BootstrapIcon HouseGear { get; } = new("house-gear");
    public static BootstrapIcon Image { get; } = new("image");
    public static BootstrapIcon Inbox { get; } = new("inbox");
    public static BootstrapIcon InfoCircle { get; } = new("info-circle");
    public static BootstrapIcon InfoCircleFill { get; } = new("info-circle-fill");
    public static BootstrapIcon Link45deg { get; } = new("link-45deg");
    public static BootstrapIcon List { get; } = new("list");
    public static BootstrapIcon ListCheck { get; } = new("list-check");
    public static BootstrapIcon LockFill { get; } = new("lock-fill");
    public static BootstrapIcon Paperclip { get; } = new("paperclip");
    public static BootstrapIcon PencilFill { get; } = new("pencil-fill");
    public static BootstrapIcon People { get; } = new("people");
    public static BootstrapIcon PersonFill { get; } = new("person-fill");
    public static BootstrapIcon PersonFillLock { get; } = new("person-fill-lock");
    public static BootstrapIcon Phone { get; } = new("phone");
    public static BootstrapIcon PhoneFill { get; } = new("phone-fill");
    public static BootstrapIcon PlusCircle { get; } = new("plus-circle");
    public static BootstrapIcon PrinterFill { get; } = new("printer-fill");
    public static BootstrapIcon QuestionSquareFill { get; } = new("question-square-fill");
    public static BootstrapIcon Receipt { get; } = new("receipt");
    public static BootstrapIcon Send { get; } = new("send");
    public static BootstrapIcon StarFill { get; } = new("star-fill");
    public static BootstrapIcon Trash { get; } = new("trash");
    public static BootstrapIcon TrashFill { get; } = new("trash-fill");
    public static BootstrapIcon Unlock { get; } = new("unlock");
    public static BootstrapIcon XCircle { get; } = new("x-circle");
    public static BootstrapIcon XCircleFill { get; } = new("x-circle-fill");
}
