/*
--*Created login %DB_USER_NAME%
*/
CREATE USER '%DB_USER_NAME%'@'%' IDENTIFIED BY '%DB_USER_PASSWORD%'
go
/*
--*Granted %DB_USER_NAME% all rights on %DB_NAME%
*/
GRANT ALL ON `%DB_NAME%`.* TO '%DB_USER_NAME%'@'%'
go
