// The example host: does the part of the browser and the framework's front end. It reads one
// command a line from standard input and prints, after each, what changed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Welririx.Core;
using Welririx.Core.Calendar;
using Welririx.Data;
using Welririx.UI.Web;

namespace Welririx.Hearings.Host
{
	public static class Program
	{
		/// <summary>
		/// Shared by every calendar command: a reschedule writes into it, Calendar prints its
		/// details after Finish and then clears them, so each command prints only its own
		/// rescheduled items.
		/// </summary>
		private static readonly CalendarItemCollection s_NoItems = new CalendarItemCollection(DateTime.Today, DateTime.Today);

		public static int Main(string[] args)
		{
			// "--db FILE" sets the path. Without it, Database.Path keeps whatever value it already
			// holds, and an empty value ends the run with exit code 2.
			int db = Array.IndexOf(args, "--db");
			if (db >= 0 && db + 1 < args.Length) Database.Path = args[db + 1];
			if (string.IsNullOrEmpty(Database.Path))
			{
				Console.Error.WriteLine("usage: Host.exe --db FILE (or set HEARINGS_DB)");
				return 2;
			}
			// The database is made before any command runs, so the first command already finds the
			// schema and the sample data.
			CreateDatabase(Database.Path);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				// Blank lines and lines starting with "#" are neither echoed nor executed, so
				// Execute always receives at least one word.
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
				Console.WriteLine("> " + line);
				Console.WriteLine(Execute(line));
			}
			return 0;
		}

		/// <summary>Makes the database from db/schema.sql and db/sample.sql when the file is missing.</summary>
		public static void CreateDatabase(string path)
		{
			// An existing file is left untouched, so the sample rows are loaded only once.
			if (File.Exists(path)) return;
			string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "db");
			Database.Path = path;
			// The schema comes first in the single script, so its tables exist before the sample
			// rows are inserted.
			Database.ExecuteScript(File.ReadAllText(Path.Combine(folder, "schema.sql")) + File.ReadAllText(Path.Combine(folder, "sample.sql")));
		}

		/// <summary>Words of a command; "double quoted" text is one word.</summary>
		private static List<string> Words(string line)
		{
			// Example: `set name "Old Town Hall"` gives the three words set, name and Old Town
			// Hall. An empty pair of quotes gives an empty word.
			return Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Cast<Match>().Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
		}

		private static object Arg(string word)
		{
			int n;
			// "12" becomes the int 12, "true" and "false" become bools, "null" becomes null, and
			// any other word stays a string.
			if (int.TryParse(word, out n)) return n;
			if (word == "true" || word == "false") return word == "true";
			return word == "null" ? null : word;
		}

		/// <summary>Runs one command and returns what it printed.</summary>
		public static string Execute(string line)
		{
			Browser b = Browser.Current;
			List<string> w = Words(line);
			string output = null;
			try
			{
				// A command with too few words throws from the list indexer, and the catch below
				// logs that exception as "error: ...".
				switch (w[0])
				{
					case "user": b.SignIn(w[1]); break;
					case "open": b.Open(w[1], w.Skip(2).Select(Arg).ToArray()); break;
					// The remaining words are joined with single spaces, so runs of spaces in
					// unquoted text collapse to one.
					case "set": b.Set(w[1], string.Join(" ", w.Skip(2))); break;
					case "select": b.Select(w[1], w.Skip(2).ToArray()); break;
					case "delete": b.Delete(w[1], w[2]); break;
					case "zoom": b.Zoom(w[1], w[2]); break;
					case "click":
						int from = w.IndexOf("from");
						// Words between the name and "from" become the arguments, and the word
						// after "from" is the third parameter. For example, "click Save 5 true
						// from grid" calls Click("Save", [5, true], "grid").
						b.Click(w[1], w.Skip(2).Take((from < 0 ? w.Count : from) - 2).Select(Arg).ToArray(), from < 0 ? null : w[from + 1]);
						break;
					case "tab": b.Tab(w[1]); break;
					case "answer": b.Answer(w[1]); break;
					case "prev": b.Previous(w.Count > 1 ? Arg(w[1]) : null); break;
					case "next": b.Next(w.Count > 1 ? Arg(w[1]) : null); break;
					case "edit": b.Edit(); break;
					case "calendar": output = Calendar(b, w); break;
					case "show": output = b.Describe(); break;
					default: b.Log.Add("unknown command " + w[0]); break;
				}
			}
			catch (Exception e)
			{
				b.Log.Add("error: " + e.Message);
			}
			// Command output is appended after the log lines, and the log is cleared so the next
			// command returns only its own lines.
			if (output != null) b.Log.Add(output);
			string text = string.Join(Environment.NewLine, b.Log);
			b.Log.Clear();
			return text;
		}

		private static string Calendar(Browser b, List<string> w)
		{
			// The calendar is the last open applet that implements ICalendarPopulator.
			ICalendarPopulator calendar = b.Applets.OfType<ICalendarPopulator>().LastOrDefault();
			if (calendar == null) return "no calendar open";
			Result r;
			if (w[1] == "zoom") r = calendar.OnZoom(w[2]);
			else if (w[1] == "reschedule") r = calendar.OnRescheduleItem(w[2], w[3], DateTime.Parse(w[4]), s_NoItems);
			else
			{
				CalendarItemCollection items = new CalendarItemCollection(DateTime.Parse(w[2]), DateTime.Parse(w[3]));
				// "completed" and "unassigned" count wherever they appear in the command,
				// including at the date positions.
				r = w[1] == "summary" ? calendar.GetSummaryCalendarItems(items, new string[0], w.Contains("completed"), w.Contains("unassigned"))
					: calendar.GetDetailCalendarItems(items, new string[0], w.Contains("completed"), w.Contains("unassigned"));
				foreach (SummaryCalendarItem i in items.Summary) b.Log.Add("  " + i.Day.ToString("yyyy-MM-dd") + " " + i.Text);
				foreach (DetailCalendarItem i in items.Detail) b.Log.Add("  " + i.Key + " " + i.Start.ToString("yyyy-MM-dd HH:mm") + " " + i.Type + " - " + i.Description);
				if (items.CanReschedule) b.Log.Add("  reschedulable: " + items.RescheduleText);
			}
			b.Finish(r);
			foreach (DetailCalendarItem i in s_NoItems.Detail) b.Log.Add("  rescheduled " + i.Key + " " + i.Start.ToString("yyyy-MM-dd HH:mm") + (i.CanReschedule ? " (reschedulable)" : ""));
			s_NoItems.Detail.Clear();
			return null;
		}
	}
}
