/*
 * SendGrid event names tied to members through EnumMember values, used as the text by serializers
 * that honour that attribute, such as Newtonsoft.Json's StringEnumConverter. Without a string
 * converter, Newtonsoft.Json writes the numbers Processed = 0 to GroupResubscribe = 10.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Jaldezo.Shared.Models.Sendgrid;

/// <summary>
/// Shares its name with Constants.Enums.EventType, so code importing both namespaces must qualify
/// it.
/// </summary>
public enum EventType
{
    [EnumMember(Value = "processed")]
    Processed,
    [EnumMember(Value = "dropped")]
    Dropped,
    [EnumMember(Value = "delivered")]
    Delivered,
    [EnumMember(Value = "deferred")]
    Deferred,
    [EnumMember(Value = "bounce")]
    Bounce,
    [EnumMember(Value = "open")]
    Open,
    [EnumMember(Value = "click")]
    Click,
    [EnumMember(Value = "spamreport")]
    SpamReport,
    [EnumMember(Value = "unsubscribe")]
    Unsubscribe,
    [EnumMember(Value = "group_unsubscribe")]
    GroupUnsubscribe,
    [EnumMember(Value = "group_resubscribe")]
    GroupResubscribe
}
