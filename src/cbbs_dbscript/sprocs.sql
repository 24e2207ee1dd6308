-- == section: home and login ==
DROP PROCEDURE IF EXISTS cbbs_BBSList
go
/*
--*Created procedure cbbs_BBSList
*/
CREATE PROCEDURE cbbs_BBSList(IN UserId INT)
BEGIN
	DECLARE vAdmin TINYINT(1) DEFAULT 0;
	SET vAdmin = IFNULL((SELECT u.IsAdmin FROM cbbs_users u WHERE u.UserID = UserId), 0);
	SELECT g.GroupId, g.Title AS GroupTitle,
		CASE WHEN g.OrderId = (SELECT MAX(g2.OrderId) FROM cbbs_groups g2) THEN 9999 ELSE g.OrderId END AS GroupOrderId,
		f.CBBSID, f.Title, f.Description,
		CASE WHEN f.OrderId = (SELECT MAX(f2.OrderId) FROM cbbs_forums f2 WHERE f2.GroupId = f.GroupId) THEN 9999 ELSE f.OrderId END AS OrderId,
		cbbs_fnForumTopics(f.CBBSID) AS Topics,
		cbbs_fnForumReplies(f.CBBSID) AS Replies,
		cbbs_fnForumLastPost(f.CBBSID) AS LastReply
	FROM cbbs_groups g
	LEFT JOIN cbbs_forums f ON f.GroupId = g.GroupId
	WHERE vAdmin = 1
		OR NOT EXISTS (SELECT 1 FROM cbbs_groupsecurity s WHERE s.GroupId = g.GroupId)
		OR EXISTS (SELECT 1 FROM cbbs_groupsecurity s WHERE s.GroupId = g.GroupId AND s.UserId = UserId AND s.ViewForum = 1)
	ORDER BY g.OrderId, g.GroupId, f.OrderId, f.CBBSID;
END
go
DROP PROCEDURE IF EXISTS cbbs_BBSSettings
go
/*
--*Created procedure cbbs_BBSSettings
*/
CREATE PROCEDURE cbbs_BBSSettings(IN CBBSID INT, IN UserId INT)
BEGIN
	DECLARE vGroupId INT;
	DECLARE vAdmin TINYINT(1) DEFAULT 0;
	DECLARE vPrivate TINYINT(1) DEFAULT 0;
	DECLARE vResources TINYINT(1) DEFAULT 0;
	DECLARE vView TINYINT(1) DEFAULT 1;
	DECLARE vTopic TINYINT(1) DEFAULT 1;
	DECLARE vReply TINYINT(1) DEFAULT 1;
	DECLARE vUpload TINYINT(1) DEFAULT 1;
	DECLARE vResource TINYINT(1) DEFAULT 1;
	SET vGroupId = (SELECT f.GroupId FROM cbbs_forums f WHERE f.CBBSID = CBBSID);
	SET vAdmin = IFNULL((SELECT u.IsAdmin FROM cbbs_users u WHERE u.UserID = UserId), 0);
	IF EXISTS (SELECT 1 FROM cbbs_groupsecurity s WHERE s.GroupId = vGroupId) THEN
		SET vPrivate = 1;
		IF vAdmin = 0 THEN
			SELECT IFNULL(MAX(s.ViewForum), 0), IFNULL(MAX(s.PostTopic), 0), IFNULL(MAX(s.PostReply), 0),
				IFNULL(MAX(s.Upload), 0), IFNULL(MAX(s.AddResource), 0)
			INTO vView, vTopic, vReply, vUpload, vResource
			FROM cbbs_groupsecurity s WHERE s.GroupId = vGroupId AND s.UserId = UserId;
		END IF;
	END IF;
	IF EXISTS (SELECT 1 FROM cbbs_attachments a JOIN cbbs_posts p ON p.FileRef = a.Ref
			WHERE p.CBBSID = CBBSID AND a.IncludeInArchive = 1) THEN
		SET vResources = 1;
	END IF;
	SELECT f.Title, f.Description, f.Header, f.Rules, f.Obscenities, f.ItemsPerPage, f.AllowAnonymous,
		f.FixedTopics, f.ProperCaseNames, f.MessageFormatting, f.ModTopics, f.ModReplies, f.Attachments,
		f.FileExtensions, f.FileMaxSize, f.Threaded, f.NotifyAddresses, f.SecurityLevel, f.GroupId,
		vView AS SecurityViewForum, vTopic AS SecurityPostTopic, vReply AS SecurityPostReply,
		vUpload AS SecurityUpload, vResource AS SecurityAddResource,
		vResources AS ContainsResources, vPrivate AS IsPrivate
	FROM cbbs_forums f WHERE f.CBBSID = CBBSID;
