/*
 * Business components for cases and their hearings, built on the framework's Component, whose Get,
 * Set, Ref and Children accessors hold field values, referenced records and child collections.
 * CaseHearing carries the work that spans several records: adding, updating and deleting hearings
 * with their attendees, log entries and details runs inside InTransaction, which commits or rolls
 * back depending on the combined Result. Collections that have a write-only int property narrow
 * their load through Filter, and Synchronize uses freshly loaded collections of that kind to
 * compare stored rows with the ones in memory. The bulk update checks result codes through
 * CDRUtils.ValidateFilterCode, and HearingDetail logs each change and deletes that log together
 * with itself.
 */
using System;
using System.Collections;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// One hearing of a case, with its attendees, log entries and details. A hearing without a
	/// result holds the result code " ".
	/// </summary>
	public class CaseHearing : Component, ICaseHearing
	{
		public int CaseHearingKey { get { return Get<int>(); } set { Set(value); } }
		public ICase Case { get { return Ref<Case>(); } }
		public ICaseHearingType HearingType { get { return Ref<CaseHearingType>(); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public string Location { get { return Get<string>(); } set { Set(value); } }
		public string DocketNumber { get { return Get<string>(); } set { Set(value); } }
		public string Comments { get { return Get<string>(); } set { Set(value); } }
		public DateTime ScheduleDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		public DateTime StartDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		public DateTime CompleteDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		public string RecordedBy { get { return Get<string>(); } set { Set(value); } }
		public string ResultNotes { get { return Get<string>(); } set { Set(value); } }
		public IComponentCollection HearingAttendees { get { return Children<CaseHearingAttendeeCollection>(); } }
		public IComponentCollection HearingLogs { get { return Children<CaseHearingLogCollection>(); } }
		public IComponentCollection Details { get { return Children<HearingDetailCollection>(); } }

		public ICaseHearingResult HearingResult
		{
			get
			{
				// Reading this property rewrites an empty code as a single space on the referenced
				// result component itself. Callers therefore never see a zero-length code.
				CaseHearingResult result = Ref<CaseHearingResult>();
				if (result.Code.Length == 0)
				{
					result.Code = " ";
				}
				return result;
			}
		}

		/// <summary>
		/// Inserts the hearing with its attendees and log entries in one transaction; entries added
		/// before the save carry temporary keys and get real ones.
		/// </summary>
		public Result AddHearing()
		{
			return InTransaction(() =>
			{
				// A blank or whitespace code is stored as one space.
				HearingResult.Code = HearingResult.Code.Trim().Length == 0 ? " " : HearingResult.Code;
				// The hearing is inserted before its children, because each child is given
				// CaseHearingKey after this call.
				Result r = Add();
				foreach (CaseHearingAttendee attendee in HearingAttendees)
				{
					attendee.CaseHearing.CaseHearingKey = CaseHearingKey;
					// Setting the key to 0 drops any temporary key from before the save, so Add
					// inserts the attendee as a new row.
					attendee.HearingAttendeeKey = 0;
					// The results are combined with +=, and InTransaction chooses commit or
					// rollback from the combined value.
					r += attendee.Add();
				}
				foreach (CaseHearingLog log in HearingLogs)
				{
					log.CaseHearing = this;
					log.HearingLogKey = 0;
					r += log.Add();
				}
				return r;
			});
		}

		/// <summary>Runs the work in one transaction: committed when it succeeds, else rolled back.</summary>
		private Result InTransaction(Func<Result> work)
		{
			Result r = BeginTransaction();
			try
			{
				r += work();
				// The result of the commit or rollback is added to the result that is returned, so
				// a failed commit is also reported.
				return r + (r.IsSuccess ? CommitTransaction() : RollBackTransaction());
			}
			catch (Exception)
			{
				// On an exception the transaction is rolled back, and the exception is rethrown
				// with its original stack trace.
				RollBackTransaction();
				throw;
			}
		}

		/// <summary>
		/// Updates the hearing and brings its stored attendees and log entries in line with its
		/// collections: new entries are added, changed ones updated, removed ones deleted.
		/// </summary>
		public Result UpdateHearing()
		{
			return InTransaction(() =>
			{
				Result r = Update();
				// New collections filtered by the hearing key hold the stored rows, kept apart
				// from the edited collections in memory.
				CaseHearingAttendeeCollection storedAttendees = new CaseHearingAttendeeCollection { User = User, CaseHearing = CaseHearingKey };
				r += Synchronize(HearingAttendees, storedAttendees, item => ((CaseHearingAttendee)item).CaseHearing.CaseHearingKey = CaseHearingKey);
				CaseHearingLogCollection storedLogs = new CaseHearingLogCollection { User = User, CaseHearing = CaseHearingKey };
				return r + Synchronize(HearingLogs, storedLogs, item => ((CaseHearingLog)item).CaseHearing = this);
			});
		}

		private static Result Synchronize(IComponentCollection items, IComponentCollection stored, Action<IComponent> attach)
		{
			Result r = stored.Load();
			// Example: stored keys 1, 2 and 3 against in-memory keys 2, 3 and -1. Key 1 is deleted
			// here; in the second loop 2 and 3 are updated, and -1 is attached, reset to 0 and
			// added.
			foreach (IComponent old in stored)
			{
				IComponent kept;
				if (items.FindByKey(Converter.CastToInt(old.KeyValue), out kept).IsNoDataFound)
				{
					r += old.Delete();
				}
			}
			foreach (IComponent item in items)
			{
				IComponent existing;
				if (stored.FindByKey(Converter.CastToInt(item.KeyValue), out existing).IsNoDataFound)
				{
					// The new row is attached to this hearing before the insert, so it is stored
					// under the hearing's key.
					attach(item);
					item.KeyValue = 0;
					r += item.Add();
				}
				else
				{
					r += item.Update();
				}
			}
			return r;
		}

		/// <summary>
		/// Deletes the hearings of the listed keys with their attendees, log entries and details, in
		/// one transaction.
		/// </summary>
		public Result DeleteMultipleHearings(ArrayList keys)
		{
			return InTransaction(() =>
			{
				Result r = Result.Success;
				foreach (object key in keys)
				{
					CaseHearing hearing = new CaseHearing { User = User, CaseHearingKey = Converter.CastToInt(key) };
					// A key with no stored hearing is skipped and does not affect the result.
					if (hearing.LoadByKey().IsNoDataFound)
					{
						continue;
					}
					// Attendees, log entries and details are deleted before the hearing row. Each
					// detail's own Delete also removes its change log first.
					foreach (IComponent child in hearing.HearingAttendees.Cast<IComponent>().Concat(hearing.HearingLogs.Cast<IComponent>()))
					{
						r += child.Delete();
					}
					foreach (HearingDetail detail in hearing.Details)
					{
						r += detail.Delete();
					}
					r += hearing.Delete();
				}
				return r;
			});
		}

		/// <summary>
		/// Applies the name/value pairs to each listed hearing and saves it. On return the list holds
		/// the keys of the hearings left unsaved because their type does not allow the result code.
		/// </summary>
		public Result UpdateMutlipleHearingsWithDetails(ref ArrayList keys, params object[] fieldValuePairs)
		{
			// This method uses no transaction, so each valid hearing is saved on its own, whatever
			// happens to the others.
			Result r = Result.Success;
			ArrayList failed = new ArrayList();
			foreach (object key in keys)
			{
				CaseHearing hearing = new CaseHearing { User = User, CaseHearingKey = Converter.CastToInt(key) };
				r += hearing.LoadByKey();
				bool valid = true;
				// Items are read as name/value pairs: ("Location", "Room 2", "Result", "X") gives
				// two pairs. A trailing name without a value and any unknown name are ignored.
				for (int i = 0; i + 1 < fieldValuePairs.Length; i += 2)
				{
					object value = fieldValuePairs[i + 1];
					switch (Converter.CastToString(fieldValuePairs[i]))
					{
						case "DateTime":
							hearing.ScheduleDateTime = ToDate(value);
							break;
						case "Location":
							hearing.Location = Converter.CastToString(value);
							break;
						case "Result":
							string code = Converter.CastToString(value).Trim();
							// A blank code skips validation and is stored as " ". A code that the
							// table does not allow for this hearing's type marks the hearing
							// invalid, while later pairs are still applied in memory.
							if (code.Length > 0 && !CDRUtils.ValidateFilterCode(CDRProductFamily.CodeEnforcement, CDRFilterCodeGroupType.HearingResult, hearing.HearingType.HearingTypeKey, code, User))
							{
								valid = false;
							}
							hearing.HearingResult.Code = code.Length > 0 ? code : " ";
							break;
						case "ResultDate":
							hearing.CompleteDateTime = ToDate(value);
							break;
						case "RecordBy":
							hearing.RecordedBy = Converter.CastToString(value);
							break;
						case "ResultNotes":
							hearing.ResultNotes = Converter.CastToString(value);
							break;
					}
				}
				if (valid)
				{
					r += hearing.Update();
				}
				else
				{
					failed.Add(key);
				}
			}
			// The caller's list is replaced by the unsaved keys, and it is empty when every
			// hearing passed validation.
			keys = failed;
			return r;
		}

		private static DateTime ToDate(object value)
		{
			// A DateTime value is used as it is, blank text becomes DateTime.MinValue, and other
			// text goes through DateTime.Parse, which throws on text it cannot read.
			if (value is DateTime)
			{
				return (DateTime)value;
			}
			string text = Converter.CastToString(value).Trim();
			return text.Length == 0 ? DateTime.MinValue : DateTime.Parse(text);
		}

		/// <summary>
		/// isOkay is false when the type has a maximum load and that many hearings of the type are
		/// already scheduled on that day.
		/// </summary>
		public Result IsHearingMaxLoadOkay(ICaseHearingType hearingType, DateTime scheduleDate, out bool isOkay)
		{
			isOkay = true;
			// The cast needs the concrete CaseHearingType. A maximum of 0 or below means no limit
			// and skips the query.
			int maxLoad = ((CaseHearingType)hearingType).MaxLoad;
			if (maxLoad <= 0)
			{
				return Result.Success;
			}
			// The window covers the whole calendar day of the date: a date at 14:30 counts
			// hearings from 00:00:00 to 23:59:59 of that day.
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseHearing.HearingType", ComparisonOperator.EQUAL, hearingType.HearingTypeKey));
			where.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseHearing.ScheduleDateTime", ComparisonOperator.GREATER_THAN_EQUAL, scheduleDate.Date));
			where.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseHearing.ScheduleDateTime", ComparisonOperator.LESS_THAN_EQUAL, scheduleDate.Date.AddDays(1).AddSeconds(-1)));
			CaseHearingCollection scheduled = new CaseHearingCollection { User = User };
			Result r = scheduled.Load(where);
			// With a maximum of 3, two stored hearings give true and three give false.
			isOkay = scheduled.Count < maxLoad;
			return r;
		}

		/// <summary>
		/// The hearing takes the type, its schedule date (the given date plus the type's schedule
		/// days), its location and its default attendees in place of its own.
		/// </summary>
		public Result PopulateHearingfromType(ICaseHearingType hearingType, DateTime date)
		{
			CaseHearingType type = (CaseHearingType)hearingType;
			SetRef(type, "HearingType");
			// The time of day is dropped. A date at 15:00 with ScheduleDays 10 becomes midnight
			// ten days later.
			ScheduleDateTime = date.Date.AddDays(type.ScheduleDays);
			Location = type.Location;
			// Existing attendees are cleared first, so the type's defaults replace them. The new
			// attendees carry no key until AddHearing stores them.
			Result r = HearingAttendees.Clear();
			foreach (CaseHearingTypeAttendee defaultAttendee in type.DefaultAttendees)
			{
				CaseHearingAttendee attendee = new CaseHearingAttendee { User = User, Name = defaultAttendee.Name, Title = defaultAttendee.Title };
				r += HearingAttendees.Add(attendee);
			}
			return r;
		}
	}

	public class CaseHearingCollection : ComponentCollection<CaseHearing>, ICaseHearingCollection
	{
	}

	public class CaseHearingResult : Component, ICaseHearingResult
	{
		public string Code { get { return Get<string>(); } set { Set(value); } }
		public string Description { get { return Get<string>(); } set { Set(value); } }
	}

	public class CaseHearingType : Component, ICaseHearingType
	{
		public int HearingTypeKey { get { return Get<int>(); } set { Set(value); } }
		public string HearingType { get { return Get<string>(); } set { Set(value); } }
		public string Description { get { return Get<string>(); } set { Set(value); } }
		public CaseTypeInfo CaseType { get { return Ref<CaseTypeInfo>(); } }
		public DateTime EffectiveDate { get { return Get<DateTime>(); } set { Set(value); } }
		public DateTime ExpireDate { get { return Get<DateTime>(); } set { Set(value); } }
		public int AddOnProcessState { get { return Get<int>(); } }
		public string StandardOperationProcedure { get { return Get<string>(); } }
		public int MaxLoad { get { return Get<int>(); } }
		/// <summary>Days from the given date to a new hearing's schedule date.</summary>
		public int ScheduleDays { get { return Get<int>(); } }
		public string Location { get { return Get<string>(); } }
		public IComponentCollection DefaultAttendees { get { return Children<CaseHearingTypeAttendeeCollection>(); } }
	}

	public class CaseHearingTypeCollection : ComponentCollection<CaseHearingType>, ICaseHearingTypeCollection
	{
		public int CaseType { set { Filter(value); } }
	}

	/// <summary>An attendee that a hearing of the type gets by default.</summary>
	public class CaseHearingTypeAttendee : Component
	{
		public int HearingTypeAttendeeKey { get { return Get<int>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public string Title { get { return Get<string>(); } set { Set(value); } }
	}

	public class CaseHearingTypeAttendeeCollection : ComponentCollection<CaseHearingTypeAttendee>
	{
	}

	public class CaseHearingAttendee : Component, ICaseHearingAttendee
	{
		public int HearingAttendeeKey { get { return Get<int>(); } set { Set(value); } }
		public ICaseHearing CaseHearing { get { return Ref<CaseHearing>(); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public string Title { get { return Get<string>(); } set { Set(value); } }
		public string Comments { get { return Get<string>(); } set { Set(value); } }
	}

	public class CaseHearingAttendeeCollection : ComponentCollection<CaseHearingAttendee>, ICaseHearingAttendeeCollection
	{
		/// <summary>
		/// Write-only, because setting it only restricts the next load to one hearing's attendees.
		/// </summary>
		public int CaseHearing { set { Filter(value); } }

		/// <summary>True when an attendee of the same name and title is in the collection.</summary>
		public bool FindAttendee(ICaseHearingAttendee attendee)
		{
			// Two attendees match only when both Name and Title are equal; Comments are not
			// compared.
			return this.Cast<ICaseHearingAttendee>().Any(a => a.Name == attendee.Name && a.Title == attendee.Title);
		}
	}

	public class CaseHearingLog : Component, ICaseHearingLog
	{
		public int HearingLogKey { get { return Get<int>(); } set { Set(value); } }
		public ICaseHearing CaseHearing { get { return Ref<CaseHearing>(); } set { SetRef(value); } }
		public string LogType { get { return Get<string>(); } set { Set(value); } }
		public string LoggedBy { get { return Get<string>(); } set { Set(value); } }
		public DateTime LogDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		public string Comments { get { return Get<string>(); } set { Set(value); } }

		public Result AddHearingLog()
		{
			return Add();
		}

		public Result UpdateHearingLog()
		{
			return Update();
		}
	}

	public class CaseHearingLogCollection : ComponentCollection<CaseHearingLog>
	{
		public int CaseHearing { set { Filter(value); } }
	}

	public class HearingDetail : Component, IHearingDetail
	{
		public int HearingDetailKey { get { return Get<int>(); } set { Set(value); } }
		public ICaseHearing CaseHearing { get { return Ref<CaseHearing>(); } }
		public IHearingDetailType HearingDetailType { get { return Ref<HearingDetailType>(); } }
		public string Comments { get { return Get<string>(); } set { Set(value); } }

		public Result AddHearingDetail()
		{
			return Add();
		}

		/// <summary>Saves the detail and logs the change: date, user and what changed.</summary>
		public Result UpdateHearingDetail()
		{
			HearingDetail stored = new HearingDetail { User = User, HearingDetailKey = HearingDetailKey };
			// The stored copy is read before Update, because afterwards it would already hold the
			// new comments.
			Result r = stored.LoadByKey();
			// Example: stored "old" and current "new" give the change text "Comments: 'old' to
			// 'new'".
			string change = stored.Comments == Comments ? "No change" : "Comments: '" + stored.Comments + "' to '" + Comments + "'";
			r += Update();
			// LoggedBy is empty when no user is set, and the log row refers to the detail by its
			// key.
			HearingDetailLog log = new HearingDetailLog { User = User, HearingDetail = HearingDetailKey, LogDateTime = DateTime.Now, LoggedBy = User == null ? "" : User.Employee, Change = change };
			return r + log.Add();
		}

		/// <summary>Drops the detail's loaded children, so the next load starts clean.</summary>
		public Result RemoveAgencyChildren()
		{
			ClearChildren();
			return Result.Success;
		}

		/// <summary>Deletes the detail with its change log.</summary>
		public override Result Delete()
		{
			HearingDetailLogCollection logs = new HearingDetailLogCollection { User = User, HearingDetail = HearingDetailKey };
			// Log rows are deleted before the detail itself.
			Result r = logs.Load();
			foreach (IComponent log in logs)
			{
				r += log.Delete();
			}
			return r + base.Delete();
		}
	}

	public class HearingDetailCollection : ComponentCollection<HearingDetail>
	{
	}

	public class HearingDetailType : Component, IHearingDetailType
	{
		public int HearingDetailTypeKey { get { return Get<int>(); } set { Set(value); } }
		public ICaseHearingType HearingType { get { return Ref<CaseHearingType>(); } }
		public string Description { get { return Get<string>(); } }
		public string ClassName { get { return Get<string>(); } }
		public AccessItem AccessItem { get { return Ref<AccessItem>(); } }
	}

	public class HearingDetailLog : Component
	{
		public int HearingDetailLogKey { get { return Get<int>(); } set { Set(value); } }
		public int HearingDetail { get { return Get<int>(); } set { Set(value); } }
		public DateTime LogDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		public string LoggedBy { get { return Get<string>(); } set { Set(value); } }
		public string Change { get { return Get<string>(); } set { Set(value); } }
	}

	public class HearingDetailLogCollection : ComponentCollection<HearingDetailLog>, IHearingDetailLogCollection
	{
		public int HearingDetail { set { Filter(value); } }
	}

	public class AccessItem : Component
	{
		public int AccessId { get { return Get<int>(); } set { Set(value); } }
		public string Path { get { return Get<string>(); } }
	}

	public class Case : Component, ICase
	{
		public int CaseKey { get { return Get<int>(); } set { Set(value); } }
		public string CaseNumber { get { return Get<string>(); } }
		public CaseTypeInfo CaseType { get { return Ref<CaseTypeInfo>(); } }
		public CaseInfoStatus CaseInfoStatus { get { return Ref<CaseInfoStatus>(); } }
		public IComponentCollection Details { get { return Children<CaseDetailCollection>(); } }

		/// <summary>Moves the case to its status's next status, when there is one, and saves it.</summary>
		public Result ProcessNextState()
		{
			string next = CaseInfoStatus.NextStatus;
			// A whitespace-only next status leaves the case unchanged and returns Success.
			if (next.Trim().Length == 0)
			{
				return Result.Success;
			}
			// The code is written on the referenced status component, and then the case is saved.
			CaseInfoStatus.Code = next;
			return Update();
		}
	}

	/// <summary>A case type; the class takes another name because C# allows no member named as its class.</summary>
	public class CaseTypeInfo : Component
	{
		/// <summary>
		/// Maps this component to the "CaseType" table instead of one named after the class.
		/// </summary>
		protected override string TableName { get { return "CaseType"; } }
		public int CaseTypeKey { get { return Get<int>(); } set { Set(value); } }
		public string CaseType { get { return Get<string>(); } }
		public string Description { get { return Get<string>(); } }
	}

	public class CaseInfoStatus : Component
	{
		public string Code { get { return Get<string>(); } set { Set(value); } }
		public string Description { get { return Get<string>(); } }
		public string NextStatus { get { return Get<string>(); } }
	}

	public class CaseDetail : Component, ICaseDetail
	{
		public int CaseDetailKey { get { return Get<int>(); } set { Set(value); } }
		public ICase Case { get { return Ref<Case>(); } }
		public CaseDetailType CaseDetailType { get { return Ref<CaseDetailType>(); } }

		public Result AddCaseDetail()
		{
			return Add();
		}
	}

	public class CaseDetailCollection : ComponentCollection<CaseDetail>
	{
	}

	public class CaseDetailType : Component
	{
		public int CaseDetailTypeKey { get { return Get<int>(); } set { Set(value); } }
		public string Description { get { return Get<string>(); } }
		public AccessItem AccessItem { get { return Ref<AccessItem>(); } }
	}

	public class CaseDetailTypeCollection : ComponentCollection<CaseDetailType>
	{
	}
}
