DROP FUNCTION IF EXISTS cbbs_fnForumTopics
go
/*
--*Created function cbbs_fnForumTopics
*/
CREATE FUNCTION cbbs_fnForumTopics(pCBBSID INT) RETURNS INT READS SQL DATA
RETURN (SELECT COUNT(*) FROM cbbs_posts p WHERE p.CBBSID = pCBBSID AND p.ParentID = 0)
go
DROP FUNCTION IF EXISTS cbbs_fnForumReplies
go
/*
--*Created function cbbs_fnForumReplies
*/
CREATE FUNCTION cbbs_fnForumReplies(pCBBSID INT) RETURNS INT READS SQL DATA
RETURN (SELECT COUNT(*) FROM cbbs_posts p WHERE p.CBBSID = pCBBSID AND p.ParentID <> 0)
go
DROP FUNCTION IF EXISTS cbbs_fnForumLastPost
go
/*
--*Created function cbbs_fnForumLastPost
*/
CREATE FUNCTION cbbs_fnForumLastPost(pCBBSID INT) RETURNS DATETIME READS SQL DATA
RETURN (SELECT MAX(p.Posted) FROM cbbs_posts p WHERE p.CBBSID = pCBBSID)
go
DROP FUNCTION IF EXISTS cbbs_fnTopicReplies
go
/*
--*Created function cbbs_fnTopicReplies
*/
CREATE FUNCTION cbbs_fnTopicReplies(pTID INT) RETURNS INT READS SQL DATA
RETURN (SELECT COUNT(*) FROM cbbs_posts p WHERE p.ParentID = pTID)
go
DROP FUNCTION IF EXISTS cbbs_fnTopicLastPost
go
/*
--*Created function cbbs_fnTopicLastPost
*/
CREATE FUNCTION cbbs_fnTopicLastPost(pTID INT) RETURNS DATETIME READS SQL DATA
RETURN (SELECT MAX(p.Posted) FROM cbbs_posts p WHERE p.PostID = pTID OR p.ParentID = pTID)
go
DROP FUNCTION IF EXISTS cbbs_fnUserPosts
go
/*
--*Created function cbbs_fnUserPosts
*/
CREATE FUNCTION cbbs_fnUserPosts(pUserID INT) RETURNS INT READS SQL DATA
RETURN (SELECT COUNT(*) FROM cbbs_posts p WHERE p.UserID = pUserID)
go
