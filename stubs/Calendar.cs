// Stand-in for the maker's calendar (Welririx.Core.Calendar): the host plays the calendar and
// hands these item collections to an ICalendarPopulator. Ranges are inclusive days.
using System;
using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.Core.Calendar
{
	public interface ICalendarPopulator
	{
		Result GetSummaryCalendarItems(ISummaryCalendarItemCollection items, string[] employeeIds, bool showCompleted, bool showUnassigned);
		Result GetDetailCalendarItems(IDetailCalendarItemCollection items, string[] employeeIds, bool showCompleted, bool showUnassigned);
		Result OnZoom(string key);
		Result OnRescheduleItem(string key, string empid, DateTime startDate, IDetailCalendarItemCollection items);
	}

	public interface ISummaryCalendarItemCollection
	{
		DateTime BeginRange { get; }
		DateTime EndRange { get; }
		Result Add(SummaryCalendarItem item);
	}

	public interface IDetailCalendarItemCollection
	{
		DateTime BeginRange { get; }
		DateTime EndRange { get; }
		Result Add(DetailCalendarItem item);
		Result SetCanReschedule(bool canReschedule, string text);
	}

	public class SummaryCalendarItem
	{
		public SummaryCalendarItem(DateTime day, string text)
		{
			Day = day;
			Text = text;
		}

		public DateTime Day { get; private set; }
		public string Text { get; private set; }
	}

	public class DetailCalendarItem
	{
		public DetailCalendarItem(string key, DateTime start, DateTime end, string type, string location, string description, object tag)
		{
			Key = key;
			Start = start;
			End = end;
			Type = type;
			Location = location;
			Description = description;
			Tag = tag;
		}

		public string Key { get; private set; }
		public DateTime Start { get; private set; }
		public DateTime End { get; private set; }
		public string Type { get; private set; }
		public string Location { get; private set; }
		public string Description { get; private set; }
		public object Tag { get; private set; }
		public bool CanReschedule { get; set; }
	}

	/// <summary>The items the calendar asks for over one range of days.</summary>
	public class CalendarItemCollection : ISummaryCalendarItemCollection, IDetailCalendarItemCollection
	{
		public CalendarItemCollection(DateTime begin, DateTime end)
		{
			BeginRange = begin;
			EndRange = end;
			Summary = new List<SummaryCalendarItem>();
			Detail = new List<DetailCalendarItem>();
		}

		public DateTime BeginRange { get; private set; }
		public DateTime EndRange { get; private set; }
		public List<SummaryCalendarItem> Summary { get; private set; }
		public List<DetailCalendarItem> Detail { get; private set; }
		public bool CanReschedule { get; private set; }
		public string RescheduleText { get; private set; }

		public Result Add(SummaryCalendarItem item)
		{
			Summary.Add(item);
			return Result.Success;
		}

		public Result Add(DetailCalendarItem item)
		{
			Detail.Add(item);
			return Result.Success;
		}

		public Result SetCanReschedule(bool canReschedule, string text)
		{
			CanReschedule = canReschedule;
			RescheduleText = text;
			return Result.Success;
		}
	}
}