END
go
DROP PROCEDURE IF EXISTS cbbs_SetSections
go
/*
--*Created procedure cbbs_SetSections
*/
CREATE PROCEDURE cbbs_SetSections(IN CBBSID INT)
BEGIN
	SELECT s.SectionId, s.SectionTitle FROM cbbs_sections s WHERE s.CBBSID = CBBSID ORDER BY s.SectionTitle;
END
go
DROP PROCEDURE IF EXISTS cbbs_ValidateLogin
go
/*
--*Created procedure cbbs_ValidateLogin
*/
CREATE PROCEDURE cbbs_ValidateLogin(IN Username VARCHAR(40), IN Password VARCHAR(40), IN ActivationCode CHAR(4),
	OUT RequiresActivation TINYINT(1), OUT Activated TINYINT(1))
BEGIN
	DECLARE vUserId INT;
	SET RequiresActivation = 0;
	SET Activated = 0;
	SET vUserId = (SELECT u.UserID FROM cbbs_users u
		WHERE u.Username = Username AND u.Password = Password COLLATE utf8mb4_bin LIMIT 1);
	IF vUserId IS NOT NULL THEN
		IF (SELECT u.Activated FROM cbbs_users u WHERE u.UserID = vUserId) = 1 THEN
			SET Activated = 1;
		ELSEIF ActivationCode IS NOT NULL AND ActivationCode = (SELECT u.ActivationCode FROM cbbs_users u WHERE u.UserID = vUserId) THEN
			UPDATE cbbs_users u SET u.Activated = 1 WHERE u.UserID = vUserId;
			SET Activated = 1;
		ELSE
			SET RequiresActivation = 1;
		END IF;
	END IF;
	SELECT u.UserID, u.Username, u.Password, u.Name, u.Email, u.Sig, u.Website, cbbs_fnUserPosts(u.UserID) AS Posts,
		u.CreatedDate, u.IsAdmin, u.MailingList, r.Name AS Referrer,
		u.Address, u.Tel, u.JobTitle, u.PlaceOfWork, u.Interests, u.Other
	FROM cbbs_users u LEFT JOIN cbbs_referrers r ON r.ReferrerId = u.ReferrerId
	WHERE u.UserID = vUserId;
END
go
DROP PROCEDURE IF EXISTS cbbs_UserDetails
go
/*
--*Created procedure cbbs_UserDetails
*/
CREATE PROCEDURE cbbs_UserDetails(IN UserID INT)
BEGIN
	SELECT u.UserID, u.Username, u.Password, u.Name, u.Email, u.Sig, u.Website, cbbs_fnUserPosts(u.UserID) AS Posts,
		u.CreatedDate, u.IsAdmin, u.MailingList, r.Name AS Referrer,
		u.Address, u.Tel, u.JobTitle, u.PlaceOfWork, u.Interests, u.Other
	FROM cbbs_users u LEFT JOIN cbbs_referrers r ON r.ReferrerId = u.ReferrerId
	WHERE u.UserID = UserID;
