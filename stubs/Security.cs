// Stand-in for the sign-in service (Welririx.Security): the signed-in user is a row of the Users
// table, and rights are paths in the UserRight table. A right held on a path grants that path and
// every path below it.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Data;

namespace Welririx.Security
{
	public class UserInfo
	{
		public DataProvider UsersDefaultProvider { get { return new DataProvider(); } }
	}

	public class User
	{
		private readonly List<string> m_Rights = new List<string>();

		public int UserKey { get; private set; }
		public string UserName { get; private set; }
		public string Employee { get; private set; }
		public UserInfo UserInfo { get { return new UserInfo(); } }

		/// <summary>Signs in the user of that name; null when there is none.</summary>
		public static User SignIn(string userName)
		{
			DataTable t = Database.Query("SELECT UserKey, UserName, Employee FROM Users WHERE UserName = @p0", userName);
			if (t.Rows.Count == 0) return null;
			User u = new User { UserKey = (int)t.Rows[0][0], UserName = (string)t.Rows[0][1], Employee = Converter.CastToString(t.Rows[0][2]) };
			foreach (DataRow r in Database.Query("SELECT Path FROM UserRight WHERE Users = @p0", u.UserKey).Rows) u.m_Rights.Add((string)r[0]);
			return u;
		}

		public DataProvider GetProvider()
		{
			return new DataProvider();
		}

		private bool Holds(string path)
		{
			return m_Rights.Any(r => path == r || path.StartsWith(r + "/", StringComparison.Ordinal));
		}

		public bool HaveAccRight(string typePath, string statusPath)
		{
			return Holds(typePath) && Holds(statusPath);
		}

		public bool HasAccess(params string[] segments)
		{
			return Holds(string.Join("/", segments));
		}

		public bool HasAccess(IList<string> segments)
		{
			return Holds(string.Join("/", segments));
		}

		public Result GetAccPath(int accessId, ref string path)
		{
			DataTable t = Database.Query("SELECT Path FROM AccessItem WHERE AccessId = @p0", accessId);
			if (t.Rows.Count == 0) return new Result(300, ResultSeverity.Error, "No access item " + accessId);
			path = (string)t.Rows[0][0];
			return Result.Success;
		}

		public Result GetAccessPath(int accessId, out IList<string> path)
		{
			string p = null;
			Result r = GetAccPath(accessId, ref p);
			path = p == null ? new List<string>() : p.Split('/').ToList();
			return r;
		}
	}
}
