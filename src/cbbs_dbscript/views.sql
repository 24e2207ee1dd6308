/*
--*No views needed
*/
DO 0
go
