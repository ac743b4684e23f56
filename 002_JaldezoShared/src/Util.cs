/*
 * Static helpers: string joins that drop blank parts, digit extraction, user-name cleanup, URL
 * part joining, compact date-range text, whole-year counting with anniversary-year windows, and
 * null-tolerant Min and Max for dates. The window methods rely on YearDiff, and the nullable Min
 * and Max overloads forward to the non-nullable ones.
 */
using System;
using System.Linq;

namespace Jaldezo.Shared
{
    public static class Util
    {
        /// <summary>
        /// Drops null and empty entries before joining; for example, ',' with "a", "", null, "b"
        /// gives "a,b", and input that is all blank gives an empty string.
        /// </summary>
        public static string JoinSkippingNullOrEmpty(char separator, params string[] values)
        {
            return string.Join(separator, values.Where((string s) => !string.IsNullOrEmpty(s)));
        }

        public static string JoinSkippingNullOrEmpty(string separator, params string[] values)
        {
            return string.Join(separator, values.Where((string s) => !string.IsNullOrEmpty(s)));
        }

        /// <summary>
        /// Unlike the pair above, these also drop entries made only of whitespace.
        /// </summary>
        public static string JoinSkippingNullOrWhitespace(char separator, params string[] values)
        {
            return string.Join(separator, values.Where((string s) => !string.IsNullOrWhiteSpace(s)));
        }
        public static string JoinSkippingNullOrWhiteSpace(string separator, params string[] values)
        {
            return string.Join(separator, values.Where((string s) => !string.IsNullOrWhiteSpace(s)));
        }

        /// <summary>
        /// Keeps every char.IsDigit character, including non-ASCII Unicode decimal digits; "(555)
        /// 123-4567" gives "5551234567".
        /// </summary>
        public static string OnlyNumbers(string str)
        {
            return new string(str.Where(char.IsDigit).ToArray());
        }

        /// <summary>
        /// Takes the first argument that is not null or whitespace and strips it to digits, so a
        /// usable value with no digits gives an empty string; null comes back only when no argument
        /// qualifies.
        /// </summary>
        public static string? OnlyNumbersNotNullOrWhiteSpace(params string?[] strs)
        {
            var firstStr = strs.Where((string? s) => !string.IsNullOrWhiteSpace(s)).FirstOrDefault();

            if (firstStr == null) return null;

            return OnlyNumbers(firstStr);
        }

        /// <summary>
        /// Keeps letters, digits and - . _ @ +, turns each run of other characters into one '+',
        /// adds none directly after a kept '+', then trims '+' from both ends; " x y! " becomes
        /// "+x+y+" and then "x+y".
        /// </summary>
        public static string ToUsername(string str)
        {
            var valid = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789-._@+";
            
            var newName = "";
            
            char? prev = null;
            for (int i = 0; i < str.Length; i++)
            {
                var c = str[i];

                if (valid.Contains(c))
                {
                    newName += c;
                    prev = c;
                }
                else
                {
                    if (prev != '+')
                    {
                        newName += "+";
                        prev = '+';
                    }
                }
            }

            newName = newName.Trim('+');
            
            return newName;
        }


        //joins url parts with a / without double-slashes in between,
        public static string UrlCombine(params string[] urlParts)
        {
            var appendedUrlParts = urlParts.Select(x =>
            {
                // Removes one leading slash so the "/" join supplies the separator, and keeps
                // parts that start with "http" whole; "base", "/api", "v1" gives "base/api/v1".
                if (!x.StartsWith("/") || x.StartsWith("http")) return x;

                return x[1..];
            });

            return string.Join("/", appendedUrlParts);
        }