END
go
-- == section: topics, replies, posting, attachments ==
DROP PROCEDURE IF EXISTS cbbs_AddPost
go
/*
--*Created procedure cbbs_AddPost
*/
CREATE PROCEDURE cbbs_AddPost(IN CBBSID INT, IN ParentID INT, IN ReplyParentId INT, IN Title VARCHAR(100),
	IN Subtitle VARCHAR(100), IN UserID INT, IN Subscribe TINYINT(1), IN Author VARCHAR(100),
	IN AuthorEmail VARCHAR(100), IN IsAnonymous TINYINT(1), IN Body LONGTEXT, IN FileRef VARCHAR(37), OUT PostId INT)
BEGIN
	IF ParentID <> 0 THEN
		SET Title = IFNULL((SELECT p.Title FROM cbbs_posts p WHERE p.PostID = ParentID), '');
	END IF;
	INSERT INTO cbbs_posts (CBBSID, ParentID, ReplyParentId, Title, Subtitle, UserID, Author, AuthorEmail,
		IsAnonymous, Body, FileRef, Posted)
	VALUES (CBBSID, ParentID, IFNULL(ReplyParentId, 0), IFNULL(Title, ''), IFNULL(Subtitle, ''), NULLIF(UserID, 0),
		Author, AuthorEmail, IFNULL(IsAnonymous, 0), Body, NULLIF(FileRef, ''), NOW());
	SET PostId = LAST_INSERT_ID();
	IF Subscribe = 1 AND UserID <> 0 THEN
		INSERT IGNORE INTO cbbs_subscriptions (TID, UserID)
		VALUES (CASE WHEN ParentID = 0 THEN PostId ELSE ParentID END, UserID);
	END IF;
END
go
DROP PROCEDURE IF EXISTS cbbs_UpdatePost
go
/*
--*Created procedure cbbs_UpdatePost
*/
CREATE PROCEDURE cbbs_UpdatePost(IN PostId INT, IN Title VARCHAR(100), IN Subtitle VARCHAR(100), IN Author VARCHAR(100),
	IN AuthorEmail VARCHAR(100), IN IsAnonymous TINYINT(1), IN Body LONGTEXT, IN FileRef VARCHAR(37))
BEGIN
	UPDATE cbbs_posts p
	SET p.Title = CASE WHEN p.ParentID = 0 THEN IFNULL(Title, '') ELSE p.Title END,
		p.Subtitle = CASE WHEN p.ParentID = 0 THEN IFNULL(Subtitle, '') ELSE p.Subtitle END,
		p.Author = NULLIF(Author, ''), p.AuthorEmail = NULLIF(AuthorEmail, ''),
		p.IsAnonymous = IFNULL(IsAnonymous, 0), p.Body = Body, p.FileRef = NULLIF(FileRef, '')
	WHERE p.PostID = PostId;
END
go
DROP PROCEDURE IF EXISTS cbbs_TopicSubscribers
go
/*
--*Created procedure cbbs_TopicSubscribers
*/
CREATE PROCEDURE cbbs_TopicSubscribers(IN TID INT)
BEGIN
	SELECT u.UserID, u.Email FROM cbbs_subscriptions s JOIN cbbs_users u ON u.UserID = s.UserID
	WHERE s.TID = TID AND IFNULL(u.Email, '') <> '';
END
go
DROP PROCEDURE IF EXISTS cbbs_AddAttachment
go
/*
--*Created procedure cbbs_AddAttachment
*/
CREATE PROCEDURE cbbs_AddAttachment(IN Ref VARCHAR(37), IN Name VARCHAR(200), IN Size VARCHAR(50), IN Title VARCHAR(200),
	IN Description VARCHAR(1000), IN IncludeInArchive TINYINT(1))
BEGIN
	INSERT INTO cbbs_attachments (Ref, Name, Size, Title, Description, IncludeInArchive, Added)
	VALUES (Ref, Name, Size, Title, Description, IFNULL(IncludeInArchive, 0), NOW());
