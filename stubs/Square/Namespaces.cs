// Stand-in for Square (card payments, not served by any registry here): a namespace the client only names in a `using` line.
namespace Square.WebPaymentsSdk.Models
{
    internal static class NamespaceHolder { }
}
