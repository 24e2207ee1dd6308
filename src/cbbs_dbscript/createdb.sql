/*
--*Created database %DB_NAME%
*/
CREATE DATABASE `%DB_NAME%` CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci
go
