/*
 * Holds one qualifier row for display: the splash type, season as an int, division and class
 * names, an optional date earned, the event name, the reason, and the splash count next to the
 * number of splashes required.
 */
using Jaldezo.Shared.Constants.Enums;
using System;
using System.ComponentModel.DataAnnotations;

namespace Jaldezo.Shared.Models.Qualifiers
{
    public class QualifierGridModel
    {
        public string Id { get; set; }
        public SplashType SplashType { get; set; }
        public int Season { get; set; }
        public string DivisionName { get; set; }
        public string Class { get; set; }
        public DateOnly? DateEarned { get; set; }
        public string EventName { get; set; }
        public QualifierReason Reason { get; set; }
        public int SplashesRequired { get; set; }
        public int SplashCount { get; set; }
    }
}