        /// <summary>
        /// Drops the start year, then the end month, where they repeat: same month gives
        /// M/d-d/yyyy, same year gives M/d-M/d/yyyy, and the same day gives one date. Times are
        /// ignored, and "/" prints as the culture's date separator.
        /// </summary>
        public static string DateRangeAsString(DateTime? start, DateTime? end)
        {
            if (start == null && end == null)
            {
                return "";
            }

            if (start == null || end == null)
            {
                return $"{start ?? end:M/d/yyyy}";
            }
            if (start.Value.Year != end.Value.Year)
            {
                return $"{start:M/d/yyyy}-{end:M/d/yyyy}";
            }

            if (start.Value.Month != end.Value.Month)
            return $"{start:M/d}-{end:M/d/yyyy}";
     
            if (start.Value.Day != end.Value.Day)
                return $"{start:M/d}-{end:d/yyyy}";

            return $"{start:M/d/yyyy}";
        }
        
        
        /// <summary>
        /// Counts whole years like an age: the year difference minus one, plus one once the end's
        /// month and day reach the start's. From March 15 of year Y, an end of March 14 of Y+3
        /// gives 2 and March 15 gives 3; either null gives 0.
        /// </summary>
        public static int YearDiff(DateTime? start, DateTime? end)
        {
            if (start == null || end == null)
            {
                return 0;
            }
            
            var yearDiff = end?.Year - start?.Year - 1;
            
            int x;
            
            if (end?.Month > start?.Month || end?.Month == start?.Month && end?.Day >= start?.Day)
            {
                x = 1;
            }
            else
            {
                x = 0;
            }

            return (yearDiff ?? 0) + x;
        }


        /// <summary>
        /// Returns the anniversary year of start that contains date, with both bounds capped at
        /// end; a start of March 15 of Y with a date in August of Y+2 gives March 15 of Y+2 to
        /// March 15 of Y+3.
        /// </summary>
        public static (DateTime, DateTime) YearRangeInDateRange(DateTime start, DateTime end, DateTime date)
        {
            var yearDiff = YearDiff(start, date);

            var yearStart = start.AddYears(yearDiff);
            var yearEnd = yearStart.AddYears(1);


            return (Min(yearStart, end), Min(yearEnd, end));
        }
        
        /// <summary>
        /// Counts years from the first of start's month, so the window moves forward early: a start
        /// of March 15 of Y with a date of March 5 of Y+1 gives yearDiff 1 and a window beginning
        /// March 15 of Y+1.
        /// </summary>
        public static (DateTime, DateTime) YearRangeInDateRangeByFirstOfMonth(DateTime start, DateTime end, DateTime date)
        {
            var yearDiff = YearDiff(new DateTime(start.Year, start.Month, 1), date);

            var yearStart = start.AddYears(yearDiff);
            var yearEnd = yearStart.AddYears(1);


            return (Min(yearStart, end), Min(yearEnd, end));
        }



        public static DateTime Min(DateTime d1, DateTime d2)
        {
            return d1 < d2 ? d1 : d2;
        }
        public static DateTime Min(DateTime d1, DateTime? d2)
        {
            return d2 == null ? d1 : Min(d1, d2.Value);
        }
        public static DateTime Min(DateTime? d1, DateTime d2)
        {
            return d1 == null ? d2 : Min(d1.Value, d2);
        }

        /// <summary>
        /// Null means an absent bound: both null gives null, one null gives the other value,
        /// otherwise the earlier date.
        /// </summary>
        public static DateTime? Min(DateTime? d1, DateTime? d2)
        {
            return d1 == null && d2==null ? null : d1 == null ? Min(d1, d2!.Value) : Min(d1.Value, d2);
        }
        
        public static DateTime Max(DateTime d1, DateTime d2)
        {
            return d1 > d2 ? d1 : d2;
        }
        public static DateTime Max(DateTime d1, DateTime? d2)
        {
            return d2 == null ? d1 : Max(d1, d2.Value);
        }
        public static DateTime Max(DateTime? d1, DateTime d2)
        {
            return d1 == null ? d2 : Max(d1.Value, d2);
        }

        /// <summary>
        /// Follows the same null rules as Min but returns the later date.
        /// </summary>
        public static DateTime? Max(DateTime? d1, DateTime? d2)
        {
            return d1 == null && d2==null ? null : d1 == null ? Max(d1, d2!.Value) : Max(d1.Value, d2);
        }
    }

    
}
