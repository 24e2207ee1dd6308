/*
--*Created table cbbs_users
*/
CREATE TABLE cbbs_users (
	UserID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	Username VARCHAR(40) NOT NULL,
	Password VARCHAR(40) NOT NULL,
	Name VARCHAR(200) NULL,
	Email VARCHAR(200) NULL,
	Website VARCHAR(200) NULL,
	Sig VARCHAR(1000) NULL,
	CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
	IsAdmin TINYINT(1) NOT NULL DEFAULT 0,
	MailingList TINYINT(1) NOT NULL DEFAULT 0,
	ActivationCode CHAR(4) NULL,
	Activated TINYINT(1) NOT NULL DEFAULT 0,
	ReferrerId INT NULL,
	Address VARCHAR(1000) NULL,
	Tel VARCHAR(200) NULL,
	JobTitle VARCHAR(200) NULL,
	PlaceOfWork VARCHAR(200) NULL,
	Interests TEXT NULL,
	Other TEXT NULL,
	UNIQUE KEY UQ_cbbs_users_Username (Username)
)
go
/*
--*Created table cbbs_groups
*/
CREATE TABLE cbbs_groups (
	GroupId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	Title VARCHAR(200) NOT NULL,
	OrderId INT NOT NULL DEFAULT 0
)
go
/*
--*Created table cbbs_forums
*/
CREATE TABLE cbbs_forums (
	CBBSID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	GroupId INT NOT NULL,
	OrderId INT NOT NULL DEFAULT 0,
	Title VARCHAR(600) NOT NULL,
	Description TEXT NULL,
	Header TEXT NULL,
	Rules TEXT NULL,
	Obscenities VARCHAR(4000) NULL,
	ItemsPerPage SMALLINT NOT NULL DEFAULT 20,
	AllowAnonymous TINYINT(1) NOT NULL DEFAULT 0,
	FixedTopics TINYINT(1) NOT NULL DEFAULT 0,
	ProperCaseNames TINYINT(1) NOT NULL DEFAULT 0,
	MessageFormatting TINYINT(1) NOT NULL DEFAULT 0,
	ModTopics TINYINT(1) NOT NULL DEFAULT 0,
	ModReplies TINYINT(1) NOT NULL DEFAULT 0,
	Attachments TINYINT UNSIGNED NOT NULL DEFAULT 0,
	FileExtensions VARCHAR(1000) NULL,
	FileMaxSize VARCHAR(100) NULL,
	Threaded TINYINT(1) NOT NULL DEFAULT 0,
	NotifyAddresses VARCHAR(300) NULL,
	SecurityLevel TINYINT UNSIGNED NOT NULL DEFAULT 0
)
go
/*
--*Created table cbbs_sections
*/
CREATE TABLE cbbs_sections (
	SectionId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	CBBSID INT NOT NULL,
	SectionTitle VARCHAR(100) NOT NULL
)
go
/*
--*Created table cbbs_posts
*/
CREATE TABLE cbbs_posts (
	PostID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	CBBSID INT NOT NULL,
	ParentID INT NOT NULL DEFAULT 0,
	ReplyParentId INT NOT NULL DEFAULT 0,
	Title VARCHAR(100) NULL,
	Subtitle VARCHAR(100) NULL,
	UserID INT NULL,
	Author VARCHAR(100) NULL,
	AuthorEmail VARCHAR(100) NULL,
	IsAnonymous TINYINT(1) NOT NULL DEFAULT 0,
	Body LONGTEXT NULL,
	FileRef VARCHAR(37) NULL,
	Posted DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
)
go
/*
--*Created table cbbs_attachments
*/
CREATE TABLE cbbs_attachments (
	AttachmentId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	Ref VARCHAR(37) NOT NULL,
	Name VARCHAR(200) NOT NULL,
	Size VARCHAR(50) NULL,
	Title VARCHAR(200) NULL,
	Description VARCHAR(1000) NULL,
	IncludeInArchive TINYINT(1) NOT NULL DEFAULT 0,
	Added DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
)
go
/*
--*Created table cbbs_subscriptions
*/
CREATE TABLE cbbs_subscriptions (
	TID INT NOT NULL,
	UserID INT NOT NULL,
	PRIMARY KEY (TID, UserID)
)
go
/*
--*Created table cbbs_groupsecurity
*/
CREATE TABLE cbbs_groupsecurity (
	SecurityId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	GroupId INT NOT NULL,
	UserId INT NOT NULL,
	ViewForum TINYINT(1) NOT NULL DEFAULT 1,
	PostTopic TINYINT(1) NOT NULL DEFAULT 1,
	PostReply TINYINT(1) NOT NULL DEFAULT 1,
	Upload TINYINT(1) NOT NULL DEFAULT 1,
	AddResource TINYINT(1) NOT NULL DEFAULT 0,
	UNIQUE KEY UQ_cbbs_groupsecurity (GroupId, UserId)
)
go
/*
--*Created table cbbs_eventcategories
*/
CREATE TABLE cbbs_eventcategories (
	EventCatId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	Category VARCHAR(200) NOT NULL
)
go
/*
--*Created table cbbs_events
*/
CREATE TABLE cbbs_events (
	EventId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	EventCatId INT NOT NULL,
	Title VARCHAR(400) NOT NULL,
	Description TEXT NULL,
	Location VARCHAR(200) NULL,
	OnDateTime DATETIME NOT NULL,
	ContactName VARCHAR(200) NULL,
	ContactEmail VARCHAR(200) NULL,
	ContactPhone VARCHAR(200) NULL
)
go
/*
--*Created table cbbs_referrers
*/
CREATE TABLE cbbs_referrers (
	ReferrerId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	Name VARCHAR(200) NOT NULL,
	Website VARCHAR(200) NULL,
	ContactEmail VARCHAR(200) NULL,
	ContactTel VARCHAR(200) NULL
)
go
