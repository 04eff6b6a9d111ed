// Stand-in for the maker's core library (Welririx.Core): results, conversions and the server
// application's component factory. Written from the callers in src/; not the maker's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Welririx.Security;

namespace Welririx.Core
{
	public enum ResultSeverity
	{
		Success,
		Information,
		Warning,
		Error,
		ERROR
	}

	/// <summary>
	/// Outcome of an operation. NoDataFound counts as success; + keeps the worse of the two.
	/// </summary>
	public class Result
	{
		public int Code { get; private set; }
		public ResultSeverity Severity { get; private set; }
		public string Description { get; private set; }

		public Result(int code, ResultSeverity severity, string message) : this(null, code, severity, message) {}

		public Result(object source, int code, ResultSeverity severity, string message)
		{
			Code = code;
			Severity = severity;
			Description = message ?? "";
		}

		public static Result Success { get { return new Result(0, ResultSeverity.Success, ""); } }
		public static Result NoDataFound { get { return new Result(100, ResultSeverity.Information, "No data found"); } }

		public bool IsSuccess { get { return Severity != ResultSeverity.Error && Severity != ResultSeverity.ERROR; } }
		public bool HasFailed { get { return !IsSuccess; } }
		public bool IsNoDataFound { get { return Code == 100 && Severity == ResultSeverity.Information; } }

		private int Rank { get { return IsSuccess ? (int)Severity : 9; } }

		public static Result operator +(Result a, Result b)
		{
			if (a == null) return b;
			if (b == null) return a;
			return b.Rank > a.Rank ? b : a;
		}
	}

	public static class Converter
	{
		public const string String_Empty = "";

		public static int CastToInt(object value)
		{
			if (value == null || value is DBNull) return 0;
			int n;
			if (value is string) return int.TryParse(((string)value).Trim(), out n) ? n : 0;
			return Convert.ToInt32(value);
		}

		public static string CastToString(object value)
		{
			return (value == null || value is DBNull) ? "" : value.ToString();
		}
	}

	public static class NullDefault
	{
		public const string StringDefault = "";
	}

	/// <summary>
	/// Classes named by GetPageExtensionCollection, handed to ServerControlUtils.AddPageExtensionCollection.
	/// </summary>
	public class PageExtensionCollection : List<Type> {}

	public static class ServerApplication
	{
		/// <summary>
		/// Finds a class by its full name in the loaded assemblies, loading the program's folder's
		/// assemblies on first miss.
		/// </summary>
		public static Type FindType(string fullName)
		{
			Type t = Search(fullName);
			if (t == null)
			{
				foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
				{
					try { Assembly.LoadFrom(dll); } catch (Exception) {}
				}
				t = Search(fullName);
			}
			return t;
		}

		private static Type Search(string fullName)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.IsDynamic ? null : a.GetType(fullName);
				if (t != null) return t;
			}
			return null;
		}

		public static object NewComponent(string moniker, object unused, User user)
		{
			Type t = FindType(moniker);
			if (t == null) throw new TypeLoadException("No class " + moniker);
			object o = Activator.CreateInstance(t);
			Welririx.Core.Business.Component c = o as Welririx.Core.Business.Component;
			if (c != null) c.User = user;
			return o;
		}

		public static DateTime GetDateToday()
		{
			return DateTime.Today;
		}

		public static Welririx.Core.Data.SchemaLoader GetSchemaLoader(Welririx.Data.DataProvider provider)
		{
			return new Welririx.Core.Data.SchemaLoader(provider);
		}

		public static Result GetPageExtensionCollection(ArrayList classNames, out PageExtensionCollection coll)
		{
			coll = new PageExtensionCollection();
			foreach (object name in classNames)
			{
				Type t = FindType(Converter.CastToString(name));
				if (t != null) coll.Add(t);
			}
			if (coll.Count == 0) coll = null;
			return Result.Success;
		}
	}
}
