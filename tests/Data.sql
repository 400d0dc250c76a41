-- The tests' own rows: webshop 2 and its user; webshop 3 has none.
INSERT INTO BeschikbaarheidGH VALUES (2, 1, 'EX')
GO
INSERT INTO BeschikbaarheidGH_LocTijd VALUES (2, 2, '01/27/2011')
GO
INSERT INTO WebshopProperties VALUES (2, 'Test')
GO
INSERT INTO Assortiment VALUES ('0F8FAD5B-D9CB-469F-A165-70867728950E', 2, 7)
GO
