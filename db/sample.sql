-- Reference data the rest of the product would hold: case types and statuses, hearing types,
-- result codes and the codes each type allows, detail types, users and rights, three cases.
INSERT INTO CaseType VALUES (2, 'RES', 'Residential'), (3, 'COM', 'Commercial');
INSERT INTO CaseInfoStatus VALUES ('OPEN', 'Open', 'HEARD'), ('HEARD', 'Hearing held', 'CLOSED'), ('CLOSED', 'Closed', NULL);
INSERT INTO "Case" VALUES (2, 'CE-1001', 2, 'OPEN'), (3, 'CE-1002', 3, 'OPEN'), (4, 'CE-1003', 2, 'HEARD');
INSERT INTO CaseHearingResult VALUES ('DISM', 'Dismissed'), ('FINE', 'Fine imposed'), ('CONT', 'Continued');
INSERT INTO CaseHearingType VALUES
	(2, 'ABATE', 'Abatement hearing', 2, '2020-01-01 00:00:00', NULL, 0, 'Swear in the inspector. Read the notice of violation.', 0, 14, 'Room 101'),
	(3, 'APPEAL', 'Appeal hearing', 3, '2020-01-01 00:00:00', NULL, 0, NULL, 1, 7, 'Room 202'),
	(4, 'ABATE', 'Abatement hearing', 2, '2010-01-01 00:00:00', '2015-01-01 00:00:00', 0, NULL, 0, 10, 'Old hall');
INSERT INTO CaseHearingTypeAttendee VALUES (2, 2, 'Inspector Reyes', 'Inspector'), (3, 2, 'Judge Moss', 'Hearing officer');
INSERT INTO FilterCode VALUES (2, 1, 2, 'DISM'), (3, 1, 2, 'FINE'), (4, 1, 3, 'DISM'), (5, 1, 3, 'CONT');
INSERT INTO AccessItem VALUES
	(2, 'CDR/Code Enforcement/Hearing Details/Site Visit/View'),
	(3, 'CDR/Code Enforcement/Hearing Details/Witness/View'),
	(4, 'CDR/Code Enforcement/Case Details/Owner/View'),
	(5, 'CDR/Code Enforcement/Case Details/Lien/View');
INSERT INTO AddOnConditionFormula VALUES (2, 'Always');
INSERT INTO HearingDetailType VALUES
	(2, 2, 'Site visit', '', 1, NULL, 2, 2),
	(3, 2, 'Witness statement', 'Welririx.CDR.CodeEnforcement.CaseHearingViewerDetailsTab', 2, NULL, 3, 2);
INSERT INTO CaseDetailType VALUES (2, 'Owner', 4), (3, 'Lien', 5);
INSERT INTO Users VALUES (2, 'clerk', 'Clerk Ada Byrne'), (3, 'viewer', 'Viewer Ben Cole');
INSERT INTO UserRight VALUES
	(2, 2, 'CDR/Code Enforcement'),
	(3, 3, 'CDR/Code Enforcement/Case Types/RES/Hearing/ABATE/View Hearing/View Hearing'),
	(4, 3, 'CDR/Code Enforcement/Case Types/RES/Hearing/ABATE/View Hearing/View Attendees/View Attendees'),
	(5, 3, 'CDR/Code Enforcement/Status Codes/Hearing/View Hearing/View'),
	(6, 3, 'CDR/Code Enforcement/Status Codes/Hearing/View Hearing/View Attendees/View');