END
go
DROP PROCEDURE IF EXISTS cbbs_AttachmentsList
go
/*
--*Created procedure cbbs_AttachmentsList
*/
CREATE PROCEDURE cbbs_AttachmentsList(IN Ref VARCHAR(37))
BEGIN
	SELECT a.AttachmentId, a.Name, a.Size, a.Title, a.Description, a.IncludeInArchive, a.Added
	FROM cbbs_attachments a WHERE a.Ref = Ref ORDER BY a.AttachmentId;
END
go
DROP PROCEDURE IF EXISTS cbbs_AttachmentCount
go
/*
--*Created procedure cbbs_AttachmentCount
*/
CREATE PROCEDURE cbbs_AttachmentCount(IN Ref VARCHAR(37), OUT Files VARCHAR(200))
BEGIN
	SET Files = (SELECT COUNT(*) FROM cbbs_attachments a WHERE a.Ref = Ref);
END
go
DROP PROCEDURE IF EXISTS cbbs_DeleteAttachment
go
/*
--*Created procedure cbbs_DeleteAttachment
*/
CREATE PROCEDURE cbbs_DeleteAttachment(IN AttachmentId INT)
BEGIN
	DELETE FROM cbbs_attachments WHERE cbbs_attachments.AttachmentId = AttachmentId;
END
go
DROP PROCEDURE IF EXISTS cbbs_IncludeInArchive
go
/*
--*Created procedure cbbs_IncludeInArchive
*/
CREATE PROCEDURE cbbs_IncludeInArchive(IN AttachmentId INT, IN IncludeInArchive TINYINT(1))
BEGIN
	UPDATE cbbs_attachments a SET a.IncludeInArchive = IFNULL(IncludeInArchive, 0) WHERE a.AttachmentId = AttachmentId;
END
go
-- == section: accounts, contact, events ==
DROP PROCEDURE IF EXISTS cbbs_AddUser
go
/*
--*Created procedure cbbs_AddUser
*/
CREATE PROCEDURE cbbs_AddUser(IN Username VARCHAR(40), IN Password VARCHAR(40), IN Name VARCHAR(200),
	IN Email VARCHAR(200), IN Website VARCHAR(200), IN Sig VARCHAR(1000), IN MailingList TINYINT(1),
	IN IsAdmin TINYINT(1), IN ActivationCode CHAR(4), IN ReferrerId INT, IN Address VARCHAR(1000),
	IN Tel VARCHAR(200), IN JobTitle VARCHAR(200), IN PlaceOfWork VARCHAR(200), IN Interests TEXT,
	IN Other TEXT, OUT UserID INT)
BEGIN
	INSERT INTO cbbs_users (Username, Password, Name, Email, Website, Sig, MailingList, IsAdmin,
		ActivationCode, Activated, ReferrerId, Address, Tel, JobTitle, PlaceOfWork, Interests, Other)
	VALUES (Username, Password, Name, Email, Website, Sig, IFNULL(MailingList, 0), IFNULL(IsAdmin, 0),
		ActivationCode, ActivationCode IS NULL, NULLIF(ReferrerId, 0), Address, Tel, JobTitle, PlaceOfWork,
		Interests, Other);
	SET UserID = LAST_INSERT_ID();
END
go
DROP PROCEDURE IF EXISTS cbbs_UpdateUser
go
/*
--*Created procedure cbbs_UpdateUser
*/
CREATE PROCEDURE cbbs_UpdateUser(IN UserID INT, IN Password VARCHAR(40), IN Name VARCHAR(200),
	IN Email VARCHAR(200), IN Website VARCHAR(200), IN Sig VARCHAR(1000), IN MailingList TINYINT(1),
	IN Address VARCHAR(1000), IN Tel VARCHAR(200), IN JobTitle VARCHAR(200), IN PlaceOfWork VARCHAR(200),
	IN Interests TEXT, IN Other TEXT, IN IsAdmin TINYINT(1), IN ActivationCode CHAR(4))
