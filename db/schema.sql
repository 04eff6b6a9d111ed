-- Hearings module: one table per component (table = class name, column = property name).
-- A column holding another component's key names that component's table in a FOREIGN KEY clause;
-- the data layer follows these clauses for CommonIDs. Integer keys are above 1.
CREATE TABLE CaseType (CaseTypeKey INTEGER PRIMARY KEY, CaseType TEXT, Description TEXT);
CREATE TABLE CaseInfoStatus (Code TEXT PRIMARY KEY, Description TEXT, NextStatus TEXT REFERENCES CaseInfoStatus (Code));
CREATE TABLE "Case" (CaseKey INTEGER PRIMARY KEY, CaseNumber TEXT,
	CaseType INTEGER REFERENCES CaseType (CaseTypeKey), CaseInfoStatus TEXT REFERENCES CaseInfoStatus (Code));
CREATE TABLE CaseHearingResult (Code TEXT PRIMARY KEY, Description TEXT);
CREATE TABLE CaseHearingType (HearingTypeKey INTEGER PRIMARY KEY, HearingType TEXT, Description TEXT,
	CaseType INTEGER REFERENCES CaseType (CaseTypeKey), EffectiveDate DATETIME, ExpireDate DATETIME, AddOnProcessState INTEGER,
	StandardOperationProcedure TEXT, MaxLoad INTEGER, ScheduleDays INTEGER, Location TEXT);
CREATE TABLE CaseHearingTypeAttendee (HearingTypeAttendeeKey INTEGER PRIMARY KEY,
	CaseHearingType INTEGER REFERENCES CaseHearingType (HearingTypeKey), Name TEXT, Title TEXT);
CREATE TABLE CaseHearing (CaseHearingKey INTEGER PRIMARY KEY, "Case" INTEGER REFERENCES "Case" (CaseKey),
	HearingType INTEGER REFERENCES CaseHearingType (HearingTypeKey), HearingResult TEXT REFERENCES CaseHearingResult (Code),
	Name TEXT, Location TEXT, DocketNumber TEXT, Comments TEXT, ScheduleDateTime DATETIME, StartDateTime DATETIME,
	CompleteDateTime DATETIME, RecordedBy TEXT, ResultNotes TEXT);
CREATE TABLE CaseHearingAttendee (HearingAttendeeKey INTEGER PRIMARY KEY, CaseHearing INTEGER REFERENCES CaseHearing (CaseHearingKey),
	Name TEXT, Title TEXT, Comments TEXT);
CREATE TABLE CaseHearingLog (HearingLogKey INTEGER PRIMARY KEY, CaseHearing INTEGER REFERENCES CaseHearing (CaseHearingKey),
	LogType TEXT, LoggedBy TEXT, LogDateTime DATETIME, Comments TEXT);
-- Result codes allowed per hearing type; GroupType 1 is CDRFilterCodeGroupType.HearingResult.
CREATE TABLE FilterCode (FilterCodeKey INTEGER PRIMARY KEY, GroupType INTEGER,
	HearingType INTEGER REFERENCES CaseHearingType (HearingTypeKey), Code TEXT REFERENCES CaseHearingResult (Code));
CREATE TABLE AccessItem (AccessId INTEGER PRIMARY KEY, Path TEXT);
CREATE TABLE AddOnConditionFormula (AddOnConditionFormulaKey INTEGER PRIMARY KEY, HandlerDisplayName TEXT);
CREATE TABLE HearingDetailType (HearingDetailTypeKey INTEGER PRIMARY KEY, HearingType INTEGER REFERENCES CaseHearingType (HearingTypeKey),
	Description TEXT, ClassName TEXT, DisplayOrder INTEGER, PagePath TEXT, AccessItem INTEGER REFERENCES AccessItem (AccessId),
	AddOnConditionFormula INTEGER REFERENCES AddOnConditionFormula (AddOnConditionFormulaKey));
CREATE TABLE HearingDetail (HearingDetailKey INTEGER PRIMARY KEY, CaseHearing INTEGER REFERENCES CaseHearing (CaseHearingKey),
	HearingDetailType INTEGER REFERENCES HearingDetailType (HearingDetailTypeKey), Comments TEXT);
CREATE TABLE HearingDetailLog (HearingDetailLogKey INTEGER PRIMARY KEY, HearingDetail INTEGER REFERENCES HearingDetail (HearingDetailKey),
	LogDateTime DATETIME, LoggedBy TEXT, Change TEXT);
CREATE TABLE CaseDetailType (CaseDetailTypeKey INTEGER PRIMARY KEY, Description TEXT, AccessItem INTEGER REFERENCES AccessItem (AccessId));
CREATE TABLE CaseDetail (CaseDetailKey INTEGER PRIMARY KEY, "Case" INTEGER REFERENCES "Case" (CaseKey),
	CaseDetailType INTEGER REFERENCES CaseDetailType (CaseDetailTypeKey));
-- The sign-in stand-in's users and their rights (paths; a right grants every path below it).
CREATE TABLE Users (UserKey INTEGER PRIMARY KEY, UserName TEXT, Employee TEXT);
CREATE TABLE UserRight (UserRightKey INTEGER PRIMARY KEY, Users INTEGER REFERENCES Users (UserKey), Path TEXT);
