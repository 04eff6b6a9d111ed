using System;
using System.IO;
using System.Linq;
using Welririx.Data;
using Welririx.Hearings.Host;
using Welririx.UI.Web;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.Hearings.Tests
{
	/// <summary>
	/// Each test runs on a new database made from db/schema.sql and db/sample.sql, and drives the
	/// applets with the host's commands.
	/// </summary>
	public abstract class HostTest : IDisposable
	{
		private readonly string m_Path = Path.Combine(Path.GetTempPath(), "hearings-test-" + Guid.NewGuid().ToString("N") + ".db");

		protected HostTest()
		{
			Browser.Current = new Browser();
			Program.CreateDatabase(m_Path);
		}

		public void Dispose()
		{
			Database.Path = null;
			File.Delete(m_Path);
		}

		/// <summary>Runs host commands and returns what the last one printed.</summary>
		protected static string Run(params string[] lines)
		{
			string output = null;
			foreach (string line in lines) output = Program.Execute(line);
			return output;
		}

		protected static object Sql(string sql, params object[] values)
		{
			return Database.Query(sql, values).Rows.Cast<System.Data.DataRow>().Select(r => r[0]).FirstOrDefault();
		}

		/// <summary>Creates a hearing for a case through the case viewer, as a user would.</summary>
		protected static void CreateHearing(int caseKey, string name, string schedule = null)
		{
			Run("open Welririx.CDR.CodeEnforcement.CaseViewerApplet " + caseKey, "click OnAddNewCaseHearing", "set ebName " + name);
			if (schedule != null) Run("set ebScheduleOn " + schedule);
			Run("click OnSaveHearing", "click OnCloseCase");
		}
	}
}
