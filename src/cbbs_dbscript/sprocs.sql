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
		WHERE u.Username = Username AND BINARY u.Password = BINARY Password LIMIT 1);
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
DROP PROCEDURE IF EXISTS cbbs_TopicList
go
/*
--*Created procedure cbbs_TopicList
*/
CREATE PROCEDURE cbbs_TopicList(IN CBBSID INT, IN LastReplyIn INT, IN Author INT, IN Page INT, IN PageSize INT,
	IN SetSection VARCHAR(100), IN SearchCriteria VARCHAR(200), IN AttachmentsOnly TINYINT(1),
	IN ImageAttachmentsOnly TINYINT(1), IN OrderByField VARCHAR(25), IN OrderByDirection VARCHAR(4), OUT TotalRecs INT)
BEGIN
	DECLARE vSearch VARCHAR(500) DEFAULT REPLACE(IFNULL(SearchCriteria, ''), '''''', '''');
	DECLARE vField VARCHAR(25) DEFAULT 'LastReply';
	DECLARE vAsc TINYINT(1) DEFAULT IF(UPPER(IFNULL(OrderByDirection, '')) = 'ASC', 1, 0);
	DECLARE vSize INT DEFAULT IF(IFNULL(PageSize, 0) < 1, 20, PageSize);
	DECLARE vOffset INT DEFAULT (GREATEST(IFNULL(Page, 1), 1) - 1) * IF(IFNULL(PageSize, 0) < 1, 20, PageSize);
	IF OrderByField IN ('LastReply', 'Subtitle', 'Author', 'Replies') THEN
		SET vField = OrderByField;
	END IF;
	SET vSearch = CONCAT('%', REPLACE(REPLACE(REPLACE(vSearch, '\\', '\\\\'), '%', '\\%'), '_', '\\_'), '%');
	DROP TEMPORARY TABLE IF EXISTS tmp_cbbs_topics;
	CREATE TEMPORARY TABLE tmp_cbbs_topics (PostID INT PRIMARY KEY, Depth INT NOT NULL DEFAULT 0, Replies INT,
		LastReply DATETIME, AuthorName VARCHAR(100));
	INSERT INTO tmp_cbbs_topics (PostID, Replies, LastReply, AuthorName)
	SELECT p.PostID, cbbs_fnTopicReplies(p.PostID), cbbs_fnTopicLastPost(p.PostID), IFNULL(u.Username, p.Author)
	FROM cbbs_posts p LEFT JOIN cbbs_users u ON u.UserID = p.UserID
	WHERE p.CBBSID = CBBSID AND p.ParentID = 0
		AND (IFNULL(SetSection, '') = '' OR p.Title = SetSection)
		AND (IFNULL(Author, 0) = 0 OR p.UserID = Author)
		AND (vSearch = '%%' OR p.Subtitle LIKE vSearch OR p.Body LIKE vSearch OR IFNULL(u.Username, p.Author) LIKE vSearch
			OR EXISTS (SELECT 1 FROM cbbs_posts r WHERE r.ParentID = p.PostID AND r.Body LIKE vSearch))
		AND (IFNULL(AttachmentsOnly, 0) = 0 OR EXISTS (SELECT 1 FROM cbbs_attachments a WHERE a.Ref = p.FileRef))
		AND (IFNULL(ImageAttachmentsOnly, 0) = 0 OR EXISTS (SELECT 1 FROM cbbs_attachments a WHERE a.Ref = p.FileRef
			AND (a.Name LIKE '%.gif' OR a.Name LIKE '%.jpg')));
	IF IFNULL(LastReplyIn, 0) > 0 THEN
		DELETE FROM tmp_cbbs_topics WHERE tmp_cbbs_topics.LastReply < NOW() - INTERVAL LastReplyIn DAY;
	END IF;
	SET TotalRecs = (SELECT COUNT(*) FROM tmp_cbbs_topics);
	SELECT p.PostID, p.ParentID AS ParentId, t.Depth, IFNULL(p.Title, '') AS Title, IFNULL(p.Subtitle, '') AS Subtitle,
		p.FileRef,
		(SELECT GROUP_CONCAT(a.Name ORDER BY a.AttachmentId SEPARATOR '*') FROM cbbs_attachments a WHERE a.Ref = p.FileRef) AS Attachments,
		(SELECT GROUP_CONCAT(IFNULL(a.Size, '0') ORDER BY a.AttachmentId SEPARATOR '*') FROM cbbs_attachments a WHERE a.Ref = p.FileRef) AS AttachmentsSizes,
		p.Author, p.AuthorEmail, p.IsAnonymous, p.Posted, u.Username AS AuthenticatedAuthor, p.UserID,
		IFNULL(p.Body, '') AS Body, t.Replies, t.LastReply
	FROM tmp_cbbs_topics t JOIN cbbs_posts p ON p.PostID = t.PostID LEFT JOIN cbbs_users u ON u.UserID = p.UserID
	ORDER BY
		CASE WHEN vField = 'Subtitle' AND vAsc = 1 THEN p.Subtitle END ASC,
		CASE WHEN vField = 'Subtitle' AND vAsc = 0 THEN p.Subtitle END DESC,
		CASE WHEN vField = 'Author' AND vAsc = 1 THEN t.AuthorName END ASC,
		CASE WHEN vField = 'Author' AND vAsc = 0 THEN t.AuthorName END DESC,
		CASE WHEN vField = 'Replies' AND vAsc = 1 THEN t.Replies END ASC,
		CASE WHEN vField = 'Replies' AND vAsc = 0 THEN t.Replies END DESC,
		CASE WHEN vField = 'LastReply' AND vAsc = 1 THEN t.LastReply END ASC,
		CASE WHEN vField = 'LastReply' AND vAsc = 0 THEN t.LastReply END DESC,
		p.PostID DESC
	LIMIT vOffset, vSize;
	DROP TEMPORARY TABLE IF EXISTS tmp_cbbs_topics;
END
go
DROP PROCEDURE IF EXISTS cbbs_GroupUserList
go
/*
--*Created procedure cbbs_GroupUserList
*/
CREATE PROCEDURE cbbs_GroupUserList(IN CBBSID INT)
BEGIN
	SELECT u.UserID AS UserId, u.Username
	FROM cbbs_forums f JOIN cbbs_groupsecurity s ON s.GroupId = f.GroupId JOIN cbbs_users u ON u.UserID = s.UserId
	WHERE f.CBBSID = CBBSID ORDER BY u.Username;
END
go
DROP PROCEDURE IF EXISTS cbbs_TopicDetails
go
/*
--*Created procedure cbbs_TopicDetails
*/
CREATE PROCEDURE cbbs_TopicDetails(IN TID INT, IN UserID INT, OUT Subscribed TINYINT(1))
BEGIN
	SET Subscribed = EXISTS (SELECT 1 FROM cbbs_subscriptions s WHERE s.TID = TID AND s.UserID = UserID);
	SELECT p.PostID, p.Posted, p.Title, p.Subtitle, p.Author, p.AuthorEmail, p.IsAnonymous, p.Body,
		(SELECT GROUP_CONCAT(a.Name ORDER BY a.AttachmentId SEPARATOR '*') FROM cbbs_attachments a WHERE a.Ref = p.FileRef),
		(SELECT GROUP_CONCAT(IFNULL(a.Size, '0') ORDER BY a.AttachmentId SEPARATOR '*') FROM cbbs_attachments a WHERE a.Ref = p.FileRef),
		p.FileRef, p.UserID, u.Username
	FROM cbbs_posts p LEFT JOIN cbbs_users u ON u.UserID = p.UserID
	WHERE p.PostID = TID;
END
go
DROP PROCEDURE IF EXISTS cbbs_Replies
go
/*
--*Created procedure cbbs_Replies
*/
CREATE PROCEDURE cbbs_Replies(IN TID INT, IN `DESC` TINYINT(1), OUT Replies INT)
BEGIN
	DROP TEMPORARY TABLE IF EXISTS tmp_cbbs_replies;
	CREATE TEMPORARY TABLE tmp_cbbs_replies (PostID INT PRIMARY KEY, Depth INT NOT NULL, SortPath VARCHAR(2200) NOT NULL);
	INSERT INTO tmp_cbbs_replies (PostID, Depth, SortPath)
	WITH RECURSIVE thread (PostID, Depth, SortPath) AS (
		SELECT r.PostID, 0, CAST(LPAD(IF(`DESC` = 1, 2147483647 - r.PostID, r.PostID), 11, '0') AS CHAR(2200))
		FROM cbbs_posts r
		WHERE r.ParentID = TID AND NOT EXISTS (SELECT 1 FROM cbbs_posts x WHERE x.PostID = r.ReplyParentId AND x.ParentID = TID)
		UNION ALL
		SELECT r.PostID, t.Depth + 1, CONCAT(t.SortPath, LPAD(IF(`DESC` = 1, 2147483647 - r.PostID, r.PostID), 11, '0'))
		FROM thread t JOIN cbbs_posts r ON r.ReplyParentId = t.PostID AND r.ParentID = TID
		WHERE t.Depth < 190
	)
	SELECT thread.PostID, thread.Depth, thread.SortPath FROM thread;
	SET Replies = cbbs_fnTopicReplies(TID);
	SELECT p.PostID, p.ParentID AS ParentId, t.Depth, IFNULL(p.Title, '') AS Title, IFNULL(p.Subtitle, '') AS Subtitle,
		p.FileRef,
		(SELECT GROUP_CONCAT(a.Name ORDER BY a.AttachmentId SEPARATOR '*') FROM cbbs_attachments a WHERE a.Ref = p.FileRef) AS Attachments,
		(SELECT GROUP_CONCAT(IFNULL(a.Size, '0') ORDER BY a.AttachmentId SEPARATOR '*') FROM cbbs_attachments a WHERE a.Ref = p.FileRef) AS AttachmentsSizes,
		p.Author, p.AuthorEmail, p.IsAnonymous, p.Posted, u.Username AS AuthenticatedAuthor, p.UserID,
		IFNULL(p.Body, '') AS Body, p.ReplyParentId
	FROM tmp_cbbs_replies t JOIN cbbs_posts p ON p.PostID = t.PostID LEFT JOIN cbbs_users u ON u.UserID = p.UserID
	ORDER BY t.SortPath;
	DROP TEMPORARY TABLE IF EXISTS tmp_cbbs_replies;
END
go
DROP PROCEDURE IF EXISTS cbbs_SubscribeToTopic
go
/*
--*Created procedure cbbs_SubscribeToTopic
*/
CREATE PROCEDURE cbbs_SubscribeToTopic(IN TID INT, IN UserID INT)
BEGIN
	IF EXISTS (SELECT 1 FROM cbbs_subscriptions s WHERE s.TID = TID AND s.UserID = UserID) THEN
		DELETE FROM cbbs_subscriptions WHERE cbbs_subscriptions.TID = TID AND cbbs_subscriptions.UserID = UserID;
	ELSEIF IFNULL(UserID, 0) <> 0 THEN
		INSERT INTO cbbs_subscriptions (TID, UserID) VALUES (TID, UserID);
	END IF;
END
go
DROP PROCEDURE IF EXISTS cbbs_DeleteTopic
go
/*
--*Created procedure cbbs_DeleteTopic
*/
CREATE PROCEDURE cbbs_DeleteTopic(IN TID INT)
BEGIN
	DECLARE vParent INT;
	DECLARE vReplyParent INT;
	SELECT p.ParentID, p.ReplyParentId INTO vParent, vReplyParent FROM cbbs_posts p WHERE p.PostID = TID;
	IF vParent = 0 THEN
		DELETE a FROM cbbs_attachments a JOIN cbbs_posts p ON p.FileRef = a.Ref WHERE p.PostID = TID OR p.ParentID = TID;
		DELETE FROM cbbs_subscriptions WHERE cbbs_subscriptions.TID = TID;
		DELETE FROM cbbs_posts WHERE cbbs_posts.PostID = TID OR cbbs_posts.ParentID = TID;
	ELSEIF vParent IS NOT NULL THEN
		UPDATE cbbs_posts p SET p.ReplyParentId = vReplyParent WHERE p.ReplyParentId = TID AND p.ParentID = vParent;
		DELETE a FROM cbbs_attachments a JOIN cbbs_posts p ON p.FileRef = a.Ref WHERE p.PostID = TID;
		DELETE FROM cbbs_posts WHERE cbbs_posts.PostID = TID;
	END IF;
END
go
DROP PROCEDURE IF EXISTS cbbs_MoveTopic
go
/*
--*Created procedure cbbs_MoveTopic
*/
CREATE PROCEDURE cbbs_MoveTopic(IN TID INT, IN NewBBSId INT)
BEGIN
	UPDATE cbbs_posts p SET p.CBBSID = NewBBSId WHERE p.PostID = TID OR p.ParentID = TID;
END
go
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
DROP PROCEDURE IF EXISTS cbbs_GroupList
go
/*
--*Created procedure cbbs_GroupList
*/
CREATE PROCEDURE cbbs_GroupList()
BEGIN
	SELECT g.GroupId, g.Title FROM cbbs_groups g ORDER BY g.OrderId, g.GroupId;
END
go
DROP PROCEDURE IF EXISTS cbbs_AddNewGroup
go
/*
--*Created procedure cbbs_AddNewGroup
*/
CREATE PROCEDURE cbbs_AddNewGroup(IN Title VARCHAR(200))
BEGIN
	INSERT INTO cbbs_groups (Title, OrderId) SELECT Title, IFNULL(MAX(g.OrderId), 0) + 1 FROM cbbs_groups g;
END
go
DROP PROCEDURE IF EXISTS cbbs_UpdateGroup
go
/*
--*Created procedure cbbs_UpdateGroup
*/
CREATE PROCEDURE cbbs_UpdateGroup(IN GroupId INT, IN Title VARCHAR(200))
BEGIN
	UPDATE cbbs_groups g SET g.Title = Title WHERE g.GroupId = GroupId;
END
go
DROP PROCEDURE IF EXISTS cbbs_GroupDetails
go
/*
--*Created procedure cbbs_GroupDetails
*/
CREATE PROCEDURE cbbs_GroupDetails(IN GroupId INT)
BEGIN
	SELECT g.GroupId, g.Title FROM cbbs_groups g WHERE g.GroupId = GroupId;
END
go
DROP PROCEDURE IF EXISTS cbbs_AddNewForum
go
/*
--*Created procedure cbbs_AddNewForum
*/
CREATE PROCEDURE cbbs_AddNewForum(IN GroupId INT, IN Title VARCHAR(600), IN Description LONGTEXT, IN Header LONGTEXT,
	IN Rules LONGTEXT, IN Obscenities VARCHAR(4000), IN ItemsPerPage SMALLINT, IN AllowAnonymous TINYINT(1),
	IN FixedTopics TINYINT(1), IN ProperCaseNames TINYINT(1), IN MessageFormatting TINYINT(1), IN ModTopics TINYINT(1),
	IN ModReplies TINYINT(1), IN Attachments TINYINT UNSIGNED, IN FileExtensions VARCHAR(1000), IN FileMaxSize VARCHAR(100),
	IN Threaded TINYINT(1), IN NotifyAddresses VARCHAR(300), IN SecurityLevel INT, OUT CBBSID INT)
BEGIN
	INSERT INTO cbbs_forums (GroupId, OrderId, Title, Description, Header, Rules, Obscenities, ItemsPerPage, AllowAnonymous,
		FixedTopics, ProperCaseNames, MessageFormatting, ModTopics, ModReplies, Attachments, FileExtensions, FileMaxSize,
		Threaded, NotifyAddresses, SecurityLevel)
	SELECT GroupId, IFNULL(MAX(f.OrderId), 0) + 1, Title, Description, Header, Rules, Obscenities, ItemsPerPage, AllowAnonymous,
		FixedTopics, ProperCaseNames, MessageFormatting, ModTopics, ModReplies, Attachments, FileExtensions, FileMaxSize,
		Threaded, NotifyAddresses, SecurityLevel
	FROM cbbs_forums f WHERE f.GroupId = GroupId;
	SET CBBSID = LAST_INSERT_ID();
END
go
DROP PROCEDURE IF EXISTS cbbs_UpdateForum
go
/*
--*Created procedure cbbs_UpdateForum
*/
CREATE PROCEDURE cbbs_UpdateForum(IN CBBSID INT, IN GroupId INT, IN Title VARCHAR(600), IN Description LONGTEXT,
	IN Header LONGTEXT, IN Rules LONGTEXT, IN Obscenities VARCHAR(4000), IN ItemsPerPage SMALLINT, IN AllowAnonymous TINYINT(1),
	IN FixedTopics TINYINT(1), IN ProperCaseNames TINYINT(1), IN MessageFormatting TINYINT(1), IN ModTopics TINYINT(1),
	IN ModReplies TINYINT(1), IN Attachments TINYINT UNSIGNED, IN FileExtensions VARCHAR(1000), IN FileMaxSize VARCHAR(100),
	IN Threaded TINYINT(1), IN NotifyAddresses VARCHAR(300), IN SecurityLevel TINYINT UNSIGNED)
BEGIN
	DECLARE vOrder INT;
	IF (SELECT f.GroupId FROM cbbs_forums f WHERE f.CBBSID = CBBSID) <> GroupId THEN
		SET vOrder = (SELECT IFNULL(MAX(f.OrderId), 0) + 1 FROM cbbs_forums f WHERE f.GroupId = GroupId);
		UPDATE cbbs_forums f SET f.OrderId = vOrder WHERE f.CBBSID = CBBSID;
	END IF;
	UPDATE cbbs_forums f SET f.GroupId = GroupId, f.Title = Title, f.Description = Description, f.Header = Header,
		f.Rules = Rules, f.Obscenities = Obscenities, f.ItemsPerPage = ItemsPerPage, f.AllowAnonymous = AllowAnonymous,
		f.FixedTopics = FixedTopics, f.ProperCaseNames = ProperCaseNames, f.MessageFormatting = MessageFormatting,
		f.ModTopics = ModTopics, f.ModReplies = ModReplies, f.Attachments = Attachments, f.FileExtensions = FileExtensions,
		f.FileMaxSize = FileMaxSize, f.Threaded = Threaded, f.NotifyAddresses = NotifyAddresses, f.SecurityLevel = SecurityLevel
	WHERE f.CBBSID = CBBSID;
END
go
DROP PROCEDURE IF EXISTS cbbs_AddNewSection
go
/*
--*Created procedure cbbs_AddNewSection
*/
CREATE PROCEDURE cbbs_AddNewSection(IN CBBSID INT, IN SectionTitle VARCHAR(100))
BEGIN
	INSERT INTO cbbs_sections (CBBSID, SectionTitle) VALUES (CBBSID, SectionTitle);
END
go
DROP PROCEDURE IF EXISTS cbbs_DelForumSections
go
/*
--*Created procedure cbbs_DelForumSections
*/
CREATE PROCEDURE cbbs_DelForumSections(IN CBBSID INT)
BEGIN
	DELETE FROM cbbs_sections WHERE cbbs_sections.CBBSID = CBBSID;
END
go
DROP PROCEDURE IF EXISTS cbbs_DeleteForum
go
/*
--*Created procedure cbbs_DeleteForum
*/
CREATE PROCEDURE cbbs_DeleteForum(IN CBBSID INT)
BEGIN
	DELETE FROM cbbs_subscriptions WHERE cbbs_subscriptions.TID IN (SELECT p.PostID FROM cbbs_posts p WHERE p.CBBSID = CBBSID);
	DELETE FROM cbbs_attachments WHERE cbbs_attachments.Ref IN (SELECT p.FileRef FROM cbbs_posts p WHERE p.CBBSID = CBBSID);
	DELETE FROM cbbs_posts WHERE cbbs_posts.CBBSID = CBBSID;
	DELETE FROM cbbs_sections WHERE cbbs_sections.CBBSID = CBBSID;
	DELETE FROM cbbs_forums WHERE cbbs_forums.CBBSID = CBBSID;
END
go
DROP PROCEDURE IF EXISTS cbbs_DeleteGroup
go
/*
--*Created procedure cbbs_DeleteGroup
*/
CREATE PROCEDURE cbbs_DeleteGroup(IN GroupId INT)
BEGIN
	IF NOT EXISTS (SELECT 1 FROM cbbs_forums f WHERE f.GroupId = GroupId) THEN
		DELETE FROM cbbs_groupsecurity WHERE cbbs_groupsecurity.GroupId = GroupId;
		DELETE FROM cbbs_groups WHERE cbbs_groups.GroupId = GroupId;
	END IF;
END
go
DROP PROCEDURE IF EXISTS cbbs_MoveGroup
go
/*
--*Created procedure cbbs_MoveGroup
*/
CREATE PROCEDURE cbbs_MoveGroup(IN GroupId INT, IN Step INT)
BEGIN
	DECLARE vOrder INT;
	DECLARE vOther INT;
	SET @cbbs_n = 0;
	UPDATE cbbs_groups g SET g.OrderId = (@cbbs_n := @cbbs_n + 1) ORDER BY g.OrderId, g.GroupId;
	SET vOrder = (SELECT g.OrderId FROM cbbs_groups g WHERE g.GroupId = GroupId);
	SET vOther = (SELECT g.GroupId FROM cbbs_groups g WHERE g.OrderId = vOrder + Step);
	IF vOther IS NOT NULL THEN
		UPDATE cbbs_groups g SET g.OrderId = vOrder WHERE g.GroupId = vOther;
		UPDATE cbbs_groups g SET g.OrderId = vOrder + Step WHERE g.GroupId = GroupId;
	END IF;
END
go
DROP PROCEDURE IF EXISTS cbbs_ReorderGroupUp
go
/*
--*Created procedure cbbs_ReorderGroupUp
*/
CREATE PROCEDURE cbbs_ReorderGroupUp(IN GroupId INT)
BEGIN
	CALL cbbs_MoveGroup(GroupId, -1);
END
go
DROP PROCEDURE IF EXISTS cbbs_ReorderGroupDown
go
/*
--*Created procedure cbbs_ReorderGroupDown
*/
CREATE PROCEDURE cbbs_ReorderGroupDown(IN GroupId INT)
BEGIN
	CALL cbbs_MoveGroup(GroupId, 1);
END
go
DROP PROCEDURE IF EXISTS cbbs_MoveForum
go
/*
--*Created procedure cbbs_MoveForum
*/
CREATE PROCEDURE cbbs_MoveForum(IN CBBSID INT, IN Step INT)
BEGIN
	DECLARE vGroupId INT;
	DECLARE vOrder INT;
	DECLARE vOther INT;
	SET vGroupId = (SELECT f.GroupId FROM cbbs_forums f WHERE f.CBBSID = CBBSID);
	SET @cbbs_n = 0;
	UPDATE cbbs_forums f SET f.OrderId = (@cbbs_n := @cbbs_n + 1) WHERE f.GroupId = vGroupId ORDER BY f.OrderId, f.CBBSID;
	SET vOrder = (SELECT f.OrderId FROM cbbs_forums f WHERE f.CBBSID = CBBSID);
	SET vOther = (SELECT f.CBBSID FROM cbbs_forums f WHERE f.GroupId = vGroupId AND f.OrderId = vOrder + Step);
	IF vOther IS NOT NULL THEN
		UPDATE cbbs_forums f SET f.OrderId = vOrder WHERE f.CBBSID = vOther;
		UPDATE cbbs_forums f SET f.OrderId = vOrder + Step WHERE f.CBBSID = CBBSID;
	END IF;
END
go
DROP PROCEDURE IF EXISTS cbbs_ReorderForumUp
go
/*
--*Created procedure cbbs_ReorderForumUp
*/
CREATE PROCEDURE cbbs_ReorderForumUp(IN CBBSID INT)
BEGIN
	CALL cbbs_MoveForum(CBBSID, -1);
END
go
DROP PROCEDURE IF EXISTS cbbs_ReorderForumDown
go
/*
--*Created procedure cbbs_ReorderForumDown
*/
CREATE PROCEDURE cbbs_ReorderForumDown(IN CBBSID INT)
BEGIN
	CALL cbbs_MoveForum(CBBSID, 1);
END
go
DROP PROCEDURE IF EXISTS cbbs_GroupSecurityList
go
/*
--*Created procedure cbbs_GroupSecurityList
*/
CREATE PROCEDURE cbbs_GroupSecurityList(IN GroupId INT, IN Username VARCHAR(40))
BEGIN
	DECLARE vSearch VARCHAR(100) DEFAULT REPLACE(IFNULL(Username, ''), '''''', '''');
	SET vSearch = CONCAT('%', REPLACE(REPLACE(REPLACE(vSearch, '\\', '\\\\'), '%', '\\%'), '_', '\\_'), '%');
	SELECT s.SecurityId, s.UserId, u.Username, IFNULL(u.Name, '') AS Name, s.ViewForum, s.PostTopic, s.PostReply,
		s.Upload, s.AddResource
	FROM cbbs_groupsecurity s JOIN cbbs_users u ON u.UserID = s.UserId
	WHERE s.GroupId = GroupId AND u.Username LIKE vSearch
	ORDER BY u.Username;
END
go
DROP PROCEDURE IF EXISTS cbbs_AddUserToGroup
go
/*
--*Created procedure cbbs_AddUserToGroup
*/
CREATE PROCEDURE cbbs_AddUserToGroup(IN UserId INT, IN GroupId INT, OUT Username VARCHAR(40))
BEGIN
	SET Username = (SELECT u.Username FROM cbbs_users u WHERE u.UserID = UserId);
	IF Username IS NOT NULL AND EXISTS (SELECT 1 FROM cbbs_groups g WHERE g.GroupId = GroupId) THEN
		INSERT IGNORE INTO cbbs_groupsecurity (GroupId, UserId) VALUES (GroupId, UserId);
	END IF;
END
go
DROP PROCEDURE IF EXISTS cbbs_UpdateSecurity
go
/*
--*Created procedure cbbs_UpdateSecurity
*/
CREATE PROCEDURE cbbs_UpdateSecurity(IN SecurityId INT, IN `Right` VARCHAR(20))
BEGIN
	UPDATE cbbs_groupsecurity s SET
		s.ViewForum = IF(`Right` = 'ViewForum', 1 - s.ViewForum, s.ViewForum),
		s.PostTopic = IF(`Right` = 'PostTopic', 1 - s.PostTopic, s.PostTopic),
		s.PostReply = IF(`Right` = 'PostReply', 1 - s.PostReply, s.PostReply),
		s.Upload = IF(`Right` = 'Upload', 1 - s.Upload, s.Upload),
		s.AddResource = IF(`Right` = 'AddResource', 1 - s.AddResource, s.AddResource)
	WHERE s.SecurityId = SecurityId;
END
go
DROP PROCEDURE IF EXISTS cbbs_DeleteGroupSecurity
go
/*
--*Created procedure cbbs_DeleteGroupSecurity
*/
CREATE PROCEDURE cbbs_DeleteGroupSecurity(IN SecurityId INT)
BEGIN
	DELETE FROM cbbs_groupsecurity WHERE cbbs_groupsecurity.SecurityId = SecurityId;
END
go
DROP PROCEDURE IF EXISTS cbbs_UserList
go
/*
--*Created procedure cbbs_UserList
*/
CREATE PROCEDURE cbbs_UserList(IN Page INT, IN PageSize INT, IN SearchCriteria VARCHAR(200), IN OrderByField VARCHAR(25),
	IN OrderByDirection VARCHAR(4), IN AdminOnly TINYINT(1), OUT TotalRecs INT)
BEGIN
	DECLARE vSearch VARCHAR(500) DEFAULT REPLACE(IFNULL(SearchCriteria, ''), '''''', '''');
	DECLARE vField VARCHAR(25) DEFAULT 'CreatedDate';
	DECLARE vAsc TINYINT(1) DEFAULT IF(UPPER(IFNULL(OrderByDirection, '')) = 'ASC', 1, 0);
	DECLARE vSize INT DEFAULT IF(IFNULL(PageSize, 0) < 1, 20, PageSize);
	DECLARE vOffset INT DEFAULT (GREATEST(IFNULL(Page, 1), 1) - 1) * IF(IFNULL(PageSize, 0) < 1, 20, PageSize);
	DECLARE vAdminOnly TINYINT(1) DEFAULT IFNULL(AdminOnly, 0);
	IF OrderByField IN ('Username', 'Name', 'Email', 'Posts', 'CreatedDate') THEN
		SET vField = OrderByField;
	END IF;
	SET vSearch = CONCAT('%', REPLACE(REPLACE(REPLACE(vSearch, '\\', '\\\\'), '%', '\\%'), '_', '\\_'), '%');
	SET TotalRecs = (SELECT COUNT(*) FROM cbbs_users u WHERE (vAdminOnly = 0 OR u.IsAdmin = 1)
		AND (u.Username LIKE vSearch OR IFNULL(u.Name, '') LIKE vSearch OR IFNULL(u.Email, '') LIKE vSearch));
	SELECT u.UserID, u.Username, IFNULL(u.Name, '') AS Name, IFNULL(u.Email, '') AS Email,
		cbbs_fnUserPosts(u.UserID) AS Posts, u.CreatedDate, u.IsAdmin
	FROM cbbs_users u
	WHERE (vAdminOnly = 0 OR u.IsAdmin = 1)
		AND (u.Username LIKE vSearch OR IFNULL(u.Name, '') LIKE vSearch OR IFNULL(u.Email, '') LIKE vSearch)
	ORDER BY
		CASE WHEN vField = 'Username' AND vAsc = 1 THEN u.Username END ASC,
		CASE WHEN vField = 'Username' AND vAsc = 0 THEN u.Username END DESC,
		CASE WHEN vField = 'Name' AND vAsc = 1 THEN u.Name END ASC,
		CASE WHEN vField = 'Name' AND vAsc = 0 THEN u.Name END DESC,
		CASE WHEN vField = 'Email' AND vAsc = 1 THEN u.Email END ASC,
		CASE WHEN vField = 'Email' AND vAsc = 0 THEN u.Email END DESC,
		CASE WHEN vField = 'Posts' AND vAsc = 1 THEN cbbs_fnUserPosts(u.UserID) END ASC,
		CASE WHEN vField = 'Posts' AND vAsc = 0 THEN cbbs_fnUserPosts(u.UserID) END DESC,
		CASE WHEN vField = 'CreatedDate' AND vAsc = 1 THEN u.CreatedDate END ASC,
		CASE WHEN vField = 'CreatedDate' AND vAsc = 0 THEN u.CreatedDate END DESC,
		IF(vAsc = 1, u.UserID, -u.UserID)
	LIMIT vOffset, vSize;
END
go
DROP PROCEDURE IF EXISTS cbbs_DeleteUser
go
/*
--*Created procedure cbbs_DeleteUser
*/
CREATE PROCEDURE cbbs_DeleteUser(IN UserID INT)
BEGIN
	DELETE FROM cbbs_groupsecurity WHERE cbbs_groupsecurity.UserId = UserID;
	DELETE FROM cbbs_subscriptions WHERE cbbs_subscriptions.UserID = UserID;
	DELETE FROM cbbs_users WHERE cbbs_users.UserID = UserID;
END
go
DROP PROCEDURE IF EXISTS cbbs_MailingUsers
go
/*
--*Created procedure cbbs_MailingUsers
*/
CREATE PROCEDURE cbbs_MailingUsers(IN UserTypes TINYINT UNSIGNED)
BEGIN
	SELECT DISTINCT u.Email FROM cbbs_users u
	WHERE IFNULL(u.Email, '') <> ''
		AND ((UserTypes = 1 AND u.MailingList = 1) OR UserTypes = 2 OR (UserTypes = 3 AND u.IsAdmin = 1));
END
go
-- == section: admin events, referrers, resources, group members ==
DROP PROCEDURE IF EXISTS cbbs_AddEvent
go
/*
--*Created procedure cbbs_AddEvent
*/
CREATE PROCEDURE cbbs_AddEvent(IN EventCatId INT, IN Title VARCHAR(400), IN Description LONGTEXT, IN Location VARCHAR(200),
	IN OnDateTime DATETIME, IN ContactName VARCHAR(200), IN ContactEmail VARCHAR(200), IN ContactPhone VARCHAR(200))
BEGIN
	INSERT INTO cbbs_events (EventCatId, Title, Description, Location, OnDateTime, ContactName, ContactEmail, ContactPhone)
	VALUES (IFNULL(EventCatId, 0), Title, Description, Location, OnDateTime, ContactName, ContactEmail, ContactPhone);
END
go
DROP PROCEDURE IF EXISTS cbbs_UpdateEvent
go
/*
--*Created procedure cbbs_UpdateEvent
*/
CREATE PROCEDURE cbbs_UpdateEvent(IN EventId INT, IN EventCatId INT, IN Title VARCHAR(400), IN Description LONGTEXT,
	IN Location VARCHAR(200), IN OnDateTime DATETIME, IN ContactName VARCHAR(200), IN ContactEmail VARCHAR(200),
	IN ContactPhone VARCHAR(200))
BEGIN
	UPDATE cbbs_events e SET e.EventCatId = IFNULL(EventCatId, 0), e.Title = Title, e.Description = Description,
		e.Location = Location, e.OnDateTime = OnDateTime, e.ContactName = ContactName, e.ContactEmail = ContactEmail,
		e.ContactPhone = ContactPhone
	WHERE e.EventId = EventId;
END
go
DROP PROCEDURE IF EXISTS cbbs_DeleteEvent
go
/*
--*Created procedure cbbs_DeleteEvent
*/
CREATE PROCEDURE cbbs_DeleteEvent(IN EventId INT)
BEGIN
	DELETE FROM cbbs_events WHERE cbbs_events.EventId = EventId;
END
go
DROP PROCEDURE IF EXISTS cbbs_AddEventCategory
go
/*
--*Created procedure cbbs_AddEventCategory
*/
CREATE PROCEDURE cbbs_AddEventCategory(IN Category VARCHAR(200))
BEGIN
	INSERT INTO cbbs_eventcategories (Category) VALUES (Category);
END
go
DROP PROCEDURE IF EXISTS cbbs_UpdateEventCategory
go
/*
--*Created procedure cbbs_UpdateEventCategory
*/
CREATE PROCEDURE cbbs_UpdateEventCategory(IN EventCatId INT, IN Category VARCHAR(200))
BEGIN
	UPDATE cbbs_eventcategories c SET c.Category = Category WHERE c.EventCatId = EventCatId;
END
go
DROP PROCEDURE IF EXISTS cbbs_DeleteEventCategory
go
/*
--*Created procedure cbbs_DeleteEventCategory
*/
CREATE PROCEDURE cbbs_DeleteEventCategory(IN EventCatId INT)
BEGIN
	UPDATE cbbs_events e SET e.EventCatId = 0 WHERE e.EventCatId = EventCatId;
	DELETE FROM cbbs_eventcategories WHERE cbbs_eventcategories.EventCatId = EventCatId;
END
go
DROP PROCEDURE IF EXISTS cbbs_ReferrerList
go
/*
--*Created procedure cbbs_ReferrerList
*/
CREATE PROCEDURE cbbs_ReferrerList()
BEGIN
	SELECT r.ReferrerId, r.Name, r.Website, r.ContactEmail, r.ContactTel,
		(SELECT COUNT(*) FROM cbbs_users u WHERE u.ReferrerId = r.ReferrerId) AS Users
	FROM cbbs_referrers r ORDER BY r.Name, r.ReferrerId;
END
go
DROP PROCEDURE IF EXISTS cbbs_AddReferrer
go
/*
--*Created procedure cbbs_AddReferrer
*/
CREATE PROCEDURE cbbs_AddReferrer(IN Name VARCHAR(200), IN Website VARCHAR(200), IN ContactEmail VARCHAR(200),
	IN ContactTel VARCHAR(200))
BEGIN
	INSERT INTO cbbs_referrers (Name, Website, ContactEmail, ContactTel) VALUES (Name, Website, ContactEmail, ContactTel);
END
go
DROP PROCEDURE IF EXISTS cbbs_UpdateReferrer
go
/*
--*Created procedure cbbs_UpdateReferrer
*/
CREATE PROCEDURE cbbs_UpdateReferrer(IN ReferrerId INT, IN Name VARCHAR(200), IN Website VARCHAR(200),
	IN ContactEmail VARCHAR(200), IN ContactTel VARCHAR(200))
BEGIN
	UPDATE cbbs_referrers r SET r.Name = Name, r.Website = Website, r.ContactEmail = ContactEmail, r.ContactTel = ContactTel
	WHERE r.ReferrerId = ReferrerId;
END
go
DROP PROCEDURE IF EXISTS cbbs_DeleteReferrer
go
/*
--*Created procedure cbbs_DeleteReferrer
*/
CREATE PROCEDURE cbbs_DeleteReferrer(IN ReferrerId INT)
BEGIN
	UPDATE cbbs_users u SET u.ReferrerId = NULL WHERE u.ReferrerId = ReferrerId;
	DELETE FROM cbbs_referrers WHERE cbbs_referrers.ReferrerId = ReferrerId;
END
go
DROP PROCEDURE IF EXISTS cbbs_ResourceList
go
/*
--*Created procedure cbbs_ResourceList
*/
CREATE PROCEDURE cbbs_ResourceList(IN CBBSID INT, IN Page INT, IN PageSize INT, IN SearchCriteria VARCHAR(200),
	IN OrderByField VARCHAR(25), IN OrderByDirection VARCHAR(4), OUT TotalRecs INT)
BEGIN
	DECLARE vSearch VARCHAR(500) DEFAULT REPLACE(IFNULL(SearchCriteria, ''), '''''', '''');
	DECLARE vField VARCHAR(25) DEFAULT 'Added';
	DECLARE vAsc TINYINT(1) DEFAULT IF(UPPER(IFNULL(OrderByDirection, '')) = 'ASC', 1, 0);
	DECLARE vSize INT DEFAULT IF(IFNULL(PageSize, 0) < 1, 20, PageSize);
	DECLARE vOffset INT DEFAULT (GREATEST(IFNULL(Page, 1), 1) - 1) * IF(IFNULL(PageSize, 0) < 1, 20, PageSize);
	IF OrderByField IN ('Added', 'Title', 'Author', 'Name', 'Size') THEN
		SET vField = OrderByField;
	END IF;
	SET vSearch = CONCAT('%', REPLACE(REPLACE(REPLACE(vSearch, '\\', '\\\\'), '%', '\\%'), '_', '\\_'), '%');
	DROP TEMPORARY TABLE IF EXISTS tmp_cbbs_resources;
	CREATE TEMPORARY TABLE tmp_cbbs_resources (AttachmentId INT PRIMARY KEY, PostID INT, AuthorName VARCHAR(100));
	INSERT INTO tmp_cbbs_resources (AttachmentId, PostID, AuthorName)
	SELECT a.AttachmentId, p.PostID, IFNULL(u.Username, p.Author)
	FROM cbbs_attachments a JOIN cbbs_posts p ON p.FileRef = a.Ref LEFT JOIN cbbs_users u ON u.UserID = p.UserID
	WHERE p.CBBSID = CBBSID AND a.IncludeInArchive = 1
		AND (vSearch = '%%' OR a.Name LIKE vSearch OR a.Title LIKE vSearch OR a.Description LIKE vSearch
			OR IFNULL(u.Username, p.Author) LIKE vSearch);
	SET TotalRecs = (SELECT COUNT(*) FROM tmp_cbbs_resources);
	SELECT a.Added, p.PostID AS PostId, p.ParentID AS ParentId, IFNULL(a.Title, '') AS Title,
		IFNULL(a.Description, '') AS Description, IFNULL(t.AuthorName, '') AS Author, a.Ref, a.Name, IFNULL(a.Size, '0') AS Size
	FROM tmp_cbbs_resources t JOIN cbbs_attachments a ON a.AttachmentId = t.AttachmentId JOIN cbbs_posts p ON p.PostID = t.PostID
	ORDER BY
		CASE WHEN vField = 'Added' AND vAsc = 1 THEN a.Added END ASC,
		CASE WHEN vField = 'Added' AND vAsc = 0 THEN a.Added END DESC,
		CASE WHEN vField = 'Title' AND vAsc = 1 THEN a.Title END ASC,
		CASE WHEN vField = 'Title' AND vAsc = 0 THEN a.Title END DESC,
		CASE WHEN vField = 'Author' AND vAsc = 1 THEN t.AuthorName END ASC,
		CASE WHEN vField = 'Author' AND vAsc = 0 THEN t.AuthorName END DESC,
		CASE WHEN vField = 'Name' AND vAsc = 1 THEN a.Name END ASC,
		CASE WHEN vField = 'Name' AND vAsc = 0 THEN a.Name END DESC,
		CASE WHEN vField = 'Size' AND vAsc = 1 THEN CAST(IFNULL(a.Size, '0') AS UNSIGNED) END ASC,
		CASE WHEN vField = 'Size' AND vAsc = 0 THEN CAST(IFNULL(a.Size, '0') AS UNSIGNED) END DESC,
		a.AttachmentId DESC
	LIMIT vOffset, vSize;
	DROP TEMPORARY TABLE IF EXISTS tmp_cbbs_resources;
END
go
DROP PROCEDURE IF EXISTS cbbs_GroupMembersList
go
/*
--*Created procedure cbbs_GroupMembersList
*/
CREATE PROCEDURE cbbs_GroupMembersList(IN CBBSID INT, IN Page INT, IN PageSize INT, IN SearchCriteria VARCHAR(200),
	IN OrderByField VARCHAR(25), IN OrderByDirection VARCHAR(4), OUT TotalRecs INT)
BEGIN
	DECLARE vSearch VARCHAR(500) DEFAULT REPLACE(IFNULL(SearchCriteria, ''), '''''', '''');
	DECLARE vField VARCHAR(25) DEFAULT 'Username';
	DECLARE vAsc TINYINT(1) DEFAULT IF(UPPER(IFNULL(OrderByDirection, '')) = 'ASC', 1, 0);
	DECLARE vSize INT DEFAULT IF(IFNULL(PageSize, 0) < 1, 20, PageSize);
	DECLARE vOffset INT DEFAULT (GREATEST(IFNULL(Page, 1), 1) - 1) * IF(IFNULL(PageSize, 0) < 1, 20, PageSize);
	DECLARE vGroupId INT;
	IF OrderByField IN ('Username', 'Name', 'Email') THEN
		SET vField = OrderByField;
	END IF;
	SET vGroupId = (SELECT f.GroupId FROM cbbs_forums f WHERE f.CBBSID = CBBSID);
	SET vSearch = CONCAT('%', REPLACE(REPLACE(REPLACE(vSearch, '\\', '\\\\'), '%', '\\%'), '_', '\\_'), '%');
	SET TotalRecs = (SELECT COUNT(*) FROM cbbs_groupsecurity s JOIN cbbs_users u ON u.UserID = s.UserId
		WHERE s.GroupId = vGroupId
			AND (vSearch = '%%' OR u.Username LIKE vSearch OR u.Name LIKE vSearch OR u.Email LIKE vSearch));
	SELECT u.UserID AS UserId, u.Username, IFNULL(u.Name, '') AS Name, IFNULL(u.Email, '') AS Email
	FROM cbbs_groupsecurity s JOIN cbbs_users u ON u.UserID = s.UserId
	WHERE s.GroupId = vGroupId
		AND (vSearch = '%%' OR u.Username LIKE vSearch OR u.Name LIKE vSearch OR u.Email LIKE vSearch)
	ORDER BY
		CASE WHEN vField = 'Username' AND vAsc = 1 THEN u.Username END ASC,
		CASE WHEN vField = 'Username' AND vAsc = 0 THEN u.Username END DESC,
		CASE WHEN vField = 'Name' AND vAsc = 1 THEN u.Name END ASC,
		CASE WHEN vField = 'Name' AND vAsc = 0 THEN u.Name END DESC,
		CASE WHEN vField = 'Email' AND vAsc = 1 THEN u.Email END ASC,
		CASE WHEN vField = 'Email' AND vAsc = 0 THEN u.Email END DESC,
		u.UserID
	LIMIT vOffset, vSize;
END
go
