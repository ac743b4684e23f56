/*
 * Defines the scoreboard's event filter, which holds search text, an optional season, an event
 * type and the Telerik request. It also defines the event row shown in that list, with an optional
 * name, an optional start date and a splash count.
 */
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Models.Scoreboard;
using System;
using Telerik.DataSource;

namespace Jaldezo.Shared.Models.Scoreboard
{
    public class ScoreboardEventFilterModel
    {
        public string SearchText { get; set; }
        public string? SeasonId { get; set; }
        public EventType EventType { get; set; }
        public DataSourceRequest DataSourceRequest { get; set; }
    }

    public class ScoreboardEventModel
    {
        public string Id { get; set; }
        public String? Name { get; set; }
        public DateOnly? StartDate { get; set; }
        public int Splashes { get; set; }
        public EventType EventType { get; set; }
    }
}
