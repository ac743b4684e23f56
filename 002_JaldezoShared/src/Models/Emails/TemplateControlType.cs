/*
 * Two control kinds, Text = 0 and TextArea = 1, without labels.
 */
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Models.Emails;

public enum TemplateControlType
{
   Text,
   TextArea
}
