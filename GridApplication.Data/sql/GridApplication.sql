-- The tables and stored procedures that GridApplication.Data calls, with sample rows for
-- webshop 1 and user E86BBADA-3F54-4B80-80A6-F8FB3A53081D that let the sample stock through
-- both availability filters.
CREATE TABLE BeschikbaarheidGH (Webshop_ID INT, WarengroepId INT, S01 VARCHAR(10))
GO
CREATE TABLE BeschikbaarheidGH_LocTijd (Webshop_ID INT, LandId INT, Leverdatum VARCHAR(10))
GO
CREATE TABLE WebshopProperties (Webshop_ID INT, Naam VARCHAR(50))
GO
CREATE TABLE Assortiment (User_ID UNIQUEIDENTIFIER, Webshop_ID INT, artikelID INT)
GO
CREATE PROCEDURE getBeschikbaarheidGH @Webshop_ID INT
AS
SELECT WarengroepId, S01 FROM BeschikbaarheidGH WHERE Webshop_ID = @Webshop_ID
GO
CREATE PROCEDURE getBeschikbaarheidGH_LocTijd @Webshop_ID INT
AS
SELECT LandId, Leverdatum FROM BeschikbaarheidGH_LocTijd WHERE Webshop_ID = @Webshop_ID
GO
CREATE PROCEDURE getWebshopProperties @Webshop_ID INT
AS
SELECT Naam FROM WebshopProperties WHERE Webshop_ID = @Webshop_ID
GO
CREATE PROCEDURE getAssortiment @User_ID UNIQUEIDENTIFIER, @Webshop_ID INT
AS
SELECT artikelID FROM Assortiment WHERE User_ID = @User_ID AND Webshop_ID = @Webshop_ID
GO
INSERT INTO BeschikbaarheidGH VALUES (1, 1, 'EX'), (1, 1, 'A1')
GO
INSERT INTO BeschikbaarheidGH_LocTijd VALUES (1, 2, '01/27/2011')
GO
INSERT INTO WebshopProperties VALUES (1, 'Webshop')
GO
INSERT INTO Assortiment VALUES ('E86BBADA-3F54-4B80-80A6-F8FB3A53081D', 1, 0), ('E86BBADA-3F54-4B80-80A6-F8FB3A53081D', 1, 1)
GO
