/*
 * Interfaces through which the applets reach the components, each implemented by the class of the
 * same base name. Some of them give less access than their class: ICaseHearingAttendee exposes
 * Name and Title as read-only, and ICaseHearingLog exposes CaseHearing as write-only. ICaseHearing
 * also gathers the multi-hearing operations, so a single loaded hearing serves as the entry point
 * for bulk updates and deletes.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Business interfaces of the hearings module; the applets reach the components through these.
	/// </summary>
	public interface ICase : IComponent
	{
		int CaseKey { get; set; }
		CaseTypeInfo CaseType { get; }
		CaseInfoStatus CaseInfoStatus { get; }
		IComponentCollection Details { get; }
		Result ProcessNextState();
	}

	public interface ICaseHearing : IComponent
	{
		int CaseHearingKey { get; set; }
		ICase Case { get; }
		ICaseHearingType HearingType { get; }
		ICaseHearingResult HearingResult { get; }
		DateTime ScheduleDateTime { get; set; }
		string RecordedBy { get; set; }
		IComponentCollection HearingLogs { get; }
		IComponentCollection HearingAttendees { get; }
		IComponentCollection Details { get; }
		Result AddHearing();
		Result UpdateHearing();
		/// <summary>
		/// isOkay is always assigned, and it is true when the type sets no maximum.
		/// </summary>
		Result IsHearingMaxLoadOkay(ICaseHearingType hearingType, DateTime scheduleDate, out bool isOkay);
		Result PopulateHearingfromType(ICaseHearingType hearingType, DateTime date);
		/// <summary>
		/// The keys list goes in by ref and comes back holding only the keys of hearings that were
		/// not saved.
		/// </summary>
		Result UpdateMutlipleHearingsWithDetails(ref ArrayList keys, params object[] fieldValuePairs);
		Result DeleteMultipleHearings(ArrayList keys);
	}

	public interface ICaseHearingCollection : IComponentCollection
	{
	}

	public interface ICaseHearingType : IComponent
	{
		int HearingTypeKey { get; set; }
		string HearingType { get; set; }
		string Description { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		string StandardOperationProcedure { get; }
		CaseTypeInfo CaseType { get; }
	}

	public interface ICaseHearingTypeCollection : IComponentCollection
	{
		/// <summary>
		/// Setting this restricts the next load to the hearing types of one case type.
		/// </summary>
		int CaseType { set; }
	}

	public interface ICaseHearingAttendee : IComponent
	{
		int HearingAttendeeKey { get; set; }
		string Name { get; }
		string Title { get; }
		ICaseHearing CaseHearing { get; }
	}

	public interface ICaseHearingAttendeeCollection : IComponentCollection
	{
		/// <summary>
		/// Matching compares name and title only.
		/// </summary>
		bool FindAttendee(ICaseHearingAttendee attendee);
	}

	public interface ICaseHearingLog : IComponent
	{
		int HearingLogKey { get; set; }
		string LogType { get; set; }
		string LoggedBy { get; set; }
		DateTime LogDateTime { get; set; }
		string Comments { get; set; }
		/// <summary>
		/// Write-only here, so callers can attach a log entry to a hearing but cannot read the
		/// hearing back through this interface.
		/// </summary>
		ICaseHearing CaseHearing { set; }
		Result AddHearingLog();
		Result UpdateHearingLog();
	}

	public interface ICaseHearingResult : IComponent
	{
		string Code { get; set; }
	}

	public interface IHearingDetail : IComponent
	{
		int HearingDetailKey { get; set; }
		ICaseHearing CaseHearing { get; }
		IHearingDetailType HearingDetailType { get; }
		Result AddHearingDetail();
		Result UpdateHearingDetail();
		/// <summary>
		/// This only clears the detail's loaded children and always returns Success.
		/// </summary>
		Result RemoveAgencyChildren();
	}

	public interface IHearingDetailType : IComponent
	{
		int HearingDetailTypeKey { get; set; }
		ICaseHearingType HearingType { get; }
		string Description { get; }
		string ClassName { get; }
		AccessItem AccessItem { get; }
	}

	public interface IHearingDetailLogCollection : IComponentCollection
	{
		int HearingDetail { set; }
	}

	public interface ICaseDetail : IComponent
	{
		int CaseDetailKey { get; set; }
		ICase Case { get; }
		CaseDetailType CaseDetailType { get; }
		Result AddCaseDetail();
	}
}