BEGIN
	UPDATE cbbs_users u SET u.Password = IFNULL(Password, u.Password), u.Name = Name, u.Email = Email,
		u.Website = Website, u.Sig = Sig, u.MailingList = IFNULL(MailingList, 0), u.Address = Address,
		u.Tel = Tel, u.JobTitle = JobTitle, u.PlaceOfWork = PlaceOfWork, u.Interests = Interests,
		u.Other = Other, u.IsAdmin = IFNULL(IsAdmin, 0),
		u.Activated = IF(ActivationCode IS NULL, u.Activated, 0),
		u.ActivationCode = IFNULL(ActivationCode, u.ActivationCode)
	WHERE u.UserID = UserID;
END
go
DROP PROCEDURE IF EXISTS cbbs_PasswordReminder
go
/*
--*Created procedure cbbs_PasswordReminder
*/
CREATE PROCEDURE cbbs_PasswordReminder(IN Username VARCHAR(40), OUT Name VARCHAR(200), OUT Password VARCHAR(40),
	OUT Email VARCHAR(200))
BEGIN
	SELECT u.Name, u.Password, u.Email INTO Name, Password, Email
	FROM cbbs_users u WHERE u.Username = Username LIMIT 1;
END
go
DROP PROCEDURE IF EXISTS cbbs_ReferrerDetails
go
/*
--*Created procedure cbbs_ReferrerDetails
*/
CREATE PROCEDURE cbbs_ReferrerDetails(IN ReferrerId INT)
BEGIN
	SELECT r.ReferrerId, r.Name, r.Website, r.ContactEmail, r.ContactTel
	FROM cbbs_referrers r WHERE r.ReferrerId = ReferrerId;
END
go
DROP PROCEDURE IF EXISTS cbbs_EventCategoriesList
go
/*
--*Created procedure cbbs_EventCategoriesList
*/
CREATE PROCEDURE cbbs_EventCategoriesList()
BEGIN
	SELECT c.EventCatId, c.Category FROM cbbs_eventcategories c ORDER BY c.Category;
END
go
DROP PROCEDURE IF EXISTS cbbs_EventList
go
/*
--*Created procedure cbbs_EventList
*/
CREATE PROCEDURE cbbs_EventList(IN Month INT, IN Year INT, IN EventCatId INT)
BEGIN
	SELECT e.EventId, e.EventCatId, e.Title, e.Description, e.Location, e.OnDateTime,
		e.ContactName, e.ContactEmail, e.ContactPhone, c.Category
	FROM cbbs_events e LEFT JOIN cbbs_eventcategories c ON c.EventCatId = e.EventCatId
	WHERE MONTH(e.OnDateTime) = Month AND YEAR(e.OnDateTime) = Year
		AND (IFNULL(EventCatId, 0) = 0 OR e.EventCatId = EventCatId)
	ORDER BY e.OnDateTime, e.EventId;
END
go
DROP PROCEDURE IF EXISTS cbbs_EventDetails
go
/*
--*Created procedure cbbs_EventDetails
*/
CREATE PROCEDURE cbbs_EventDetails(IN EventId INT)
BEGIN
	SELECT e.EventId, e.EventCatId, e.Title, IFNULL(e.Description, '') AS Description,
		IFNULL(e.Location, '') AS Location, e.OnDateTime, IFNULL(e.ContactName, '') AS ContactName,
		IFNULL(e.ContactEmail, '') AS ContactEmail, IFNULL(e.ContactPhone, '') AS ContactPhone, c.Category
	FROM cbbs_events e LEFT JOIN cbbs_eventcategories c ON c.EventCatId = e.EventCatId
	WHERE e.EventId = EventId;
END
go
-- == section: admin forums, groups, security, users ==
-- == section: admin events, referrers, resources, group members ==
