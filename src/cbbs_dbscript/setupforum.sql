/*
--*Added the administrator account (admin / admin)
*/
INSERT INTO cbbs_users (Username, Password, Name, Email, IsAdmin, MailingList, Activated)
VALUES ('admin', 'admin', 'Administrator', 'admin@localhost', 1, 0, 1)
go
/*
--*Added the group General
*/
INSERT INTO cbbs_groups (Title, OrderId) VALUES ('General', 1)
go
/*
--*Added the forum General discussion
*/
INSERT INTO cbbs_forums (GroupId, OrderId, Title, Description, Header, Rules, Obscenities, ItemsPerPage,
	AllowAnonymous, MessageFormatting, Attachments, FileExtensions, FileMaxSize, NotifyAddresses, SecurityLevel)
SELECT g.GroupId, 1, 'General discussion', 'Talk about anything.', '', '', '', 20, 1, 1, 1, '', '', '', 0
FROM cbbs_groups g WHERE g.Title = 'General'
go
/*
--*Added the event categories
*/
INSERT INTO cbbs_eventcategories (Category) VALUES ('General'), ('Meetings')
go
